/*
 * Writes each client trade from a looked-up start date to the system date as one fixed-width text
 * line ending in CRLF, encoded as UTF-8. The start date is the system date shifted by the
 * sql_param_value days, worked out by the database. Rows come sorted by client, trade date and
 * trade number. Text fields pass through TransUtil with their field lengths, and numbers pass
 * through convertToCobolPICture, all unsigned.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

using lib.util;
using lib.data;
using lib.service;


namespace lib.interfacefile
{
    class ExportClientTradeHistoryGARTEVO : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            // the trades from the looked-up date up to the system date
            var l_params = dbEngine.createParameterList();
            // With a positive day count the start falls after the end, and BETWEEN then selects
            // nothing.
            l_params.Add(dbEngine.createParameter("from_date", getDateLookup(a_sysdate, a_exportInfo.get("sql_param_value"))));
            l_params.Add(dbEngine.createParameter("to_date", a_sysdate.Date));
            DataTable l_table = dbEngine.qeryDataTable("SELECT client_code, trade_date, trade_no, product_code, buy_sell, qty, price, amount, ccy FROM client_trade"
                + " WHERE trade_date BETWEEN @from_date AND @to_date ORDER BY client_code, trade_date, trade_no", l_params);
            StringBuilder l_text = new StringBuilder();
            foreach (DataRow l_row in l_table.Rows)
            {
                // Unsigned fields write the absolute value, so a negative quantity, price or
                // amount loses its sign in the file.
                l_text.Append(TransUtil.defaultFormatItem(10, l_row["client_code"].ToString()).formatText())
                    .Append(Convert.ToDateTime(l_row["trade_date"]).ToString("yyyyMMdd"))
                    .Append(TransUtil.defaultFormatItem(16, l_row["trade_no"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(10, l_row["product_code"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(1, l_row["buy_sell"].ToString()).formatText())
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["qty"]), false, 12, 0))
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["price"]), false, 9, 4))
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["amount"]), false, 13, 2))
                    .Append(TransUtil.defaultFormatItem(3, l_row["ccy"].ToString()).formatText())
                    .Append("\r\n");
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(l_text.ToString()));
        }

        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            // For example, a price of 12.34565 with 9 and 4 rounds half away from zero to 12.3457,
            // becomes 123457 and is padded to thirteen digits, giving 0000000123457. Longer values
            // are not cut.
            string l_digits = (Math.Round(Math.Abs(a_value), a_decimal_point, MidpointRounding.AwayFromZero) * (decimal)Math.Pow(10, a_decimal_point))
                .ToString("0", CultureInfo.InvariantCulture).PadLeft(a_interger_length + a_decimal_point, '0');
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }

        public DateTime getDateLookup(DateTime a_buss_date, String a_sql_param_value)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("days", int.Parse(a_sql_param_value, CultureInfo.InvariantCulture)));
            l_params.Add(dbEngine.createParameter("buss_date", a_buss_date.Date));
            // The time of day is dropped before the day shift, so the result is always at
            // midnight.
            return Convert.ToDateTime(dbEngine.qeryDataTable("SELECT DATEADD(day, @days, @buss_date) AS l_date", l_params).Rows[0]["l_date"]);
        }
    }
}
