using System;
using System.Data;

namespace lib.interfaceFile
{
	/// <summary>
	/// Upload job with process() returning 1 and process_abc_csv returning null; importInfo is
	/// never set, so getParamRow() returns null.
	/// </summary>
	public class UploadCaccBankAccBRADAVIA : IInterfaceFile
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
		public UploadCaccBankAccBRADAVIA(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_importInfo)
		{
			this.processFile = a_file;
		}


		//-----------------------------------------------------------------------
		public System.Data.DataTable process_abc_csv(String fileName)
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
