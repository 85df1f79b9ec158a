using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using lib.util;

namespace lib.common
{
    /// <summary>
    /// A file read as rows of cells, one row at a time. A text file is read as comma-separated
    /// lines (cells may be qualified with '"'); an Excel workbook (xls or xlsx, known by its first
    /// bytes) gives the rows of its first sheet, each cell as text. Blank lines and rows are left
    /// out.
    /// </summary>
    public class FileManager
    {
        private List<string[]> l_rows = new List<string[]>();
        private int l_next = 0;

        /// <summary>The number of rows of the file opened.</summary>
        public int numRows
        {
            get { return l_rows.Count; }
        }

        /// <summary>True when every row has been read.</summary>
        public bool eof
        {
            get { return l_next >= l_rows.Count; }
        }

        /// <summary>Opens the file for reading; a_skipHeader leaves its first row out of readLine.</summary>
        public void open(string a_path, bool a_skipHeader)
        {
            openFile(a_path);
            if (a_skipHeader && l_rows.Count > 0)
            {
                l_next = 1;
            }
        }

        /// <summary>Opens the file for reading and counts its rows (numRows).</summary>
        public void openFile(string a_path)
        {
            l_rows = isWorkbook(a_path) ? readWorkbook(a_path) : readText(a_path);
            l_next = 0;
        }

        /// <summary>The next row's cells, or null when there is none.</summary>
        public string[] readLine()
        {
            if (eof)
            {
                return null;
            }
            return l_rows[l_next++];
        }

        private static bool isWorkbook(string a_path)
        {
            byte[] l_magic = new byte[4];
            int l_read;
            using (FileStream l_file = new FileStream(a_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                l_read = l_file.Read(l_magic, 0, 4);
            }
            if (l_read < 4)
            {
                return false;
            }
            // xlsx is a zip ("PK\3\4"), xls an OLE2 compound file (D0 CF 11 E0)
            return (l_magic[0] == 0x50 && l_magic[1] == 0x4B && l_magic[2] == 0x03 && l_magic[3] == 0x04)
                || (l_magic[0] == 0xD0 && l_magic[1] == 0xCF && l_magic[2] == 0x11 && l_magic[3] == 0xE0);
        }

        private static List<string[]> readWorkbook(string a_path)
        {
            List<string[]> l_rows = new List<string[]>();
            string l_sheet;
            foreach (object[] l_values in SpreadsheetReader.readRows(a_path, null, out l_sheet))
            {
                string[] l_cells = new string[l_values.Length];
                for (int i = 0; i < l_values.Length; i++)
                {
                    l_cells[i] = SpreadsheetReader.cellText(l_values[i]);
                }
                l_rows.Add(l_cells);
            }
            return l_rows;
        }

        private static List<string[]> readText(string a_path)
        {
            List<string[]> l_rows = new List<string[]>();
            using (FileStream l_file = new FileStream(a_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader l_reader = new StreamReader(l_file, Encoding.UTF8, true))
            {
                string[] l_cells;
                while ((l_cells = CSVUtil.readRecord(l_reader, ",", '"')) != null)
                {
                    if (l_cells.Length == 1 && l_cells[0].Trim().Length == 0)
                    {
                        continue;
                    }
                    l_rows.Add(l_cells);
                }
            }
            return l_rows;
        }
    }
}
