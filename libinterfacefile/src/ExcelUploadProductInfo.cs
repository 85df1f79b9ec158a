/*
 * Loads product information from a spreadsheet sheet chosen by the import profile. For three
 * profile names, the sheet is bulk-copied unchanged into the profile's upload table. For any other
 * name, each row becomes a ProductInfoRow inserted into that table through one DBProcess and
 * committed once. Both paths return 0 up front when the file has no rows.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using GemBox.Spreadsheet;
using lib.common;
using lib.service;

namespace lib.interfaceFile
{
    public class ExcelUploadProductInfo : IInterfaceFile
    {
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadProductInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        /// <summary>
        /// The sheet read is the profile's sheet_name value; the assignment after the declaration
        /// replaces "Distribution" on every call.
        /// </summary>
        public DataTable processExcel(string processFile) {
            string sheetName = "Distribution";

            sheetName = importInfo.get("sheet_name");

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };
            
            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// The per-custodian handlers, which process picks by the profile's Name: each stores the
        /// sheet's rows in the profile's upload table and returns the number stored.
        /// </summary>
        private int processMelbetraBosExcel() {
            return dbEngine.bulkCopyData(processExcel(this.processFile), importInfo.upload_table_name);
        } // processMelbetraBosExcel

        private int processMelbetraGardenorExcel() {
            return dbEngine.bulkCopyData(processExcel(this.processFile), importInfo.upload_table_name);
        } // processMelbetraGardenorExcel

        private int processQuasatixBOSExcel() {
            return dbEngine.bulkCopyData(processExcel(this.processFile), importInfo.upload_table_name);
        } // processQuasatixBOSExcel

        public int process() {
            FileManager fm_data = new FileManager();
            fm_data.openFile(this.processFile);
            // The empty-file check runs before the name dispatch, so it covers the bulk-copy
            // handlers too.
            if(fm_data.numRows <= 0) {
                return 0;
            }
            // Names are compared exactly and case-sensitively, and a match returns at once.
            if (importInfo.Name == "MELBETRA BOS") {
                return processMelbetraBosExcel();
            } else if (importInfo.Name == "MELBETRA GARDENOR") {
                return processMelbetraGardenorExcel();
            } else if (importInfo.Name == "QUASATIX BOS") {
                return processQuasatixBOSExcel();
            }
            // Only profiles whose Name matches none of the three reach the row-by-row insert
            // below.
            int count = 0;

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                DBProcess dataProcess = new DBProcess();
                for (int i = 0; i < dt1.Rows.Count; i++) { // rows copied
                    ProductInfoRow row = new ProductInfoRow();
                    row.fromRow(dt1.Rows[i]);
                    // Rows go to the profile's upload table rather than a fixed table name.
                    dataProcess.insert(row, importInfo.upload_table_name);
                }
                // The single commit's return value is the count returned.
                count = dataProcess.commitTransaction();
            }
            return count;
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
