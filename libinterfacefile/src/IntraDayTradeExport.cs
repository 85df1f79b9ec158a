/*
 * Exports one day's trade executions to a CSV file. The engine is queried for the trade_execution
 * rows of the constructor's system date, and CSVUtil writes that table to the file path held in
 * processFile. The result is the number of rows queried.
 */
using lib.data;
using lib.process;
using lib.service;
using lib.util;
using System;
using System.IO;

using lib.common;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public class IntraDayTradeExport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public IntraDayTradeExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            l_date = a_sysdate;
        }

        /// <summary>
        /// Writes the trades executed on the day (table trade_execution) to the file; returns their number.
        /// </summary>
        public int process() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            // Date strips the time of day, so the parameter is midnight of the system date.
            l_params.Add(l_engine.createParameter("transact_date", l_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.export_file = processFile;
            // Rows come out ordered by product code and then by transaction type, and the day is
            // bound as a parameter.
            l_csv.export_table = l_engine.qeryDataTable("SELECT transact_date, transact_type, product_code, amount, gross_amt, net_amt, client_code, broker_code"
                + " FROM trade_execution WHERE transact_date = @transact_date ORDER BY product_code, transact_type", l_params);
            l_csv.exportTable();
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
