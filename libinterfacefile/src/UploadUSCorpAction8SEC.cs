/*
 * Parses a pipe-separated US corporate action file into rows shaped like ref_us_corp_action_labor
 * and bulk-copies them there. processFile records the file and run time and calls process;
 * parseUSCorpAction maps the fields by position, chooses the CA solution and cross-reference
 * fields from the action text and a type code, and moves each payment date past listed US
 * holidays.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;

using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.common;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class UploadUSCorpAction8SEC : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        string processfile;
        string currentLogonUser;
        ParameterRow importInfo;
        DateTime sysdate;
        int currentSeq;
        DataTable us_holiday;

        public FileInfo fileInfo { get; set; }

        /// <summary>
        /// process reads fileInfo and sysdate, so both are set here before it is called.
        /// </summary>
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processfile = a_file;
            sysdate = a_sysdate;
            importInfo = a_importInfo;
            fileInfo = new FileInfo(a_file);
            process();
        }
        public DataTable parseFile(string filename)
        {
            return parseUSCorpAction(filename, sysdate);
        }

        public int process()
        {
            DataTable corpActions = parseUSCorpAction(fileInfo.FullName,sysdate);
            return dbEngine.bulkCopyData(corpActions, "ref_us_corp_action_labor");
        }

        public DataTable parseUSCorpAction(string fileName, DateTime a_create_time)
        {
            // The 1=0 query returns no rows but gives the table the target columns and types, so
            // the bulk copy lines up by name.
            DataTable table = dbEngine.qeryDataTable("select * from ref_us_corp_action_labor where 1=0");
            using StreamReader reader = new StreamReader(fileName);
            // This local holiday table is the one the payment date loop below reads.
            DataTable us_holiday = dbEngine.qeryDataTable("select * from ref_holiday where Marketcode='US'");
            DataRow row = table.NewRow();
            string line;
            // Reading stops at end of file or at the first empty line; lines after a blank one are
            // not read.
            while ((line = reader.ReadLine()) != null && line.Length > 0)
            {
                row = table.NewRow();
                // Every line needs at least 24 fields, since tokens[23] is always read, or
                // IndexOutOfRangeException is thrown; <BR> in the name fields becomes a newline.
                string[] tokens = line.Split('|');
                

                row["Seq"] = tokens[0];
                row["act_symbol"] = tokens[2];
                row["act_mkt_symbol"] = tokens[3];
                row["issue_name"] = (tokens[4]).Replace("<BR>", "\n");
                row["event_type"] = tokens[5];
                row["payment_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[7], "ddmmmyyyy");
                row["ex_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[6], "ddmmmyyyy");
                row["record_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[8], "ddmmmyyyy");

                // The action text in field 23 decides the CA solution: reorganization offers set
                // nothing, until expiration copies field 21, NOT available writes "NOT Available",
                // and any other text falls to the type code in field 12.
                if (tokens[23] == "*CA Solution Available for Reorganization Offers*")
                {
                }
                else if (tokens[23] == "*CA Solution Available Until Expiration*")
                {
                    row["CA_SOLUTION"] = tokens[21];
                }
                else if (tokens[23] == "*CA Solution NOT Available*")
                {
                    row["CA_SOLUTION"] = "NOT Available";
                }
                else
                {
                    // Type 0 copies the from and to cross-reference symbols and names plus the tax
                    // and ratio fields; type 2 copies field 21; any other type leaves these
                    // columns unset.
                    if (tokens[12] == "0")
                    {
                        row["CrossRefSymbol"] = tokens[13];
                        row["IssueNameFrom"] = (tokens[14]).Replace("<BR>", "\n");

                        row["CrossRefSymbol2"] = tokens[15];
                        row["IssueNameTo"] = (tokens[16]).Replace("<BR>", "\n");
                        int tempInt;
                        // Only whole-number tax rates are kept; text such as 1.5 or an empty field
                        // stores 0.
                        if (int.TryParse(tokens[19], out tempInt))
                        {
                            row["tax_rate"] = tokens[19];
                        }
                        else
                        {
                            row["tax_rate"] = 0;
                        }
                        row["tax_rate_type"] = tokens[20];
                        row["additional_ratio"] = tokens[17];
                        row["additional_ratio_type"] = tokens[18];
                    }
                    else if (tokens[12] == "2")
                    {
                        row["CA_SOLUTION"] = tokens[21];
                    }
                }

                // Field 23 is stored as action_info for every line, whichever branch ran.
                row["action_info"] = tokens[23];
                row["Create_time"] = a_create_time;

                // Add holiday effect to payment date                
                if (DateTime.TryParseExact(row["payment_date"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var payment_date))
                {
                    // move payment_date past holidays

                    var backup_date=payment_date;
                    // The DataTable filter compares holiday_date with a #MM/dd/yyyy# date literal
                    // written in the invariant culture.
                    var holidayRows = (us_holiday.Select("holiday_date = #" + payment_date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#"));
                    int counter = 0;

                    // Steps forward one day at a time while the date is in the holiday table, so
                    // two holidays in a row move it by 2; weekends are stepped over only when
                    // listed there.
                    while (holidayRows.Length > 0)
                    {
                        payment_date = payment_date.AddDays(1);
                        holidayRows = us_holiday.Select("holiday_date = #" + payment_date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#");
                        counter = counter + 1;
                        if(counter > 50)
                        {
                            break;
                        }

                    }

                    // After more than 50 steps the search gives up and the original payment date
                    // is restored.
                    if(counter > 50)
                    {
                        payment_date = backup_date;
                    }


                    // Only dates that parsed as yyyyMMdd reach here; an unparsable payment_date
                    // keeps whatever the converter produced.
                    row["payment_date"] = payment_date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                }

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Returns prev_date, or the first later day that is neither Saturday nor Sunday nor found
        /// in us_holiday, matched as a yyyy-MM-dd string.
        /// </summary>
        private DateTime getNextUSWorkingDay(DateTime prev_date)
        {
            var next_working_day = prev_date;
            var searching = true;
            while(searching)
            {            
                if (next_working_day.DayOfWeek == DayOfWeek.Sunday || next_working_day.DayOfWeek == DayOfWeek.Saturday)
                {
                    next_working_day = next_working_day.AddDays(1);
                    continue;
                }

                var holidayRows = (us_holiday.Select("holiday_date = '" + next_working_day.ToString("yyyy-MM-dd") + "'"));
                if (holidayRows.Length > 0)
                {
                    next_working_day = next_working_day.AddDays(1);
                    continue;
                }

                searching = false;

            }

            return next_working_day;
        }

    }
}
