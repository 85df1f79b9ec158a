/*
 * Loads a client account file whose first data row holds the real column names, joined by ';',
 * into csv_upload_clientacc. process imports every column as text, builds foxproColumnIdxTable
 * (name to position) from that row and its reverse foxproColumnKeyTable, drops the row, fills
 * position gaps with placeholder columns, trims dc_flag, saves an .xls copy under the backup path,
 * recodes DEMAPP and renames the letter-named columns to the header names. Before the bulk copy it
 * logs a repeat upload found by file checksum, stamps time, user and checksum on every row, and
 * reports clients and accounts missing from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using lib.common;
using lib.data;
using lib.info;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class CSVUploadClientAccALBEVIO : IInterfaceFile
    {
        //Add interface dependent properties here
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        ParameterRow importInfo;

        //Define your functions and procedures here

        string currentLogonUser;
        DateTime sysdate;
        /// <summary>
        /// The two maps are kept inverse of each other: reverseDictionary builds the key table from
        /// the index table, and expandDatatable adds each placeholder to both, so lookups by name
        /// and by position agree.
        /// </summary>
        Dictionary<int, string> foxproColumnKeyTable;
        Dictionary<string, int> foxproColumnIdxTable;

        public FileInfo fileInfo { get; set; }

        public CSVUploadClientAccALBEVIO(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            this.processFile = a_file;
            this.sysdate = a_sysdate;
            this.importInfo = a_importInfo;
            this.currentLogonUser = dbEngine.getEnv("LIB_user_name");
        }

        /// <summary>
        /// Strips spaces from dc_flag in place; the cast needs the value to be a string, so a
        /// DBNull there throws InvalidCastException.
        /// </summary>
        void trim(DataRow _inRow)
        {
            _inRow["dc_flag"] = ((string) _inRow["dc_flag"]).Trim();
        }

        /// <summary>
        /// Rebuilds foxproColumnKeyTable from scratch as position to name, so it must run after the
        /// index table is filled from the header row and before expandDatatable reads it.
        /// </summary>
        void reverseDictionary()
        {
            foxproColumnKeyTable = new Dictionary<int, string>();

            foreach (var key in foxproColumnIdxTable.Keys)
            {
                var value = foxproColumnIdxTable[key];

                try
                {
                    // An Add that throws here is swallowed, which leaves that position out of the
                    // key table; expandDatatable then treats it as a gap and gives it a
                    // placeholder column.
                    foxproColumnKeyTable.Add(value, key);
                }
                catch (Exception)
                {
                    // somehow not adding the key because of seems to be unknown problem
                    // so let's not degrade performance by spitting out a ton of error messages
                }
            }

        }

        /// <summary>
        /// Finds the highest known position and, walking down from it to 0, gives every position
        /// missing from the key table a new string column, so renameColumn later has a name for
        /// each position up to the highest.
        /// </summary>
        void expandDatatable(DataTable _inTable)
        {
            var maxIdx = -1;

            foreach (var key in foxproColumnKeyTable.Keys)
            {
                if(key > maxIdx)
                    maxIdx = key;
            }
            
            for(int index=maxIdx ; index>=0 ; index--)
            {
                if(!foxproColumnKeyTable.ContainsKey(index))
                {
                    // The placeholder name uses the current column count, which grows with each
                    // Add, so two gaps never share a name: with 5 columns the first gap becomes
                    // UNKNOWN_TEMP_5 and the next UNKNOWN_TEMP_6.
                    var tmp_name = "UNKNOWN_TEMP_" + _inTable.Columns.Count.ToString();
                    
                    _inTable.Columns.Add(tmp_name, typeof(string));

                    foxproColumnKeyTable.Add(index, tmp_name);
                    foxproColumnIdxTable.Add(tmp_name, index);
                }
            }
        }

        public int process()
        {
            // prepare csv utility
            var csv = new CSVUtil();
            {
                csv.setColumnSeperator(importInfo.column_seperator);
                csv.setStrText(importInfo.text_identifier);
                csv.import_file = processFile;
                csv.import_table = "Temp1";
                csv.setHeaderLine(importInfo.header_line);
            }

            // upload to csv + change all column definition to string
            var tableImport = csv.createColDefinationTable();

            csv.importToTable(tableImport);

            // break down the header
            var headerDefinitionParams = StringUtils.split(tableImport.Rows[0][0].ToString(), ";");
            {
                // Position i is the zero-based place of the name in the header row; a name that
                // appears twice makes Add throw ArgumentException and stops the whole upload.
                foxproColumnIdxTable = new Dictionary<string, int>();
                
                for(int i = 0 ; i < headerDefinitionParams.Length ; i++)
                    foxproColumnIdxTable.Add(headerDefinitionParams[i], i);
            }

            // reverse dictionary
            reverseDictionary();

            // and chop the first row
            tableImport.Rows.RemoveAt(0);

            // rename all blank column name with UNKNOWN_COL
            DataTableUtils.renameColumnIfEmpty(tableImport, "UNKNOWN_COL");

            // expand table from 0 to last column
            expandDatatable(tableImport);

            // trim everything so that it won't kill table insert in Edit mode
            var dcflag2excelstyle = StringUtils.numberToColumnString(foxproColumnIdxTable["dc_flag"]);
            // Columns are still named in Excel letter style at this point, so dc_flag is reached
            // through the letter that numberToColumnString gives for its header position; the
            // column is set to string before the SQL-style trim is applied.
            tableImport.Columns[dcflag2excelstyle].DataType = typeof(string);
            tableImport.applySQLComparisonforColumn("ltrim(rtrim(%s))", dcflag2excelstyle);
            
            // save it as excel
            var nowDateComponents = sysdate;
            var nowTimeComponents = sysdate;

            // The backup name is the source name without extension plus the run date and time from
            // sysdate, not the clock; clients.csv run at 09:05:07 gives "clients <yyyyMMdd>
            // 090507.xls".
            var dateFileName = Path.GetFileNameWithoutExtension(processFile) + " " + nowDateComponents.ToString("yyyyMMdd") + " " + nowTimeComponents.ToString("HHmmss") + ".xls";
            var dateFilePath = importInfo.backup_path + "\\" + dateFileName;
            var dateFilePathNoExtension = Path.GetFileNameWithoutExtension(processFile) + " " + nowDateComponents.ToString("yyyyMMdd") + " " + nowTimeComponents.ToString("HHmmss");

            // CreateDirectory leaves an existing folder as it is and creates a missing one, so the
            // export below has a folder to write into.
            Directory.CreateDirectory(importInfo.backup_path);

            // The backup is written after the dc_flag trim but before DEMAPP is recoded and the
            // columns renamed, so it keeps the letter column names and the original DEMAPP values.
            ExcelExportUtil.exportExcelFile(tableImport, dateFilePath, dateFilePathNoExtension);

            // DEMAPP becomes '3' when it is 'T' and '2' for anything else, blanks included; the
            // column is found by its letter name, so this must run before renameColumn.
            var column2excelstyle = StringUtils.numberToColumnString(foxproColumnIdxTable["DEMAPP"]);
            // calculation
            tableImport.applySQLComparisonforColumn("(case when %s = 'T' then '3' else '2' end)", column2excelstyle);

            // rename all column to who we need
            DataTableUtils.renameColumn(tableImport, foxproColumnKeyTable);

            // check checksum
            checkCSVUploadClientAccCheckDuplicate(dbEngine);

            // the job's own columns, added with their values so that every row read takes them
            tableImport.Columns.Add(new DataColumn("create_time", typeof(DateTime)) { DefaultValue = sysdate });
            tableImport.Columns.Add(new DataColumn("create_by", typeof(string)) { DefaultValue = currentLogonUser });
            // The checksum default is computed once, reading and hashing the whole file, and the
            // same string goes on every row; checkCSVUploadClientAccCheckDuplicate searches for
            // exactly this string.
            tableImport.Columns.Add(new DataColumn("checksum", typeof(string)) { DefaultValue = formChecksumString("csv_upload_clientacc", "client_control_acct") });

            // check clients all exist
            foreach(DataRow row in tableImport.Rows)
            {
                // A missing client only adds error 0168 for that row; the loop goes on and the row
                // is still bulk-copied.
                if (!checkClient(dbEngine, row["client_id"].ToString()))
                {
                    NotificationUtil.addErrorParams("0168", new string[] { importInfo.import_table_name, row["client_control_acct"].ToString(), row["client_id"].ToString(), "" }, "");

                }

                // Account existence is only logged, as text ending in "exist == True" or "exist ==
                // False", once per row.
                bool clientAccExists = checkClientAcc(dbEngine, row["client_control_acct"].ToString());
                NotificationUtil.addLogParams("0168", new string[] { importInfo.import_table_name, "" }, "" + row["client_control_acct"].ToString() + " exist == " + clientAccExists, currentLogonUser, processFile);
            }

            return dbEngine.bulkCopyData(tableImport, "csv_upload_clientacc");
        }

        /// <summary>The checksum stamped on this upload's rows of a_table: the MD5 of the file, under the table and key column.</summary>
        string formChecksumString(string a_table, string a_keyColumn)
        {
            // Gives a_table + "." + a_keyColumn + ":" + 32 upper-case hex digits: BitConverter
            // writes the 16 MD5 bytes as pairs joined by '-', which Replace removes. The hash
            // depends only on the file contents, so a renamed copy of a loaded file yields the
            // same checksum.
            using (var l_md5 = System.Security.Cryptography.MD5.Create())
                return a_table + "." + a_keyColumn + ":" + BitConverter.ToString(l_md5.ComputeHash(File.ReadAllBytes(processFile))).Replace("-", "");
        }

        bool checkClient(IDBEngine _dbEngine, string _client_id)
        {
            var parameters = _dbEngine.createParameterList();
            parameters.Add(_dbEngine.createParameter("client_id", _client_id));
            // True when at least one client row has this client_code; the id is passed as a query
            // parameter.
            return _dbEngine.qeryDataTable("SELECT client_code FROM client WHERE client_code = @client_id", parameters).Rows.Count > 0;
        }

        bool checkClientAcc(IDBEngine _dbEngine, string _client_acc_id)
        {
            var parameters = _dbEngine.createParameterList();
            parameters.Add(_dbEngine.createParameter("client_acc_id", _client_acc_id));
            // The same existence test against Client_account.control_acct_no.
            return _dbEngine.qeryDataTable("SELECT control_acct_no FROM Client_account WHERE control_acct_no = @client_acc_id", parameters).Rows.Count > 0;
        }

        /// <summary>True, and logged, when this file (its checksum) was uploaded before.</summary>
        bool checkCSVUploadClientAccCheckDuplicate(IDBEngine _dbEngine)
        {
            var parameters = _dbEngine.createParameterList();
            parameters.Add(_dbEngine.createParameter("checksum", formChecksumString("csv_upload_clientacc", "client_control_acct")));
            // With no earlier row carrying this checksum it returns false without logging;
            // otherwise message 0166 is logged and it returns true.
            if (_dbEngine.qeryDataTable("SELECT checksum FROM csv_upload_clientacc WHERE checksum = @checksum", parameters).Rows.Count == 0)
                return false;

            NotificationUtil.addLogKey("0166", new string[] { importInfo.import_table_name, "" }, "", currentLogonUser, processFile);

            return true;
        }
    }
}
