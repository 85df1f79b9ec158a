using lib.data;
using lib.process;
using lib.service;
using lib.util;
using System;
using System.IO;

namespace lib.interfaceFile
{
    public class SMARTSTradesExport : IInterfaceFile {
        string processFile;
        ParameterRow importInfo;
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public SMARTSTradesExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            l_date = a_sysdate;
        }

        /// <summary>
        /// Writes the trades of the day (table client_trade) for SMARTS surveillance to the file; returns their number.
        /// </summary>
        public int process() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("trade_date", l_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT trade_no, trade_date, market, client_code, product_code, buy_sell, qty, price, amount, ccy"
                + " FROM client_trade WHERE trade_date = @trade_date ORDER BY trade_no", l_params);
            l_csv.exportTable();
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
