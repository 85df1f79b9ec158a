using System;
using System.Data;

namespace lib.interfaceFile
{
	/// <summary>
	/// Upload job where process() returns 1 and both Excel readers return null, adding no rows;
	/// importInfo is never set, so getParamRow() returns null.
	/// </summary>
	public class ExcelUploadProductDailyStat : IInterfaceFile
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
		public ExcelUploadProductDailyStat(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
		}


		//-----------------------------------------------------------------------
		public System.Data.DataTable processExcel(String processFile)
		{
			
			return null;
		}

		//-----------------------------------------------------------------------
		public System.Data.DataTable processExcelHistorical(String processFile)
		{
			return null;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.importInfo;
		}

	}
}
