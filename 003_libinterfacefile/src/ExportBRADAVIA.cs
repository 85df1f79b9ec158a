using System;

namespace lib.interfaceFile
{
	/// <summary>
	/// Export job that dispatches on DISPLAY_NAME; the switch has no cases, so process() returns 1
	/// for every name.
	/// </summary>
	public class ExportBRADAVIA : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		lib.service.IDBEngine dbEngine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
		private System.IO.FileInfo l_fileInfo;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public ExportBRADAVIA(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_export_info)
		{
			this.processFile = a_file;
			this.exportInfo = a_export_info;
		}

		//-----------------------------------------------------------------------
		public int process()
		{
            // Convert.ToString turns a null DISPLAY_NAME into an empty string instead of throwing.
            switch (Convert.ToString(this.exportInfo["DISPLAY_NAME"]))
            {
            }
            

			return 1;

		}

		//-----------------------------------------------------------------------
		private int processBoStaffBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processBocltgrpBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processBorsklvlBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processBolvldefBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processBosvrchgBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processBoglexrtBOS()
		{
			return 1;
		}

		//-----------------------------------------------------------------------
		private int processEmptyBOS()
		{
			return 1;
		}
	}
}
