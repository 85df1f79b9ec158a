using System;
using lib.service;
using lib.util;
namespace lib.interfaceFile
{
	/// <summary>
	/// Writes the CACC cash moves (debit/credit) of the date it is given, with their results, to CSV.
	/// </summary>
	public class CSVGTSCaccCashMoveExportSELVINIA : IInterfaceFile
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
		public CSVGTSCaccCashMoveExportSELVINIA(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.importInfo = a_importInfo;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
			var l_params = l_engine.createParameterList();
			l_params.Add(l_engine.createParameter("move_date", l_date.Date));
			CSVUtil l_csv = new CSVUtil();
			l_csv.setColumnSeperator(importInfo.column_seperator);
			l_csv.setHeaderLine(importInfo.header_line);
			l_csv.export_file = processFile;
			l_csv.export_table = l_engine.qeryDataTable("SELECT ref_no, acct_no, ccy, dbcr, amount, status FROM cacc_cash_move WHERE move_date = @move_date ORDER BY ref_no", l_params);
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
