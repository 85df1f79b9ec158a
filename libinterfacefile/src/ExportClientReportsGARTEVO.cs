/*
 * Writes four plain-text client reports one after another into a single UTF-8 stream with no
 * byte-order mark. The order is cash movements dated a_sysdate, then product positions, cash
 * balances and the client list. Each section starts with a title line carrying a_sysdate as
 * yyyy-MM-dd, then has one '|'-separated line per row, with rows sorted by client_code. Only the
 * cash movement query filters by date. The other three read their whole tables.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using lib.data;
using lib.util;
using lib.service;
using lib.bo;

namespace lib.interfacefile
{
    class ExportClientReportsGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("txn_date", a_sysdate.Date));
            MemoryStream l_stream = new MemoryStream();
            StreamWriter l_writer = new StreamWriter(l_stream, new UTF8Encoding(false));
            // Each Export method only appends to the shared writer, so the order of these calls is
            // the order of the sections in the output.
            ExportClientCashInOut(dbEngine.qeryDataTable("SELECT ref_no, client_code, in_out, ccy, amount FROM cash_in_out WHERE txn_date = @txn_date"
                + " ORDER BY client_code, ref_no", l_params), l_writer, a_sysdate);
            ExportClientProductBalance(dbEngine.qeryDataTable("SELECT client_code, product_code, ccy, qty, market_value FROM client_product_position"
                + " ORDER BY client_code, product_code"), l_writer, a_sysdate);
            ExportClientCashBalance(dbEngine.qeryDataTable("SELECT client_code, ccy, balance FROM client_cash_balance ORDER BY client_code, ccy"), l_writer, a_sysdate);
            ExportClientListing(dbEngine.qeryDataTable("SELECT client_code, client_name, id_no, phone FROM client ORDER BY client_code"), l_writer, a_sysdate);
            // StreamWriter buffers its text, so the last lines reach l_stream only after this
            // flush and before the stream is handed to toStream.
            l_writer.Flush();
            return toStream(l_stream);
        }


        public void ExportClientCashInOut(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
            txtWriter.WriteLine("CLIENT CASH IN/OUT " + a_sysdate.ToString("yyyy-MM-dd"));
            // Amounts go through Convert.ToString with the invariant culture, so '.' separates
            // decimals. A DBNull column prints as an empty field.
            foreach (DataRow l_row in data.Rows)
                txtWriter.WriteLine(string.Join("|", l_row["client_code"], l_row["ref_no"], l_row["in_out"], l_row["ccy"],
                    Convert.ToString(l_row["amount"], CultureInfo.InvariantCulture)));
        }

        
        public void ExportClientProductBalance(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
            // Positions are read without a date filter, as they stand when the export runs.
            txtWriter.WriteLine("CLIENT PRODUCT BALANCE " + a_sysdate.ToString("yyyy-MM-dd"));
            foreach (DataRow l_row in data.Rows)
                txtWriter.WriteLine(string.Join("|", l_row["client_code"], l_row["product_code"], l_row["ccy"],
                    Convert.ToString(l_row["qty"], CultureInfo.InvariantCulture), Convert.ToString(l_row["market_value"], CultureInfo.InvariantCulture)));
        }

        public void ExportClientCashBalance(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
            txtWriter.WriteLine("CLIENT CASH BALANCE " + a_sysdate.ToString("yyyy-MM-dd"));
            foreach (DataRow l_row in data.Rows)
                txtWriter.WriteLine(string.Join("|", l_row["client_code"], l_row["ccy"], Convert.ToString(l_row["balance"], CultureInfo.InvariantCulture)));
        }

        
        public void ExportClientListing(DataTable data, TextWriter txtWriter, DateTime a_sysdate)
        {
            txtWriter.WriteLine("CLIENT LISTING " + a_sysdate.ToString("yyyy-MM-dd"));
            foreach (DataRow l_row in data.Rows)
                txtWriter.WriteLine(string.Join("|", l_row["client_code"], l_row["client_name"], l_row["id_no"], l_row["phone"]));
        }
        #endregion
    }
}
