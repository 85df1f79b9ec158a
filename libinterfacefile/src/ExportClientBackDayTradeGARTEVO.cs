/*
 * Runs a calendar check for the run date on the database instead of producing a file, and supplies
 * a helper that formats decimals as fixed-width digit strings.
 */
using System;
using System.IO;
using System.Text;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;

namespace lib.interfaceFile
{
    public class ExportClientBackDayTradeGARTEVO : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here

            var strBuilder = new StringBuilder();

            // The block raises error 22000 with INVALID_CALENDAR when the run date is not in
            // ref_calendar; <DATE> is filled in below with the same yyyy-MM-dd date the message
            // uses.
            strBuilder.AppendLine("IF '<DATE>' NOT IN (SELECT DATE(date_of_day) FROM ref_calendar) THEN");
            strBuilder.AppendFormat("RAISE EXCEPTION using ERRCODE = '22000' , " +
                "'INVALID_CALENDAR', '{0}';", a_sysdate.ToString("yyyy-MM-dd")
                );
            strBuilder.AppendLine("END IF;");
            // Whatever executeBulkStatement returns is logged as text under key 0164.
            NotificationUtil.addLogKey("0164", new string[] { "from db" },
                TransUtil.executeBulkStatement(dbEngine, strBuilder.ToString().Replace("<DATE>", a_sysdate.ToString("yyyy-MM-dd"))).ToString());

            // No export stream is produced; the check above is the whole result.
            return null;
        }

        /// <summary>
        /// Rounds the absolute value away from zero to a_decimal_point places, shifts the point out
        /// and left-pads to integer plus decimal length: -12.345 signed with 5 integer and 2
        /// decimal places becomes 12.35, 1235, "0001235" and then "-0001235". A number longer than
        /// the width is not cut.
        /// </summary>
        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            string l_digits = (Math.Round(Math.Abs(a_value), a_decimal_point, MidpointRounding.AwayFromZero) * (decimal)Math.Pow(10, a_decimal_point))
                .ToString("0", System.Globalization.CultureInfo.InvariantCulture).PadLeft(a_interger_length + a_decimal_point, '0');
            return is_signed ? (a_value < 0 ? "-" : "+") + l_digits : l_digits;
        }
    }
}
