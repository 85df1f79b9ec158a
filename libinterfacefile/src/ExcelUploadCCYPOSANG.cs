/*
 * Loads a spreadsheet into the database table named by the profile's upload_table_name. process()
 * reads the file through SpreadsheetReader, taking the first row as column names, then passes the
 * resulting DataTable to bulkCopyData and returns that call's result.
 */
using System;
using System.Data;

namespace lib.interfaceFile
{
	/// <summary>
	/// The CCY position upload (POSANG): the first sheet's rows go into the profile's upload table.
	/// </summary>
	public class ExcelUploadCCYPOSANG : IInterfaceFile
	{
		/// <summary>
		/// The DB engine service is looked up when the object is constructed, so the service must
		/// already be registered before this job is created.
		/// </summary>
		private lib.service.IDBEngine dbEngine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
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
		public ExcelUploadCCYPOSANG(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.importInfo = a_importInfo;
		}


		//-----------------------------------------------------------------------
		public System.Data.DataTable processExcel(String processFile)
		{
			// HasHeader = true makes the sheet's first row the DataTable's column names, so that
			// row is not loaded as data.
			return new lib.common.SpreadsheetReader() { Path = processFile, HasHeader = true }.readExcelFile();

		}

		//-----------------------------------------------------------------------
		public int process()
		{
			System.Data.DataTable dt1 = processExcel(this.processFile);
			// Any failure to read the file or to copy the data propagates to the caller, because
			// nothing here catches it.
			return dbEngine.bulkCopyData(dt1, this.importInfo.upload_table_name);
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}

	}
}
