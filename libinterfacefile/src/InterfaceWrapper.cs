/*
 * Runs another interface job chosen by class name. process() resolves "lib.interfaceFile." plus
 * the name, ignoring case, and creates the job through its (file, date, profile row) constructor.
 * Unless l_needReturn is set, it then calls the job's process() and returns that count. Exceptions
 * from the job's process() are logged and swallowed; failures to find or construct the type are
 * thrown to the caller.
 */
using System;
using System.IO;
using lib.util;

namespace lib.interfaceFile
{
	public class InterfaceWrapper : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		private System.IO.FileInfo l_fileInfo;
		private DateTime l_date;
		private string l_className;
		private bool l_isDownload;
		/// <summary>
		/// Set only by the six-argument constructor. When true, process() creates the job instance
		/// but never calls its process().
		/// </summary>
		private bool l_needReturn;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public InterfaceWrapper(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_exportInfo, string a_className, bool a_isDownload)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.exportInfo = a_exportInfo;
			this.l_className = a_className;
			this.l_isDownload = a_isDownload;
			// The five-argument form always runs the job.
			this.l_needReturn = false;
		}

		public InterfaceWrapper(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_exportInfo, string a_className, bool a_isDownload, bool a_need_return)
		{
			this.processFile = a_file;
			this.l_date = a_sysdate;
			this.exportInfo = a_exportInfo;
			this.l_className = a_className;
			this.l_isDownload = a_isDownload;
			this.l_needReturn = a_need_return;
		}
		//-----------------------------------------------------------------------
		public int process()
		{
			IInterfaceFile l_inf;
			int l_result = 0;
			
			if(this.l_needReturn)
            {
				if (this.l_isDownload)
				{
					// throwOnError is true, so an unknown class name throws TypeLoadException.
					// Activator throws when no constructor takes (string, DateTime, ParameterRow).
					// Neither call is inside a try.
					l_inf = (IInterfaceFile)Activator.CreateInstance(Type.GetType("lib.interfaceFile." + this.l_className, true, true), this.processFile, this.l_date, this.exportInfo);
				}
				else
				{
					// Type.GetType with a bare name searches only this assembly and mscorlib; the
					// name is matched case-blind, as some jobs are declared in lib.interfacefile.
					l_inf = (IInterfaceFile)Activator.CreateInstance(Type.GetType("lib.interfaceFile." + this.l_className, true, true), this.processFile, this.l_date, this.exportInfo);
				}
			} else
            {
				if(this.l_isDownload)
                {
					// Both l_isDownload branches build and run the job with the same steps.
					l_inf = (IInterfaceFile)Activator.CreateInstance(Type.GetType("lib.interfaceFile." + this.l_className, true, true), this.processFile, this.l_date, this.exportInfo);
                    try
                    {
						l_result = l_inf.process();
					} catch (Exception a_ex)
                    {
						// The log entry carries the class name, the file path and the full
						// exception text, stack trace included.
						Logger.logError("InterfaceWrapper process " + this.l_className + " (" + this.processFile + ") " + a_ex.ToString());
                    }
				} else
                {
					l_inf = (IInterfaceFile)Activator.CreateInstance(Type.GetType("lib.interfaceFile." + this.l_className, true, true), this.processFile, this.l_date, this.exportInfo);
					try
					{
						l_result = l_inf.process();
					}
					catch (Exception a_ex)
					{
						Logger.logError("InterfaceWrapper process " + this.l_className + " (" + this.processFile + ") " + a_ex.ToString());
					}
				}

			}
			

			// The job's own result: the rows it handled (0 when it was only built, or failed).
			return l_result;
		}

		//-----------------------------------------------------------------------
		public lib.data.ParameterRow getParamRow()
		{
			return this.exportInfo;
		}
	}
}
