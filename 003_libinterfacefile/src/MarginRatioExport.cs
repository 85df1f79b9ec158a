using System;

namespace lib.interfaceFile
{
	/// <summary>
	/// Job that returns 1 from process() without producing output; importInfo and fileInfo are
	/// never set, so getParamRow() returns null.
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
