/*
 * Reads the CSV through FileManager into a DataTable whose columns are all strings, then
 * bulk-copies it into the profile's upload table through the DB engine. The date passed in is kept
 * but plays no part in the load.
 */
using System;
using System.Data;

namespace lib.interfaceFile
{
	/// <summary>
	/// Upload job for BRADAVIA average costs: a CSV file whose first line names the fields, loaded into the
	/// profile's upload_table_name. process() returns the number of rows loaded.
	/// </summary>
	public class UploadAvgCostBRADAVIA : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow importInfo;
		private DateTime l_date;
		private System.IO.FileInfo l_fileInfo;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public UploadAvgCostBRADAVIA(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.importInfo = a_importInfo;
		}


		//-----------------------------------------------------------------------
		public System.Data.DataTable process_csv(String fileName)
		{
			DataTable dt = new DataTable();
			lib.common.FileManager csvFile = new lib.common.FileManager();
			csvFile.open(fileName, false);
			// The first line read gives the column names, each typed string by default. A repeated
			// name makes Columns.Add throw DuplicateNameException.
			foreach (string l_name in csvFile.readLine())
			{
				dt.Columns.Add(l_name);
			}
			// eof is checked before every read, and each later line becomes one row. Rows.Add
			// throws ArgumentException when a line has more fields than there are columns; a
			// shorter line leaves the remaining columns null.
			while (csvFile.eof == false)
			{
				dt.Rows.Add(csvFile.readLine());
			}
			return dt;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
			// The engine is looked up on each call, and bulkCopyData's result is returned
			// unchanged.
			return l_engine.bulkCopyData(process_csv(this.processFile), this.importInfo.upload_table_name);
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}

	}
}
