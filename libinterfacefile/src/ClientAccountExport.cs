/*
 * Writes every client account to the target file as delimited text, taking the separator and
 * header setting from the import parameters, and returns the number of rows queried. Each row
 * holds the client code and control account number, ordered by both. The database engine is
 * fetched once, when the object is built.
 */
using System;
using System.IO;


using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    public class ClientAccountExport : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        private FileInfo _fileInfo = null;
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        public ClientAccountExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.importInfo = a_importInfo;
        }

        public int process()
        {
            int rows = 0;
            // This name is matched case-sensitively and the SCN name below case-insensitively. A
            // name matching neither writes no file and returns 0.
            if (importInfo.Name == "UploadClientBOS")
            {
                rows += processBradaviaBOS();
            }
            if (importInfo.Name.ToUpper() == "UPLOADCLIENTSCN")
            {
                rows += processEbrokerFOS();
            }
            return rows;
        }

        private int processBradaviaBOS()
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dbEngine.qeryDataTable("SELECT client_code, control_acct_no FROM Client_account ORDER BY client_code, control_acct_no");
            csv.exportTable();
            // Returns the queried row count, which leaves out any header line.
            return csv.export_table.Rows.Count;
        }

        private int processEbrokerFOS()
        {
            // the FOS file has the BOS layout
            return processBradaviaBOS();
        }

        public ParameterRow getParamRow()
        {

            return importInfo;
        }
    }
}
