/*
 * Rewrites the job's file with its own lines. If the file exists, its lines are read into memory,
 * the file is reopened for writing, each line is written back, and the line count is returned. A
 * missing file becomes an empty new file, and 0 is returned.
 */
using System;

namespace lib.interfaceFile
{
	public class ExportStockTransSummary : IInterfaceFile
	{
		private string processFile;

		private lib.data.ParameterRow exportInfo;
		private System.IO.FileInfo l_fileInfo;
		//-----------------------------------------------------------------------
		public System.IO.FileInfo fileInfo
		{
			get { return l_fileInfo; }
			set { l_fileInfo = value; }
		}
		//-----------------------------------------------------------------------
		public ExportStockTransSummary(string a_file, DateTime a_sysdate, lib.data.ParameterRow a_export_info)
		{
            this.processFile = a_file;
            this.exportInfo = a_export_info;
            // The FileInfo is built here, and process() relies on it for the existence check.
            this.l_fileInfo = new System.IO.FileInfo(@a_file);
		}

		//-----------------------------------------------------------------------
		public int process()
		{
			string[] lines = null;
            if (this.l_fileInfo.Exists)
            {
                // All lines are held in memory before the StreamWriter truncates the file, so the
                // read has to come first.
                lines = System.IO.File.ReadAllLines(@processFile);
            }

			System.IO.StreamWriter writer = new System.IO.StreamWriter(@processFile);

            if (lines != null)
            {
                foreach (string line in lines)
                {
                    // WriteLine ends each line with Environment.NewLine and the writer uses UTF-8,
                    // so the line endings and encoding of the output follow this writer, not the
                    // input file.
                    writer.WriteLine(line);
                }
            }
            
            writer.Close();
			
			return lines == null ? 0 : lines.Length;
		}

		
	}
}
