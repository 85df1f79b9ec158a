using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports to the RALNENIX Bloomberg interface file for the export date.
    /// </summary>
    public class RALNENIXBloombergExport : IInterfaceFile {
        String processFile;
        ParameterRow importInfo;
        DateTime export_date;

        public FileInfo fileInfo {
            get;
            set;
        }

        public RALNENIXBloombergExport(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            export_date = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Writes the trades of the export date (table client_trade) to the file; returns their number.
        /// </summary>
        public int process() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("trade_date", export_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT trade_no, trade_date, market, client_code, product_code, buy_sell, qty, price, amount, ccy"
                + " FROM client_trade WHERE trade_date = @trade_date ORDER BY trade_no", l_params);
            l_csv.exportTable();
            return l_csv.export_table.Rows.Count;
        }

        /// <summary>
        /// Returns the parameter row held by this instance.
        /// </summary>
        public ParameterRow getParamRow() {
            return importInfo;
        }
    }
}
