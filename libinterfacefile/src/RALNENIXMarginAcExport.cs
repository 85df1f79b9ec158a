/*
 * Exports every margin account, ordered by account number, to the target file as delimited text,
 * taking the separator and header setting from the import parameters. Returns the number of
 * accounts exported. The database engine is looked up on each call to process.
 */
using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;


namespace lib.interfaceFile
{
    public class RALNENIXMarginAcExport : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        private System.DateTime l_date = AppUtil.NullDate;

        private FileInfo _fileInfo = null;
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        public RALNENIXMarginAcExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        public int process()
        {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT acct_no, client_code, acct_name, ccy, credit_limit FROM margin_account ORDER BY acct_no");
            l_csv.exportTable();
            // The count is of queried rows, so a header line, if one is written, is not counted.
            // An empty query still calls exportTable and returns 0.
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }
}
