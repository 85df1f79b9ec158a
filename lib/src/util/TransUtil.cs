using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using lib.service;

namespace lib.util
{
    /// <summary>Helpers of the interface jobs: conversions, the business calendar, fixed-width lines, statements.</summary>
    public static class TransUtil
    {
        /// <summary>
        /// Fills a header/trailer record: the first field is the record code, the others keep their
        /// value; every field goes through a_field (the caller's per-field formatting).
        /// </summary>
        public static void FromTrailerByField(DataRow a_row, string a_recordCode, Func<string, string> a_field)
        {
            for (int i = 0; i < a_row.Table.Columns.Count; i++)
            {
                a_row[i] = a_field(i == 0 ? a_recordCode : Convert.ToString(a_row[i], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The business day a_days business days after a_date (before it when negative), from
        /// ref_calendar, which holds one row (date_of_day) per business day.
        /// </summary>
        public static DateTime getNextBussinessDate(IDBEngine a_engine, DateTime a_date, int a_days)
        {
            if (a_days == 0)
            {
                return a_date.Date;
            }
            List<DbParameter> l_params = a_engine.createParameterList();
            l_params.Add(a_engine.createParameter("count", Math.Abs(a_days)));
            string l_sql;
            if (a_days > 0)
            {
                l_params.Add(a_engine.createParameter("from_date", a_date.Date.AddDays(1)));
                l_sql = "SELECT date_of_day FROM ref_calendar WHERE date_of_day >= @from_date ORDER BY date_of_day LIMIT @count";
            }
            else
            {
                l_params.Add(a_engine.createParameter("from_date", a_date.Date));
                l_sql = "SELECT date_of_day FROM ref_calendar WHERE date_of_day < @from_date ORDER BY date_of_day DESC LIMIT @count";
            }
            DataTable l_days = a_engine.qeryDataTable(l_sql, l_params);
            if (l_days.Rows.Count < Math.Abs(a_days))
            {
                throw new InvalidOperationException("ref_calendar has fewer than " + Math.Abs(a_days) + " business days from " + a_date.ToString("yyyy-MM-dd"));
            }
            return Convert.ToDateTime(l_days.Rows[l_days.Rows.Count - 1]["date_of_day"]).Date;
        }

        /// <summary>
        /// The date a_value (read with a_fromFormat, or else as any invariant date text) written with
        /// a_toFormat; a blank or unreadable value comes back as it is.
        /// </summary>
        public static string convertAnyDateTimeFormat(string a_value, string a_fromFormat, string a_toFormat)
        {
            if (string.IsNullOrWhiteSpace(a_value))
            {
                return a_value;
            }
            string l_value = a_value.Trim();
            if (DateTime.TryParseExact(l_value, a_fromFormat, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime l_date)
                || DateTime.TryParse(l_value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out l_date))
            {
                return l_date.ToString(a_toFormat, CultureInfo.InvariantCulture);
            }
            return a_value;
        }

        /// <summary>A field of a fixed-width line: a_value, padded with spaces or cut to a_length when one is given.</summary>
        public static IFormatItem defaultFormatItem(int? a_length, string a_value)
        {
            return new DefaultFormatItem(a_length, a_value);
        }

        /// <summary>Copies into a_target the value of each of its columns that a_source also has.</summary>
        public static void fromDataRowToDataRow(DataRow a_source, DataRow a_target)
        {
            foreach (DataColumn l_col in a_target.Table.Columns)
            {
                if (a_source.Table.Columns.Contains(l_col.ColumnName))
                {
                    a_target[l_col] = a_source[l_col.ColumnName];
                }
            }
        }

        /// <summary>Checks that a downloaded file is complete: it exists, is not empty and no one is still writing it.</summary>
        public static void checkFileDownloaded(string a_path)
        {
            FileInfo l_file = new FileInfo(a_path);
            if (!l_file.Exists)
            {
                throw new FileNotFoundException("The file has not been downloaded", a_path);
            }
            if (l_file.Length == 0)
            {
                throw new IOException("The downloaded file is empty: " + a_path);
            }
            // opening it unshared fails while the downloader still has it open
            File.Open(a_path, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
        }

        /// <summary>A decimal from file text (invariant, sign allowed); a blank text is 0.</summary>
        public static decimal convertToDecimal(string a_value)
        {
            if (string.IsNullOrWhiteSpace(a_value))
            {
                return 0m;
            }
            return decimal.Parse(a_value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the statements (one text, possibly several statements) through the engine; the outcome, for the log, is the rows they changed or the database's error.</summary>
        public static string executeBulkStatement(IDBEngine a_engine, string a_statements)
        {
            try
            {
                return a_engine.executeNonQueryStatement(a_statements) + " rows";
            }
            catch (System.Data.Common.DbException a_ex)
            {
                return a_ex.Message;
            }
        }

        private class DefaultFormatItem : IFormatItem
        {
            private readonly int? m_length;
            private readonly string m_value;

            public DefaultFormatItem(int? a_length, string a_value)
            {
                m_length = a_length;
                m_value = a_value ?? "";
            }

            public string formatText()
            {
                if (m_length == null)
                {
                    return m_value;
                }
                return m_value.Length > m_length.Value ? m_value.Substring(0, m_length.Value) : m_value.PadRight(m_length.Value);
            }
        }
    }
}
