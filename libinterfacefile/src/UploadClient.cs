/*
 * Loads client data from an Excel upload into one of three staging tables, chosen by the import's
 * name. Each handler builds an empty table in the target layout and reads the sheet through
 * importExcelByRange. The settings cap the columns at the number of record definitions in the
 * import profile and route each cell through handleImportExcelDataCell and each extraction error
 * through handleImportExcelError. The handler then bulk-copies the result into the table of that
 * name and logs success to the event log and the log file. An import name matching no handler does
 * nothing and logs nothing.
 */
using System;
using System.IO;
using System.Text;

using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using lib.util;
using lib.data;
using lib.service;
using GemBox.Spreadsheet;

namespace lib.interfacefile
{

    public class UploadClient : InterfaceWorkerBase
    {

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // The user starts empty, so the check below always sets it to "interface", the value
            // every handler receives as a_user.
            string l_user = "";
            if (l_user == null || l_user.ToString().Trim() == "")
            {
                l_user = "interface";
            }

            // Names are compared exactly, case included, and the chain runs at most one handler.
            if (a_importInfo.Name == "ImportClientWSBI")
            {
                processUploadClient(a_file, a_sysdate, a_importInfo, l_user);
            }
            else if (a_importInfo.Name == "ImportCLIDATAWSBI")
            {
                processUploadCLIDATA(a_file, a_sysdate, a_importInfo, l_user);
            }
            else if (a_importInfo.Name == "ImportClientSCN_AutoGenID")
            {
                processUploadClientSCNAutoGenID(a_file, a_sysdate, a_importInfo, l_user);
            }
        }

        private static void handleImportExcelError(object sender, GemBox.Spreadsheet.ExtractDataDelegateEventArgs e)
        {
            // Each extraction error is passed on as INTERFACE_UPLOAD_ERROR with its row, column
            // and message, in that order.
            FileError(ExceptionCode.INTERFACE_UPLOAD_ERROR, new String[] { e.Row.ToString(), e.Column.ToString(), e.Exception.Message });
        }

        /// <summary>Stores a cell as text, trimmed; a blank cell is stored as null.</summary>
        private object handleImportExcelDataCell(int a_row, int a_column, object a_value)
        {
            return convertToStringEmptyStringReturnNull(a_value);
        }

        /// <summary>
        /// Reads one worksheet into importData directly with GemBox while showing a progress form
        /// owned by the application window. The first sheet is read unless another index is given.
        /// </summary>
        private void parseXlsx(DataTable importData, string a_file, int sheetIndex = 0)
        {
            ExcelFile xlFile = new ExcelFile();
            xlFile.LoadXlsx(a_file, XlsxOptions.PreserveMakeCopy);

            ExcelWorksheet worksheet = xlFile.Worksheets[sheetIndex];

            // The progress form is sized to the worksheet's row count. DoEvents keeps the window
            // painting and lets a click on stop be seen between rows.
            GenericProgressForm progress_form = new GenericProgressForm(m_winform_owner, m_app_config, worksheet.Rows.Count, "Parsing File", "");
            progress_form.TopMost = false;
            progress_form.Activate();
            Application.DoEvents();
            foreach (ExcelRow element in worksheet.Rows)
            {
                if (progress_form.stop == true)
                {
                    // Stopping raises an exception and leaves any rows already added in
                    // importData.
                    throw new Exception("Stopped by User");
                }
                Application.DoEvents();
                if (!progress_form.stop)
                {
                    progress_form.IncreaseProgress();
                }

                DataRow row = importData.NewRow();

                // Row 0 is the header and is skipped. The row made above is never added, so it
                // does not reach the table.
                if (element.RowIndex == 0) continue;

                //because last line of excel will create a datatable line
                if (element.AllocatedCells.Count <= 0 || element.Cells[0].Value == null || string.IsNullOrEmpty(element.Cells[0].Value.ToString().Trim()))
                    break;

                // Cells are placed by their sheet column index, so column A fills the table's
                // first column. DateTime values are kept as dates and all others are stored as
                // their text. A cell beyond the table's last column makes the indexer throw.
                foreach (ExcelCell cell in element.AllocatedCells)
                {
                    if (cell.Value != null)
                    {
                        if (cell.Value.GetType() == typeof(DateTime))
                        {
                            row[cell.Column.Index] = cell.Value;
                        }
                        else
                        {
                            row[cell.Column.Index] = cell.Value.ToString();
                        }
                    }
                }

                importData.Rows.Add(row);

            }
        }

