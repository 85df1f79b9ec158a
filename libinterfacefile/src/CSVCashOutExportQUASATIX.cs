/*
 * Writes every row of the cash_out table to a CSV file, with no date filter, ordered by out_date
 * and then ref_no. The profile row sets the column separator and whether a heading line is
 * written. process() returns the number of rows exported.
 */
using System;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
	/// <summary>
	/// Writes the cash-out records to CSV.
	/// </summary>
	public class CSVCashOutExportQUASATIX : IInterfaceFile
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
		public CSVCashOutExportQUASATIX(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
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
			// Sorting on ref_no after out_date gives the rows of one day a fixed order from run to
			// run; the six selected columns fix the file's layout.
			l_csv.export_table = l_engine.qeryDataTable("SELECT ref_no, out_date, client_code, ccy, amount, bank_acct_no FROM cash_out ORDER BY out_date, ref_no");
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
