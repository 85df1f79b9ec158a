/*
 * Exports one day's margin ratios, product code and ratio per line in product_code order, through
 * CSVUtil and returns the number of rows. Only the date part of the constructor's date is bound,
 * so a run at any hour selects that day. The separator and heading line are not set from the
 * profile here, so CSVUtil's own settings apply.
 */
using System;

namespace lib.interfaceFile
{
	/// <summary>
	/// Writes the margin ratios of the day (table margin_ratio) to the file.
	/// </summary>
	public class MarginRatioExport : IInterfaceFile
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
		public MarginRatioExport(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
			this.importInfo = a_importInfo;
			this.l_date = a_sysdate;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
			var l_params = l_engine.createParameterList();
			l_params.Add(l_engine.createParameter("ratio_date", this.l_date.Date));
			lib.util.CSVUtil l_csv = new lib.util.CSVUtil();
			l_csv.export_file = this.processFile;
			// The two-column SELECT list fixes the file layout; the profile row supplies no
			// columns.
			l_csv.export_table = l_engine.qeryDataTable("SELECT product_code, margin_ratio FROM margin_ratio WHERE ratio_date = @ratio_date ORDER BY product_code", l_params);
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
