/*
 * Exports the sys_user table to the job's file, one CSV row per user in user_code order. The
 * column separator and the heading line come from the profile row, and process() returns how many
 * users were written. The date given to the constructor is not kept.
 */
using System;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
	/// <summary>
	/// Writes the user list (the users the client logs on with) to CSV.
	/// </summary>
	public class CSVUserListExportQuasatix : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow importInfo;
		private System.IO.FileInfo l_fileInfo;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public CSVUserListExportQuasatix(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.importInfo = a_importInfo;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
			CSVUtil l_csv = new CSVUtil();
			l_csv.setColumnSeperator(importInfo.column_seperator);
			l_csv.setHeaderLine(importInfo.header_line);
			l_csv.export_file = processFile;
			// Only these five columns are exported, so this SELECT list alone sets the file's
			// layout; adding a column here adds it to every file produced.
			l_csv.export_table = l_engine.qeryDataTable("SELECT user_code, user_name, site_id, language, default_exchange_code FROM sys_user ORDER BY user_code");
			l_csv.exportTable();
			return l_csv.export_table.Rows.Count;
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}
	}
}
