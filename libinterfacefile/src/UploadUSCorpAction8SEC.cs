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
            DataTable b = parseUSCorpAction(fileInfo.FullName,sysdate);
            int c = dbEngine.bulkCopyData(b, "ref_us_corp_action_labor");            
            return c;
        }

        public DataTable parseUSCorpAction(string fileName, DateTime a_create_time)
        {
            DataTable a_table = dbEngine.qeryDataTable("select * from ref_us_corp_action_labor where 1=0");
            using StreamReader reader = new StreamReader(fileName);
            DataTable us_holiday = dbEngine.qeryDataTable("select * from ref_holiday where Marketcode='US'");
            DataRow a_row = a_table.NewRow();
            string line;
            while ((line = reader.ReadLine()) != null && line.Length > 0)
            {
                a_row = a_table.NewRow();
                string[] tokens = line.Split('|');
                

                a_row["Seq"] = tokens[0];
                a_row["act_symbol"] = tokens[2];
                a_row["act_mkt_symbol"] = tokens[3];
                a_row["issue_name"] = (tokens[4]).Replace("<BR>", "\n");
                a_row["event_type"] = tokens[5];
                a_row["payment_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[7], "ddmmmyyyy");
                a_row["ex_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[6], "ddmmmyyyy");
                a_row["record_date"] = TransformUtil.convertAnyDateTimeFormat(tokens[8], "ddmmmyyyy");

                if (tokens[23] == "*CA Solution Available for Reorganization Offers*")
                {
                }
                else if (tokens[23] == "*CA Solution Available Until Expiration*")
                {
                    a_row["CA_SOLUTION"] = tokens[21];
                }
                else if (tokens[23] == "*CA Solution NOT Available*")
                {
                    a_row["CA_SOLUTION"] = "NOT Available";
                }
                else
                {
                    if (tokens[12] == "0")
                    {
                        a_row["CrossRefSymbol"] = tokens[13];
                        a_row["IssueNameFrom"] = (tokens[14]).Replace("<BR>", "\n");

                        a_row["CrossRefSymbol2"] = tokens[15];
                        a_row["IssueNameTo"] = (tokens[16]).Replace("<BR>", "\n");
                        int tempInt;
                        if (int.TryParse(tokens[19], out tempInt))
                        {
                            a_row["tax_rate"] = tokens[19];
                        }
                        else
                        {
                            a_row["tax_rate"] = 0;
                        }
                        a_row["tax_rate_type"] = tokens[20];
                        a_row["additional_ratio"] = tokens[17];
                        a_row["additional_ratio_type"] = tokens[18];
                    }
                    else if (tokens[12] == "2")
                    {
                        a_row["CA_SOLUTION"] = tokens[21];
                    }
                }

                a_row["action_info"] = tokens[23];
                a_row["Create_time"] = a_create_time;

                // Add holiday effect to payment date                
                if (DateTime.TryParseExact(a_row["payment_date"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var payment_date))
                {
                    // move payment_date past holidays

                    var backup_date=payment_date;
                    var r = (us_holiday.Select("holiday_date = #" + payment_date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#"));
                    int counter = 0;

                    while (r.Length > 0)
                    {
                        payment_date = payment_date.AddDays(1);
                        r = us_holiday.Select("holiday_date = #" + payment_date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#");
                        counter = counter + 1;
                        if(counter > 50)
                        {
                            break;
                        }

                    }

                    if(counter > 50)
                    {
                        payment_date = backup_date;
                    }


                    a_row["payment_date"] = payment_date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                }

                a_table.Rows.Add(a_row);
            }

            return a_table;
        }

        private DateTime getNextUSWorkingDay(DateTime prev_date)
        {
            var next_working_day = prev_date;
            var found = true;
            while(found)
            {            
                if (next_working_day.DayOfWeek == DayOfWeek.Sunday || next_working_day.DayOfWeek == DayOfWeek.Saturday)
                {
                    next_working_day = next_working_day.AddDays(1);
                    continue;
                }

                var r = (us_holiday.Select("holiday_date = '" + next_working_day.ToString("yyyy-MM-dd") + "'"));
                if (r.Length > 0)
                {
                    next_working_day = next_working_day.AddDays(1);
                    continue;
                }

                found = false;

            }

            return next_working_day;
        }

    }
}
