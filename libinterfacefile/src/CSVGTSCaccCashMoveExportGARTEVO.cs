/*
 * Exports one day's cash-move records as delimited text. The constructor keeps the target path,
 * the system date and the profile. process queries cacc_cash_move for that date, writes the rows
 * to the path with the profile's separator and header setting, and returns how many rows were
 * written.
 */
using System;
using System.Data.OleDb;
using System.IO;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// This part is for upload DBCR transaction result to GTS. 
    /// </summary>
    public class CSVGTSCaccCashMoveExportGARTEVO : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo = null;
        /// <summary>
        /// Holds the full system date-time; only its date part is used in the query.
        /// </summary>
        private DateTime l_date;

        private FileInfo fileInfoValue;

        public FileInfo fileInfo
        {
            get
            {
                return this.fileInfoValue;
            }

            set
            {
                this.fileInfoValue = value;
            }
        }

        public CSVGTSCaccCashMoveExportGARTEVO(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.l_date = a_sysdate;
            this.importInfo = a_importInfo;
        }

        public int process()
        {
            // Fetched on each call rather than per instance, so the service must be registered
            // before process runs, not before construction.
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            // Passing l_date.Date drops the time of day, so the match is against midnight of the
            // system date.
            l_params.Add(l_engine.createParameter("move_date", l_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT ref_no, acct_no, ccy, dbcr, amount, status FROM cacc_cash_move WHERE move_date = @move_date ORDER BY ref_no", l_params);
            l_csv.exportTable();
            // Rows come out in ref_no order; a day with no moves returns 0.
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return this.importInfo;
        }
    }
}
