/*
 * Produces a GL posting file for the cash_in_out rows dated exactly a_sysdate, with no day offset,
 * and returns it as UTF-8 bytes. Each row, in ref_no order, becomes a 'D' detail line with
 * outflows made negative. The same signed amounts are summed as the lines are built, and one 'T'
 * trailer closes the file. The detail amounts use convertToCobolPICture, which writes no decimal
 * point. The trailer total uses convertToCobolPICtureWithPoint, which writes one.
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
    public class ExportClientFundTransactionForGLPostingGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            var l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("txn_date", a_sysdate.Date));
            DataTable l_table = dbEngine.qeryDataTable("SELECT ref_no, client_code, txn_date, in_out, ccy, amount FROM cash_in_out"
                + " WHERE txn_date = @txn_date ORDER BY ref_no", l_params);
            StringBuilder l_text = new StringBuilder();
            decimal l_total = 0;
            foreach (DataRow l_row in l_table.Rows)
            {
                // 'O' rows count as negative both in their detail line and in the running total.
                decimal l_amount = l_row["in_out"].ToString() == "O" ? -Convert.ToDecimal(l_row["amount"]) : Convert.ToDecimal(l_row["amount"]);
                // The running net feeds the trailer. Three rows netting to -250.5 end the file
                // with T000003-0000000000250.50, and an empty day ends it with
                // T000000+0000000000000.00.
                l_total += l_amount;
                // A detail line is D, ref_no (16), client_code (10), the date as yyyyMMdd, ccy
                // (3), then a sign and 15 digits.
                l_text.Append("D")
                    .Append(TransUtil.defaultFormatItem(16, l_row["ref_no"].ToString()).formatText())
                    .Append(TransUtil.defaultFormatItem(10, l_row["client_code"].ToString()).formatText())
                    .Append(Convert.ToDateTime(l_row["txn_date"]).ToString("yyyyMMdd"))
                    .Append(TransUtil.defaultFormatItem(3, l_row["ccy"].ToString()).formatText())
                    .Append(convertToCobolPICture(l_amount, true, 13, 2))
                    .Append("\r\n");
            }
            // trailer: the number of records and their hash total
            l_text.Append("T").Append(convertToCobolPICture(l_table.Rows.Count, false, 6, 0))
                .Append(convertToCobolPICtureWithPoint(l_total, true, 13, 2)).Append("\r\n");
            return new MemoryStream(Encoding.UTF8.GetBytes(l_text.ToString()));
        }

        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            // Rounds half away from zero before scaling. For 1234.565 with 13 and 2, this gives
            // 1234.57, then 123457, padded to 15 digits. A longer number is not cut and widens the
            // field. With 0 decimals a count of 3 becomes 000003.
            string l_digits = (Math.Round(Math.Abs(a_value), a_decimal_point, MidpointRounding.AwayFromZero) * (decimal)Math.Pow(10, a_decimal_point))
                .ToString("0", CultureInfo.InvariantCulture).PadLeft(a_interger_length + a_decimal_point, '0');
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }
        public string convertToCobolPICtureWithPoint(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            // The width is the integer digits plus, when there are decimals, the point and the
            // decimal digits, so 13 and 2 give 16 characters.
            string l_digits = Math.Abs(a_value).ToString("F" + a_decimal_point, CultureInfo.InvariantCulture)
                .PadLeft(a_interger_length + (a_decimal_point > 0 ? a_decimal_point + 1 : 0), '0');
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }
        #endregion

    } // end of class ExportClientFundTransactionForGLPostingGARTEVO

} // end of namespace
