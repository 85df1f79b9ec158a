/*
 * Exports one day's client trades, including market, amount and currency, to the target file as
 * delimited text and returns how many were read. The day is the system date given to the
 * constructor. Rows are ordered by trade number and written with the import's separator and header
 * settings.
 */
using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;


namespace lib.interfaceFile
{
    public class RALNENIXTradesExport : IInterfaceFile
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

        public RALNENIXTradesExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        public int process()
        {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            // The time of day is dropped, so the parameter is that date at midnight and the query
            // matches trade_date to it exactly.
            l_params.Add(l_engine.createParameter("trade_date", l_date.Date));
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.export_file = processFile;
            l_csv.export_table = l_engine.qeryDataTable("SELECT trade_no, trade_date, market, client_code, product_code, buy_sell, qty, price, amount, ccy"
                + " FROM client_trade WHERE trade_date = @trade_date ORDER BY trade_no", l_params);
            l_csv.exportTable();
            // Returns the queried row count, which leaves out any header line.
            return l_csv.export_table.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }

    }
}
