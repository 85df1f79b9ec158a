using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using lib.service;
using lib.util;

namespace lib.data
{
    /// <summary>
    /// Base of the interface workers: a download overrides getStream, an upload overrides
    /// processFile. The engine is the program's own, from the ObjectRepository.
    /// </summary>
    public class InterfaceWorkerBase
    {
        protected IDBEngine dbEngine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
        protected IReportService report = new ReportService();
        // the window and settings of the program that runs the job, where it has them
        protected System.Windows.Forms.IWin32Window m_winform_owner;
        protected ParameterRow m_app_config;

        public virtual MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            throw new NotSupportedException(GetType().Name + " is not a download job");
        }

        public virtual void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            throw new NotSupportedException(GetType().Name + " is not an upload job");
        }

        public virtual int processFileReturn(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile(a_file, a_sysdate, a_importInfo);
            return 0;
        }

        protected void WriteEventLogEntry(string a_message, EventLogEntryType a_type)
        {
            if (a_type == EventLogEntryType.Error) Logger.logError(a_message);
            else Logger.logInfo(a_type + ": " + a_message);
        }

        /// <summary>Logs an upload error: the code's message with its arguments filled in.</summary>
        protected static void FileError(int a_code, string[] a_args)
        {
            Logger.logError(a_code + " " + string.Format(ExceptionCode.ExceptionCodeMsg(a_code), a_args));
        }

        protected void WriteLogFile(string a_message) { Logger.logInfo(GetType().Name + ": " + a_message); }

        protected void WriteFileErrorLog(string a_message, EventLogEntryType a_type) { WriteEventLogEntry(GetType().Name + ": " + a_message, a_type); }

        /// <summary>
        /// Reads a delimited text file (comma) into a table whose columns are the profile's record
        /// definitions, in order; a first line that repeats the field names is taken as a header.
        /// The most cells seen on a line is kept as the table's "file_columns".
        /// </summary>
        protected DataTable getTableWithSchema(string a_file, DataTable a_recordInfo)
        {
            DataTable l_table = new DataTable();
            foreach (DataRow l_field in a_recordInfo.Rows) l_table.Columns.Add(l_field["field_name"].ToString());
            int l_fileColumns = 0;
            foreach (string l_line in File.ReadAllLines(a_file))
            {
                if (l_line.Trim().Length == 0) continue;
                string[] l_cells = l_line.Split(',');
                if (l_table.Rows.Count == 0 && l_fileColumns == 0 && l_cells.Select(c => c.Trim()).SequenceEqual(
                    l_table.Columns.Cast<DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase))
                {
                    l_fileColumns = l_cells.Length;
                    continue;
                }
                l_fileColumns = Math.Max(l_fileColumns, l_cells.Length);
                DataRow l_row = l_table.NewRow();
                for (int i = 0; i < l_cells.Length && i < l_table.Columns.Count; i++) l_row[i] = l_cells[i].Trim();
                l_table.Rows.Add(l_row);
            }
            l_table.ExtendedProperties["file_columns"] = l_fileColumns;
            return l_table;
        }

        /// <summary>
        /// True when the file had as many columns as the profile defines (or more, with
        /// a_allowMoreColumns); otherwise the file is logged as wrong.
        /// </summary>
        protected bool checkUploadColumn(DataTable a_upload, string a_file, ParameterRow a_importInfo, bool a_allowMoreColumns)
        {
            int l_defined = a_importInfo.Profile.RecordInfo.Rows.Count;
            int l_found = a_upload.ExtendedProperties["file_columns"] is int l_n ? l_n : a_upload.Columns.Count;
            if (l_found == l_defined || (a_allowMoreColumns && l_found > l_defined)) return true;
            WriteFileErrorLog(Path.GetFileName(a_file) + " has " + l_found + " columns where the profile defines " + l_defined, EventLogEntryType.Error);
            return false;
        }

        /// <summary>
        /// True when a_fileName was imported before (it is in sys_file_import); otherwise it is
        /// recorded there with the columns it loads, and false is returned.
        /// </summary>
        protected bool _isFileAlreadyImported(IDBEngine a_engine, string a_fileName, string[] a_colnames)
        {
            List<System.Data.Common.DbParameter> l_params = a_engine.createParameterList();
            l_params.Add(a_engine.createParameter("file_name", a_fileName));
            if (a_engine.qeryDataTable("SELECT file_name FROM sys_file_import WHERE file_name = @file_name", l_params).Rows.Count > 0) return true;
            l_params.Add(a_engine.createParameter("columns", string.Join(",", a_colnames)));
            l_params.Add(a_engine.createParameter("job", GetType().Name));
            a_engine.executeNonQueryStatement("INSERT INTO sys_file_import (file_name, columns, job, import_time) VALUES (@file_name, @columns, @job, NOW())", l_params);
            return false;
        }

        /// <summary>
        /// Reads the first sheet of a_file into a_table by column index: rows from
        /// a_settings.ignoreRows, at most maxRows of them and maxColumns cells a row, up to the first
        /// empty row; a first row that repeats the table's column names is taken as a header. Each cell
        /// is converted to defaultExcelType, passed through handleExcelDataCell, and a cell that can't
        /// be stored is reported to errorExcelDelegate.
        /// </summary>
        protected DataTable importExcelByRange(string a_file, DataTable a_table, ImportExcelUploadSetting a_settings)
        {
            GemBox.Spreadsheet.ExcelFile l_file = new GemBox.Spreadsheet.ExcelFile();
            l_file.LoadXlsx(a_file, GemBox.Spreadsheet.XlsxOptions.PreserveMakeCopy);
            GemBox.Spreadsheet.ExcelRowCollection l_rows = l_file.Worksheets[0].Rows;
            int l_columns = Math.Min(a_settings.maxColumns, a_table.Columns.Count);
            for (int r = a_settings.ignoreRows; r < l_rows.Count && r - a_settings.ignoreRows < a_settings.maxRows; r++)
            {
                GemBox.Spreadsheet.ExcelCellCollection l_cells = l_rows[r].AllocatedCells;
                if (l_cells.Cast<GemBox.Spreadsheet.ExcelCell>().All(c => c.Value == null)) break;
                if (r == a_settings.ignoreRows && Enumerable.Range(0, l_columns).All(c => c < l_cells.Count
                    && string.Equals(Convert.ToString(l_cells[c].Value).Trim(), a_table.Columns[c].ColumnName, StringComparison.OrdinalIgnoreCase))) continue;
                DataRow l_row = a_table.NewRow();
                for (int c = 0; c < l_columns && c < l_cells.Count; c++)
                {
                    try
                    {
                        object l_value = l_cells[c].Value;
                        if (l_value != null && a_settings.defaultExcelType != null) l_value = Convert.ChangeType(l_value, a_settings.defaultExcelType);
                        if (a_settings.handleExcelDataCell != null) l_value = a_settings.handleExcelDataCell(r, c, l_value);
                        l_row[c] = l_value ?? DBNull.Value;
                    }
                    catch (Exception l_ex)
                    {
                        a_settings.errorExcelDelegate?.Invoke(this, new GemBox.Spreadsheet.ExtractDataDelegateEventArgs(r, c, l_ex));
                    }
                }
                a_table.Rows.Add(l_row);
            }
            return a_table;
        }

        /// <summary>The stream, rewound for its reader.</summary>
        protected MemoryStream toStream(MemoryStream a_stream)
        {
            if (a_stream != null) a_stream.Position = 0;
            return a_stream;
        }
    }
}
