/*
 * Loads exchange fee rates from the first sheet of an xlsx workbook. Each sheet row is one tier
 * and is read into a six-column table. Tiers that share an exchange, currency and start date are
 * folded into one upload row, whose tier, fee-rate and stamp-duty columns hold that group's values
 * joined by "\r\n". The result is bulk-copied into the profile's upload table.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using lib.data;
using lib.service;
using lib.util;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class UploadExchangeFeeRate : InterfaceWorkerBase
    {

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processExchangeFeeRateRecords(a_file, a_sysdate, a_importInfo);
        }

        /// <summary>
        /// Reads the first sheet (a heading row, then a row a tier) and stores a rate a row: the tiers of
        /// an exchange, currency and start date joined line by line ("\r\n").
        /// </summary>
        private void processExchangeFeeRateRecords(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            ExcelFile l_excel = new ExcelFile();
            l_excel.LoadXlsx(a_file, XlsxOptions.PreserveMakeCopy);
            DataTable l_sheet = buildExcelExchangeFeeRate();
            foreach (ExcelRow l_row in l_excel.Worksheets[0].Rows)
            {
                // Row 0 is the heading; a row with no allocated cells is blank and is skipped.
                if (l_row.RowIndex == 0 || l_row.AllocatedCells.Count == 0)
                    continue;
                DataRow l_tier = l_sheet.NewRow();
                for (int i = 0; i < l_sheet.Columns.Count; i++)
                    l_tier[i] = l_row.Cells[i].Value is double l_number ? (decimal)l_number : l_row.Cells[i].Value ?? DBNull.Value;
                l_sheet.Rows.Add(l_tier);
            }

            DataTable l_upload = buildDatabaseUploadExchangeFeeRate();
            // Groups by the values at positions 0 to 2, and tiers keep the sheet's order within a
            // group. Example: two rows with the same exchange, currency and start date and tiers 1
            // and 2 give one upload row with Tier_Str "1\r\n2".
            foreach (var l_rate in l_sheet.Rows.Cast<DataRow>().GroupBy(r => new { exchange = r[0], currency = r[1], start = r[2] }))
                l_upload.Rows.Add(l_rate.Key.exchange, l_rate.Key.currency, l_rate.Key.start,
                    string.Join("\r\n", l_rate.Select(r => r[3])), string.Join("\r\n", l_rate.Select(r => r[4])), string.Join("\r\n", l_rate.Select(r => r[5])));
            dbEngine.bulkCopyData(l_upload, a_importInfo.upload_table_name);
        }

        /// <summary>The sheet's columns: a row a tier.</summary>
        private DataTable buildExcelExchangeFeeRate()
        {
            DataTable l_table = new DataTable();
            l_table.Columns.Add("Exchange Code");
            l_table.Columns.Add("Currency");
            l_table.Columns.Add("Start Date", typeof(DateTime));
            l_table.Columns.Add("Tier");
            l_table.Columns.Add("Exchange Fee Rate");
            l_table.Columns.Add("Stamp Duty Rate");
            return l_table;
        }

        /// <summary>The upload table's columns: a row a rate.</summary>
        private DataTable buildDatabaseUploadExchangeFeeRate()
        {
            // Column positions match the sheet table's first three plus the three joined strings,
            // in the order the rows are added above.
            DataTable l_table = new DataTable();
            l_table.Columns.Add("exchg_code");
            l_table.Columns.Add("Currency");
            l_table.Columns.Add("start_date", typeof(DateTime));
            l_table.Columns.Add("Tier_Str");
            l_table.Columns.Add("Exchg_Fee_Rate");
            l_table.Columns.Add("Stamp_Duty_Rate");
            return l_table;
        }
    }
}
