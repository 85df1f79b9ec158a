/*
 * Writes month-to-date client interest as fixed-width text lines ending in CRLF, encoded as UTF-8.
 * The end date is the system date shifted by the sql_param_value days. Rows from the first of that
 * month through the end date are sorted by client, currency and date, and each becomes one line. A
 * line holds client code and currency passed through TransUtil with their lengths, the date as
 * yyyyMMdd, then balance, rate and amount as zero-padded digits.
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
    class ExportClientInterestStatementGARTEVO : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            // the interest of the month, up to the business date
            DateTime l_buss_date = getDateLookup(a_sysdate, a_exportInfo.get("sql_param_value"));
            var l_params = dbEngine.createParameterList();
            // The start is the first day of the looked-up date's month at midnight, while the end
            // keeps the looked-up date itself.
            l_params.Add(dbEngine.createParameter("from_date", new DateTime(l_buss_date.Year, l_buss_date.Month, 1)));
            l_params.Add(dbEngine.createParameter("to_date", l_buss_date));
            DataTable l_table = dbEngine.qeryDataTable("SELECT client_code, ccy, interest_date, balance, interest_rate, interest_amt FROM client_interest"
                + " WHERE interest_date BETWEEN @from_date AND @to_date ORDER BY client_code, ccy, interest_date", l_params);
            StringBuilder l_text = new StringBuilder();
            foreach (DataRow l_row in l_table.Rows)
            {
                l_text.Append(TransUtil.defaultFormatItem(10, l_row["client_code"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(3, l_row["ccy"].ToString()).formatText())
                    .Append(Convert.ToDateTime(l_row["interest_date"]).ToString("yyyyMMdd"))
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["balance"]), true, 13, 2))
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["interest_rate"]), false, 3, 6))
                    .Append(convertToCobolPICture(Convert.ToDecimal(l_row["interest_amt"]), true, 13, 2))
                    .Append("\r\n");
            }
            return new MemoryStream(Encoding.UTF8.GetBytes(l_text.ToString()));
        }

        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            // Rounds the absolute value half away from zero, shifts out the decimal point and
            // left-pads with zeros. For example, -12.345 with 13 and 2 rounds to 12.35, becomes
            // 1235, pads to 000000000001235 and then gets a leading minus. A value with more
            // digits than the width is not cut, so the line grows longer.
            string l_digits = (Math.Round(Math.Abs(a_value), a_decimal_point, MidpointRounding.AwayFromZero) * (decimal)Math.Pow(10, a_decimal_point))
                .ToString("0", CultureInfo.InvariantCulture).PadLeft(a_interger_length + a_decimal_point, '0');
            // Signed fields are one character wider than the digits, since a plus is written as
            // well as a minus.
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }

        public DateTime getDateLookup(DateTime a_buss_date, String a_sql_param_value)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("days", int.Parse(a_sql_param_value, CultureInfo.InvariantCulture)));
            l_params.Add(dbEngine.createParameter("buss_date", a_buss_date.Date));
            return Convert.ToDateTime(dbEngine.qeryDataTable("SELECT DATEADD(day, @days, @buss_date) AS l_date", l_params).Rows[0]["l_date"]);
        }
    }
}
