/*
 * Loads one delimited import file into the upload table named by the import parameters, adding the
 * business date and the logged-on user to every row before a bulk copy. The constructor fixes the
 * file, the parameter row, the user and the dates once; process reads, stamps and copies in one
 * pass and returns the count from bulkCopyData.
 */
using System;
using System.Data;
using System.IO;
using lib.service;
using lib.data;
using lib.util;
using lib.info;
using System.Windows.Forms;
using lib.common;
using System.Security.Policy;

namespace lib.interfaceFile
{
    public class CSVUploadCaccTranBal : IInterfaceFile
    {
        //Add interface dependent properties here
        string processFile;
        ParameterRow importInfo;
        string currentLogonUser;
        DateTime sysdate;
        DateTime bussDate;

        public FileInfo fileInfo { get; set; }

        public CSVUploadCaccTranBal(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
            currentLogonUser = ((IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE)).getEnv("LIB_user_name");
            sysdate = a_sysdate;
            // The business date drops the time of day from sysdate, so every row of one run
            // carries the same midnight value; a run at 14:35 stamps 00:00 of that day.
            bussDate = a_sysdate.Date;
        }

        public int process()
        {
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(importInfo.column_seperator);
            l_csv.setStrText(importInfo.text_identifier);
            l_csv.setHeaderLine(importInfo.header_line);
            l_csv.colDefinition = importInfo.column_defination;
            l_csv.import_file = processFile;
            l_csv.import_table = importInfo.upload_table_name;
            DataTable l_table = l_csv.createColDefinationTable();
            l_csv.importToTable(l_table);
            // Both columns are added only after importToTable, so the column definition from the
            // parameters does not list them; they must exist before the loop below writes them.
            l_table.Columns.Add("buss_date", typeof(DateTime));
            l_table.Columns.Add("create_by");
            foreach (DataRow l_row in l_table.Rows)
            {
                l_row["buss_date"] = bussDate;
                l_row["create_by"] = currentLogonUser;
            }
            return ((IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE)).bulkCopyData(l_table, importInfo.upload_table_name);
        }
    }
}
