/*
 * Refreshes Export_ClientCashPosition for the day before the run date from a stored command,
 * keeping a dated file for error text; getStream does all the work and returns null.
 */
using System;
using System.Data;
using System.IO;
using System.Net.Mail;
using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;
namespace lib.interfaceFile
{
    public class ExportClientCashPositionCyvilor : InterfaceWorkerBase
    {
        //Add interface dependent properties here


        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            exportClientCashPositionCyvilor(a_file, a_sysdate, a_exportInfo);
            return null;
        }

        private void exportClientCashPositionCyvilor(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            DateTime sysdate = a_sysdate.Date;
            var filePath = a_exportInfo.from_path + a_file;
            // The path is from_path + a_file with <DATE> as the run date in yyyyMMdd; the file is
            // created empty if missing and only ever receives error messages.
            filePath = filePath.Replace("<DATE>", sysdate.ToString("yyyyMMdd"));

            Directory.CreateDirectory(@Path.GetDirectoryName(filePath));
            var email_file_name = filePath;
            if (!File.Exists(email_file_name))
            {
                FileStream DefaultFile = File.Create(email_file_name);
                DefaultFile.Close();
            }
            try
            {
                var tablInsert = new DataTable();
                // The query text is read from the command definition
                // Client_ProductPosition_by_Currency, so the rows' columns come from that command
                // and must include buss_Date for the loop below.
                tablInsert = dbEngine.qeryDataTable(dbEngine.getCommandInformation("Client_ProductPosition_by_Currency")["command"].ToString());

                // buss_date is the day before a_sysdate; deleting that day first makes a re-run
                // replace the rows rather than add a second set.
                var l_buss_date = a_sysdate.AddDays(-1).ToString("yyyyMMdd");
                dbEngine.executeNonQueryStatement("delete from Export_ClientCashPosition where buss_date = '" + l_buss_date + "'");

                int i;
                for (i = 0; i < tablInsert.Rows.Count; i++)
                {
                    tablInsert.Rows[i]["buss_Date"] = l_buss_date;
                }

                dbEngine.bulkCopyData(tablInsert, "Export_ClientCashPosition");
            }
            catch (Exception e)
            {
                // A failure in the query, delete or copy only appends the exception message to the
                // error file and the method returns normally; a failure after the delete leaves
                // that day's rows removed.
                var l_error = e.Message;
                using (StreamWriter writer = new StreamWriter(email_file_name, true))
                {
                    writer.WriteLine(l_error);
                    writer.Close();
                }
            }
        }
    }
}