        private void processUploadClient(string a_file, DateTime a_sysdate, ParameterRow a_importInfo, string a_user)
        {
            int columnCount = a_importInfo.Profile.RecordInfo.Rows.Count;
            DataTable importData = constructImportClientDataTable();

            ImportExcelUploadSetting settings = new ImportExcelUploadSetting();
            settings.ignoreRows = 0;
            settings.maxRows = 999999;
            settings.defaultExcelType = typeof(string);
            settings.maxColumns = columnCount;
            settings.errorExcelDelegate = new EventHandler<ExtractDataDelegateEventArgs>(handleImportExcelError);
            settings.handleExcelDataCell = new HandleImportExcelDataCell(handleImportExcelDataCell);
            // The success message is logged whatever was read.
            importData = importExcelByRange(a_file,importData,settings);
            // The target is the TableName of the table importExcelByRange returns, and the copied
            // row count is not kept.
            dbEngine.bulkCopyData(importData, importData.TableName);

            StringBuilder logMsg = new StringBuilder();
            logMsg.Append("File ");
            logMsg.Append(Path.GetFileName(a_file));
            logMsg.Append(" parsed successfully");

            WriteEventLogEntry(logMsg.ToString(), System.Diagnostics.EventLogEntryType.Information);
            WriteLogFile(logMsg.ToString());
        }

        private void processUploadCLIDATA(string a_file, DateTime a_sysdate, ParameterRow a_importInfo, string a_user)
        {
            int columnCount = a_importInfo.Profile.RecordInfo.Rows.Count;
            DataTable importData = constructUpload_client2_Datatable();

            ImportExcelUploadSetting settings = new ImportExcelUploadSetting();
            settings.ignoreRows = 0;
            settings.maxRows = 999999;
            settings.defaultExcelType = typeof(string);
            settings.maxColumns = columnCount;
            settings.errorExcelDelegate = new EventHandler<ExtractDataDelegateEventArgs>(handleImportExcelError);
            settings.handleExcelDataCell = new HandleImportExcelDataCell(handleImportExcelDataCell);
            importData = importExcelByRange(a_file, importData, settings);
            // Loads upload_client2 by the returned table's name. The steps match
            // processUploadClient except for the table layout.
            dbEngine.bulkCopyData(importData, importData.TableName);

            StringBuilder logMsg = new StringBuilder();
            logMsg.Append("File ");
            logMsg.Append(Path.GetFileName(a_file));
            logMsg.Append(" parsed successfully");

            WriteEventLogEntry(logMsg.ToString(), System.Diagnostics.EventLogEntryType.Information);
            WriteLogFile(logMsg.ToString());
        }

        private void processUploadClientSCNAutoGenID(string a_file, DateTime a_sysdate, ParameterRow a_importInfo, string a_user)
        {
            int columnCount = a_importInfo.Profile.RecordInfo.Rows.Count;
            DataTable importData = constructUpload_client_acc2_Datatable();

            ImportExcelUploadSetting settings = new ImportExcelUploadSetting();
            settings.ignoreRows = 0;
            settings.maxRows = 999999;
            settings.defaultExcelType = typeof(string);
            settings.maxColumns = columnCount;
            settings.errorExcelDelegate = new EventHandler<ExtractDataDelegateEventArgs>(handleImportExcelError);
            settings.handleExcelDataCell = new HandleImportExcelDataCell(handleImportExcelDataCell);
            importData = importExcelByRange(a_file, importData, settings);
            // The same steps again, this time for upload_client_acc2.
            dbEngine.bulkCopyData(importData, importData.TableName);

            StringBuilder logMsg = new StringBuilder();
            logMsg.Append("File ");
            logMsg.Append(Path.GetFileName(a_file));
            logMsg.Append(" parsed successfully");

            WriteEventLogEntry(logMsg.ToString(), System.Diagnostics.EventLogEntryType.Information);
            WriteLogFile(logMsg.ToString());
        }


        /// <summary>The clients (table client), one a sheet row.</summary>
        private DataTable constructImportClientDataTable()
        {
            // Columns are added without a type, so each one holds strings. The same holds for the
            // two layouts below.
            DataTable l_table = new DataTable("client");
            l_table.Columns.Add("client_code");
            l_table.Columns.Add("client_name");
            l_table.Columns.Add("id_no");
            l_table.Columns.Add("phone");
            return l_table;
        }

        private DataTable constructUpload_client2_Datatable()
        {
            DataTable l_table = new DataTable("upload_client2");
            l_table.Columns.Add("client_code");
            l_table.Columns.Add("client_name");
            l_table.Columns.Add("id_type");
            l_table.Columns.Add("id_no");
            l_table.Columns.Add("address");
            return l_table;
        }

        private DataTable constructUpload_client_acc2_Datatable()
        {
            DataTable l_table = new DataTable("upload_client_acc2");
            l_table.Columns.Add("client_code");
            l_table.Columns.Add("acct_no");
            l_table.Columns.Add("acct_type");
            return l_table;
        }


        private static string convertToStringEmptyStringReturnNull(object a_value)
        {
            // For example, "  AB " gives "AB", while null, "" and "   " all give null, so blank
            // cells reach the database as null rather than as empty text.
            string l_text = a_value == null ? "" : a_value.ToString().Trim();
            return l_text.Length == 0 ? null : l_text;
        }

        static Dictionary<string, string> CreateMappingDict(ParameterRow a_importInfo, string a_dict_name)
        {


            return null;
        }
    }

}
