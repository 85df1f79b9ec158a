using System;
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
			// the same file as the GARTEVO cash-move export
			return new CSVGTSCaccCashMoveExportGARTEVO(processFile, l_date, importInfo).process();
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
            return this.importInfo;
		}

	}
}
