/*
 * Loads the first sheet of a dated Excel trade ticket into csv_upload_product_trade_ticket.
 * process rebuilds the file path from the parameters and the run date, calls
 * TransUtil.checkFileDownloaded, reads the sheet with processExcel and bulk-copies it, returning
 * the copied count, or 0 when the name still holds a date placeholder.
 */
using System;
using System.Data;
using System.IO;
using lib.common;
using lib.data;
using lib.info;
using lib.service;
using lib.util;
using System.Windows.Forms;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadProductTradeTicket : IInterfaceFile
    {
        //Add interface dependent properties here
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;

        //Define your functions and procedures here
        public FileInfo fileInfo { get; set; }
        public ExcelUploadProductTradeTicket(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.l_date = a_sysdate;
            this.importInfo = a_importInfo;
        }

        public DataTable processExcel(string processFile)
        {
            var tableimport = new DataTable();
            ExcelUtil.readFirstSheetExcelFile(ref tableimport, processFile, updateReadOnlyExcel: true);
            return tableimport;
        }

        public int process()
        {
            int count = 0;

            // The path passed to the constructor is replaced here by from_path + file_name with
            // <DATE> set to the run date as yyyyMMdd, so TT_<DATE>.xlsx becomes TT_ followed by
            // eight digits.
            processFile = importInfo.from_path + importInfo.file_name.Replace("<DATE>", l_date.ToString("yyyyMMdd"));

            
            // Replace is case-sensitive but this test upper-cases, so a placeholder written as
            // <date> survives the Replace, is caught here, and the run returns 0 without reading
            // anything.
            if (!processFile.Trim().ToUpper().Contains("<DATE>"))
            {
                TransUtil.checkFileDownloaded(processFile);
                var tableImport = processExcel(processFile);
                count = dbEngine.bulkCopyData(tableImport, "csv_upload_product_trade_ticket");
            }
            return count;
        }

        public ParameterRow getParamRow()
        {
            return dbEngine.qerySingleDataParameter("select * from Params_UploadExportFile where type = 'UPLOAD' and interface_id = 'ExcelUploadProductTradeTicket'", dbEngine.createParameterList());
        }
    }
}
