using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;

namespace lib.interfaceFile {
    /// <summary>
    /// Exports RALNENIX trades, leaving out the excluded markets.
    /// </summary>
    public class RALNENIXTradesExcludeMarketsExport : IInterfaceFile {
        String processFile;
        ParameterRow importInfo;
        DateTime l_date;

        public FileInfo fileInfo {
            get;
            set;
        }

        public RALNENIXTradesExcludeMarketsExport(String a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Writes the trades of the day (table client_trade) but those of the markets in the profile's
        /// exclude_markets (comma-separated) to the file; returns their number.
        /// </summary>
        public int process() {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("trade_date", l_date.Date));
            l_params.Add(l_engine.createParameter("exclude_markets", importInfo.get("exclude_markets") ?? ""));
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT trade_no, trade_date, market, client_code, product_code, buy_sell, qty, price, amount, ccy"
                + " FROM client_trade WHERE trade_date = @trade_date AND FIND_IN_SET(market, @exclude_markets) = 0 ORDER BY trade_no", l_params);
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
