/*
 * Builds an exchange fee export: a one-line header filled by TransUtil.FromTrailerByField and body
 * lines derived from proc_export_exchangefee, whose Tier_Str and rate columns each hold several
 * lines. getStream writes the header table to a_file, writes the body with exportTableChksum,
 * joins a_file and a_file.header into a_file.final, and returns the body as a stream.
 * exportExchangeFeeRateResult and WriteExchangFee reuse generateHeader2 to write the same body
 * lines to a pipe-separated dated file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;

namespace lib.interfaceFile
{
    public class ExportGLHTEC : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here

            var tableExport = generateHeader1();
            CSVUtil csv = new CSVUtil();
            // An empty separator puts nothing between columns; each table here has a single body
            // column, so a row is written as its text.
            csv.setColumnSeperator("");
            csv.export_file = a_file;
            csv.export_table = tableExport;
            csv.exportTable();
            MemoryStream l_stream;

            var tableExport2 = generateHeader2();
            var csv2 = new CSVUtil();
            csv2.setColumnSeperator("");
            csv2.export_file = a_file;
            csv2.export_table = tableExport2;
            // Runs after exportTable on the same a_file; Combine below reads a_file and a_file +
            // ".header", so both must exist once these two calls finish.
            csv2.exportTableChksum();

            var bytes = Combine(File.ReadAllBytes(a_file), File.ReadAllBytes(a_file + ".header"));
            File.WriteAllBytes(a_file+".final", bytes);

            // The returned stream is built from the body table by the first CSVUtil, not read back
            // from the .final file.
            l_stream = csv.generateStreamFromTable(tableExport2, out var blankFile);

            return toStream(l_stream);

        }

        private DataTable generateHeader1()
        {
            DataRow row;
            DataTable tableExport = new DataTable();
            tableExport.Columns.Add("body");
            // The row is assigned inside the argument list so it can be added after
            // FromTrailerByField fills it for code 01; the lambda hands each field back unchanged.
            TransUtil.FromTrailerByField(row = tableExport.NewRow(),
               "01",
               (pField) =>
               {
                   return pField;
               });
            tableExport.Rows.Add(row);
            return tableExport;
        }

        private DataTable generateHeader2()
        {
            // The procedure is run for the next business day after the machine clock's current
            // time, not after any run date.
            var insertQuery = $" execute proc_export_exchangefee '{TransUtil.getNextBussinessDate(dbEngine, DateTime.Now, 1).ToString("yyyyMMdd")}' ";
            var l_table = dbEngine.qeryDataTable(insertQuery);
            var exchagefeetable = new DataTable();
            exchagefeetable.Columns.Add("body");
            // Each result row yields one body line per \r\n that Tier_Str holds once its leading
            // break is gone.
            foreach (DataRow row in l_table.Rows)
            {
                var tierStr = row["Tier_Str"].ToString();
                var exchgfee = row["Exchg_Fee_Rate"].ToString();
                var stampDuty = row["Stamp_Duty_Rate"].ToString();
                var startDate = row["start_date"].ToString();
                // generate components


                var tierBreak = 0;
                var exchgfeeStr = "";
                var stampdutyStr = "";

                // The three texts are split in step on \r\n; a leading break is stripped here from
                // the fee and duty texts and in the loop from Tier_Str, so each first segment
                // starts at index 0.
                tierBreak = tierStr.IndexOf("\r\n");
                var feeBreak = exchgfee.IndexOf("\r\n");
                var dutyBreak = stampDuty.IndexOf("\r\n");
                if (feeBreak == 0)
                    exchgfee = exchgfee.Remove(feeBreak, 2);
                if (dutyBreak == 0)
                    stampDuty = stampDuty.Remove(dutyBreak, 2);

                // Each pass removes one \r\n from tierStr and adds one line, so the loop ends when
                // tierStr has no break left.
                while (tierBreak != -1)
                {
                    tierBreak = tierStr.IndexOf("\r\n");
                    if (tierBreak == -1)
                        break;
                    tierBreak = tierStr.IndexOf("\r\n");
                    var tierBreakIndex = tierStr.IndexOf("\r\n");
                    // A break at the start of tierStr is only removed; the line built in this pass
                    // then uses the fee text kept from the previous pass, which is empty on the
                    // first one.
                    if (tierBreakIndex == 0)
                        tierStr = tierStr.Remove(tierBreakIndex, 2);
                    else if(tierBreak > 0)
                    {
                        // Cuts the first line off the fee and duty texts; each needs a \r\n here,
                        // or IndexOf gives -1 and Substring throws.
                        exchgfeeStr = exchgfee.Substring(0, exchgfee.IndexOf("\r\n"));
                        stampdutyStr = stampDuty.Substring(0, stampDuty.IndexOf("\r\n"));
                        exchgfee = exchgfee.Substring(exchgfee.IndexOf("\r\n") + 2);
                        stampDuty = stampDuty.Substring(stampDuty.IndexOf("\r\n") + 2);
                        // tierStr moves past its first line before the fields are read, so the
                        // tier below comes from the line now at the start of tierStr while the fee
                        // comes from the line just cut from exchgfee.
                        tierStr = tierStr.Substring(tierStr.IndexOf("\r\n") + 2);

                    }
                    else
                    {
                        exchgfeeStr = exchgfee;
                        stampdutyStr = stampDuty;
                        tierStr = tierStr.Substring(tierStr.IndexOf("\r\n") + 2);
                    }

                    // Index 5 takes the text from position 2 up to the first ':' of tierStr and
                    // index 6 the text after the first ':' of the fee line: tierStr "T1 100:x"
                    // gives "100" and fee "A:0.005" gives "0.005". A ':' missing or before
                    // position 2 makes Substring throw.
                    var fieldValues = new String[]
                      {
                    row["exchg_code"].ToString(),//Stock Exchange Code
                    row["Currency"].ToString(),//Currency Code
                    TransUtil.convertAnyDateTimeFormat(startDate,"yyyy-MM-dd","yyyyMMdd"),//Effective Date
                    "001",//Type of Fee/Tariff ID
                    TransUtil.convertAnyDateTimeFormat(startDate,"yyyy-MM-dd","yyyyMMdd"),//Effective Date
                    tierStr.Substring(2, tierStr.IndexOf(':')-2).Trim(),
                    exchgfeeStr.Substring(exchgfeeStr.IndexOf(':')+1).Trim()
                      };
                    // The line is built from fields 0, 3, 1, 5 and 6 in that order: exchange code,
                    // the fixed 001, currency, tier and fee; fillUploadLineData writes it into the
                    // body column.
                    LineStoreData
                    l_line = new LineStoreData(new IFormatItem[]
                      {
                            TransUtil.defaultFormatItem(null,fieldValues[0]),
                            TransUtil.defaultFormatItem(null, fieldValues[3]),
                            TransUtil.defaultFormatItem(null,fieldValues[1]),
                            TransUtil.defaultFormatItem(null, fieldValues[5]),
                            TransUtil.defaultFormatItem(null, fieldValues[6]),
                  });
                    var bodyLine = exchagefeetable.NewRow();
                    l_line.fillUploadLineData(bodyLine);
                    exchagefeetable.Rows.Add(bodyLine);
                }

            }

            return exchagefeetable;
        }

        /// <summary>
        /// Concatenates two arrays into a new one of the summed length: 3 bytes and 2 bytes give 5,
        /// with the second array starting at index 3.
        /// </summary>
        public static byte[] Combine(byte[] first, byte[] second)
        {
            var result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>Hands each exchange-fee line, as generateHeader2 builds them, to a_write.</summary>
        private void WriteExchangFee(Func<DataRow, bool> a_write, DateTime a_sysdate)
        {
            // Each call runs generateHeader2 and so queries the database again.
            foreach (DataRow l_row in generateHeader2().Rows)
            {
                a_write(l_row);
            }
        }

        /// <summary>
        /// Writes the generateHeader2 lines pipe-separated to from_path + a_file with &lt;DATE&gt;
        /// as yyyyMMdd; the file is created empty first, and any exception only appends its message
        /// to that same file.
        /// </summary>
        private void exportExchangeFeeRateResult(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var filePath = a_exportInfo.from_path + a_file;
            filePath = filePath.Replace("<DATE>", a_sysdate.ToString("yyyyMMdd"));
            Directory.CreateDirectory(@a_exportInfo.from_path);
            var email_file_name = filePath;
            if (!File.Exists(email_file_name))
            {
                FileStream DefaultFile = File.Create(email_file_name);
                DefaultFile.Close();
            }
            try
            {
                DataTable tableExport = new DataTable();
                tableExport.Columns.Add("body");
                WriteExchangFee((pRow) =>
                {
                    // Rows.Add(0) appends a row with 0 in body, which fromDataRowToDataRow then
                    // overwrites from the source row.
                    tableExport.Rows.Add(0);
                    TransUtil.fromDataRowToDataRow(pRow, tableExport.Rows[tableExport.Rows.Count - 1]);
                    return true;
                }, a_sysdate);



                var csv = new CSVUtil();
                csv.setColumnSeperator("|");
                csv.export_file = email_file_name;
                csv.export_table = tableExport;
                csv.exportTable();
            }
            catch (Exception e)
            {
                var l_error = e.Message;
                using (StreamWriter writer = new StreamWriter(email_file_name, true))
                {
                    writer.WriteLine(l_error);
                }
            }
        }

        /// <summary>
        /// Builds spaceLength spaces by repeated concatenation; 3 gives three spaces, and zero or a
        /// negative length gives an empty string.
        /// </summary>
        private string addSpaceCharacter(int spaceLength)
        {
            string spaceString = "";
            int i = 0;

            for (i = 0; i < spaceLength; i++)
            {
                spaceString = spaceString + " ";
            }
            return spaceString;
        }
    }
}
