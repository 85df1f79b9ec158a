/*
 * Builds a fixed-width text of every cash_in_out row on a looked-up transaction date and returns
 * it as UTF-8 bytes without writing a file. The date is a_sysdate moved by sql_param_value days
 * through getDateLookup. Rows come in ref_no order. Each line holds ref_no, client_code, the date
 * as yyyyMMdd, in_out, ccy and a signed 16-character amount, and ends in CRLF. The text fields
 * pass through TransUtil format items with widths 16, 10, 1 and 3.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using lib.data;
using lib.util;
using lib.service;

namespace lib.interfacefile
{
    class ExportCashInOutGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("txn_date", getDateLookup(a_sysdate, a_exportInfo.get("sql_param_value"))));
            DataTable l_table = dbEngine.qeryDataTable("SELECT ref_no, client_code, txn_date, in_out, ccy, amount FROM cash_in_out"
                + " WHERE txn_date = @txn_date ORDER BY ref_no", l_params);
            StringBuilder l_text = new StringBuilder();
            foreach (DataRow l_row in l_table.Rows)
            {
                // Outflows ('O') are negated, so the sign of the amount field shows the direction.
                decimal l_amount = Convert.ToDecimal(l_row["amount"]);
                l_text.Append(TransUtil.defaultFormatItem(16, l_row["ref_no"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(10, l_row["client_code"].ToString()).formatText())
                    .Append(Convert.ToDateTime(l_row["txn_date"]).ToString("yyyyMMdd"))
                    .Append(TransUtil.defaultFormatItem(1, l_row["in_out"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(3, l_row["ccy"].ToString()).formatText())
                    .Append(convertToCobolPICtureTrancate(l_row["in_out"].ToString() == "O" ? -l_amount : l_amount, true, 13, 2))
                    .Append("\r\n");
            }
            // Encoding.GetBytes adds no byte-order mark.
            return new MemoryStream(Encoding.UTF8.GetBytes(l_text.ToString()));
        }
        public string convertToCobolPICtureTrancate(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            // Worked example for -1234.567 with 13 and 2: 1234.567 × 100 = 123456.7, which
            // truncates to 123456 and pads to 15 digits, giving -000000000123456. Digits past the
            // decimal places are dropped, not rounded.
            string l_digits = Math.Truncate(Math.Abs(a_value) * (decimal)Math.Pow(10, a_decimal_point)).ToString("0", CultureInfo.InvariantCulture)
                .PadLeft(a_interger_length + a_decimal_point, '0');
            // A value that needs more than interger + decimal digits keeps only its rightmost
            // digits, so the field never grows past its width.
            l_digits = l_digits.Substring(l_digits.Length - (a_interger_length + a_decimal_point));
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }

        public DateTime getDateLookup(DateTime a_buss_date, string a_sql_param_value)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("days", int.Parse(a_sql_param_value, CultureInfo.InvariantCulture)));
            l_params.Add(dbEngine.createParameter("buss_date", a_buss_date.Date));
            return Convert.ToDateTime(dbEngine.qeryDataTable("SELECT DATEADD(day, @days, @buss_date) AS l_date", l_params).Rows[0]["l_date"]);
        }
        #endregion

    } // end of class ExportCashInOutGARTEVO

} // end of namespace
