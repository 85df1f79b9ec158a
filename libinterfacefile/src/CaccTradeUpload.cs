/*
 * Import and export workers for account, trade and reference data. Every class here implements
 * IInterfaceFile; its constructor stores the file path, the system date and the parameter row, and
 * a single process() call does the whole job and returns an int. Import workers read a CSV, text
 * or Excel file into a DataTable through CSVUtil or ExcelUtil, then shape, type or stamp its
 * columns. They hand the table to bulkCopyData for the parameter row's upload_table_name. Export
 * workers run a fixed SELECT, write the result through CSVUtil with the row's separator and header
 * setting, and return the number of rows queried.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.info;
using lib.util;
using static lib.data.EnumFunctions;
using static lib.util.ConnectServer;
using System.Windows.Forms;
using System.Data.SqlTypes;

namespace lib.interfaceFile
{
    /// <summary>
    /// Loads an IPO master file by column position into a typed table and bulk copies it; the first
    /// eight fields of each line map in order to ipo_code through listing_date.
    /// </summary>
    public class UploadIpoMaster : IInterfaceFile
    {

        /// <summary>
        /// The path that process() reads; set once by the constructor.
        /// </summary>
        private string processFile;

        private ParameterRow importInfo;
        private DateTime l_date;

        public UploadIpoMaster(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        /// <summary>
        /// Resolved from the object repository when the instance is built, because field
        /// initializers run before the constructor body; process() sends the upload through this
        /// engine.
        /// </summary>
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        /// <summary>
        /// Reads the file untyped, then copies it cell by cell into a table whose price, lot size
        /// and dates are typed, so bulk copy receives values rather than text. Any cell that fails
        /// to parse throws and stops the method before process() reaches bulkCopyData, so no row of
        /// that file is sent. A line with fewer than eight columns also throws on its missing
        /// index.
        /// </summary>
        public DataTable processIpoMasterCsv(string fileName)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.setHeaderLine(importInfo.header_line);
            csv.import_file = fileName;
            DataTable l_csv = new DataTable();
            // Separator, quoting and header settings all come from the parameter row; how CSVUtil
            // applies them is its own concern.
            csv.importToTable(l_csv);

            DataTable dt = new DataTable();
            dt.Columns.Add("ipo_code");
            dt.Columns.Add("product_code");
            dt.Columns.Add("product_name");
            dt.Columns.Add("ccy");
            dt.Columns.Add("offer_price", typeof(decimal));
            dt.Columns.Add("lot_size", typeof(int));
            dt.Columns.Add("close_date", typeof(DateTime));
            dt.Columns.Add("listing_date", typeof(DateTime));
            foreach (DataRow l_row in l_csv.Rows)
            {
                // Blank cells become DBNull in every column, text included, so empty fields land
                // as NULL rather than as empty strings. Example:
                // IPO1,0001,Name,HKD,12.50,100,d1,d2 gives offer_price 12.50m and lot_size 100,
                // while a lot size written as 100.0 throws because int.Parse accepts no decimal
                // point.
                dt.Rows.Add(ToNullableStringObject(l_row[0]), ToNullableStringObject(l_row[1]), ToNullableStringObject(l_row[2]),
                    ToNullableStringObject(l_row[3]), ToNullableDecimalObject(l_row[4]), ToNullableIntObject(l_row[5]),
                    ToNullableDateTimeObject(l_row[6], "yyyyMMdd"), ToNullableDateTimeObject(l_row[7], "yyyyMMdd"));
            }
            return dt;
        }

        public int process()
        {
            // Returns whatever bulkCopyData reports for the table named in the parameter row.
            return dbEngine.bulkCopyData(processIpoMasterCsv(processFile), importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }

        /// <summary>
        /// Trims first; Convert.ToString gives an empty string for both DBNull and null, so either
        /// becomes DBNull. Non-blank text must match the format exactly under the invariant
        /// culture, e.g. yyyyMMdd needs all eight digits, or ParseExact throws FormatException.
        /// </summary>
        private object ToNullableDateTimeObject(object value, string format)
        {
            string l_text = Convert.ToString(value).Trim();
            return l_text.Length == 0 ? DBNull.Value : (object)DateTime.ParseExact(l_text, format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps the trimmed text, so leading and trailing spaces never reach the table.
        /// </summary>
        private object ToNullableStringObject(object value)
        {
            string l_text = Convert.ToString(value).Trim();
            return l_text.Length == 0 ? DBNull.Value : (object)l_text;
        }

        /// <summary>
        /// Parses under the invariant culture, so the decimal mark is a dot whatever the machine's
        /// regional settings are.
        /// </summary>
        private object ToNullableDecimalObject(object value)
        {
            string l_text = Convert.ToString(value).Trim();
            return l_text.Length == 0 ? DBNull.Value : (object)decimal.Parse(l_text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// int.Parse takes an optional sign and digits; 12.0 or 1,000 throw FormatException, and a
        /// value beyond Int32 throws OverflowException.
        /// </summary>
        private object ToNullableIntObject(object value)
        {
            string l_text = Convert.ToString(value).Trim();
            return l_text.Length == 0 ? DBNull.Value : (object)int.Parse(l_text, System.Globalization.CultureInfo.InvariantCulture);
        }
    }


    /// <summary>
    /// Trade upload worker with one parser per source layout; process() picks the parser by the
    /// parameter row's Name and bulk copies the table that parser returns.
    /// </summary>
    public class UploadCaccTrade : IInterfaceFile
    {

        private string processFile;

        private ParameterRow importInfo;
        private DateTime l_date;

        public UploadCaccTrade(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        /// <summary>
        /// Holds a file's raw lines so each trade line can find its allocation lines; fields come
        /// from a plain comma split with no quote handling.
        /// </summary>
        private class OmgeoTradeAlloc
        {
            public List<string> Records;

            public OmgeoTradeAlloc()
            {
                Records = new List<string>();
            }

            /// <summary>
            /// Splits the line again on every call; nothing is cached.
            /// </summary>
            public string[] GetRecord(int index)
            {
                return Records[index].Split(',');
            }

            /// <summary>
            /// Requiring the comma after the key matches a whole first and second field: searching
            /// A,R1 finds A,R1,ACC1,100 but not A,R10,ACC2,50. Each call scans every line, so the
            /// work grows with line count times trade count.
            /// </summary>
            public List<string[]> SearchRecords(string key)
            {
                return Records.FindAll(r => r.StartsWith(key + ",")).ConvertAll(r => r.Split(','));
            }
        }

        FileInfo _fileInfo;

        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        /// <summary>
        /// Builds one row per allocation line, copying the trade's fields beside the allocation's
        /// acct_no and qty; all columns are untyped strings. Example: T,R1,d1,d2,P1,B,9.5,USD,BK
        /// with A,R1,ACC1,100 and A,R1,ACC2,50 gives two rows for R1 with qty 100 and 50, both at
        /// price 9.5. A trade with no allocation lines yields no row, and allocation lines are
        /// found wherever they sit in the file.
        /// </summary>
        public DataTable processOmgeoTradeAlloc(string fileName)
        {
            // trade lines "T,trade_ref,trade_date,settle_date,product_code,buy_sell,price,ccy,broker_code",
            // each allocated by its lines "A,trade_ref,acct_no,qty"
            OmgeoTradeAlloc l_file = new OmgeoTradeAlloc();
            l_file.Records.AddRange(File.ReadAllLines(fileName));
            DataTable dt = new DataTable();
            foreach (string l_name in new[] { "trade_ref", "trade_date", "settle_date", "acct_no", "product_code", "buy_sell", "qty", "price", "ccy", "broker_code" })
            {
                dt.Columns.Add(l_name);
            }
            // Any line whose first field is not exactly T, A lines and blank lines included, is
            // skipped; a T line with fewer than nine fields throws IndexOutOfRangeException.
            for (int i = 0; i < l_file.Records.Count; i++)
            {
                string[] l_trade = l_file.GetRecord(i);
                if (l_trade[0] != "T")
                {
                    continue;
                }
                // A T line repeated with the same reference adds the same allocations a second
                // time.
                foreach (string[] l_alloc in l_file.SearchRecords("A," + l_trade[1]))
                {
                    dt.Rows.Add(l_trade[1], l_trade[2], l_trade[3], l_alloc[2], l_trade[4], l_trade[5], l_alloc[3], l_trade[6], l_trade[7], l_trade[8]);
                }
            }
            return dt;
        }

        /// <summary>
        /// Takes its column layout from the given parameter row's column_defination, so this
        /// table's shape is configured rather than fixed in code; the layout is set before the
        /// table is created from it.
        /// </summary>
        public DataTable processGartevoTrade(string fileName, ParameterRow a_importInfo)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(a_importInfo.column_seperator);
            csv.setStrText(a_importInfo.text_identifier);
            csv.setHeaderLine(a_importInfo.header_line);
            csv.import_file = fileName;
            csv.colDefinition = a_importInfo.column_defination;
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// Fixed layout: pipe-separated with a header line, in the column order below, whatever
        /// separator the parameter row names.
        /// </summary>
        public DataTable processBloombergTrades(string fileName)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator("|");
            csv.setHeaderLine("Y");
            csv.import_file = fileName;
            csv.colDefinition = "trade_ref,trade_date,settle_date,acct_no,product_code,buy_sell,qty,price,ccy,broker_code";
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// Same fields as the Bloomberg trades layout but tab-separated, with acct_no and qty right
        /// after trade_ref, so the two files cannot share one column definition.
        /// </summary>
        public DataTable processBloombergTradeAlloc(string fileName)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator("\t");
            csv.setHeaderLine("Y");
            csv.import_file = fileName;
            csv.colDefinition = "trade_ref,acct_no,qty,trade_date,settle_date,product_code,buy_sell,price,ccy,broker_code";
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }
        /// <summary>
        /// The table's columns follow whatever the first sheet holds rather than a fixed
        /// definition.
        /// </summary>
        public DataTable processBloombergTradeAllocExcel(string a_file_name)
        {
            // the sheet's first row names the columns
            DataTable dt = new DataTable();
            ExcelUtil.readFirstSheetExcelFile(ref dt, a_file_name, false);
            return dt;
        }
        /// <summary>
        /// Sets no separator or header, so CSVUtil's own defaults apply; trade_date is the first
        /// field in this layout.
        /// </summary>
        public DataTable processIASIA(string a_file_name)
        {
            CSVUtil csv = new CSVUtil();
            csv.import_file = a_file_name;
            csv.colDefinition = "trade_date,trade_ref,acct_no,product_code,buy_sell,qty,price,ccy,settle_date";
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }
        /// <summary>
        /// Header line expected; market is the fifth field in this layout, between settle_date and
        /// product_code.
        /// </summary>
        public DataTable processABC(string a_file_name)
        {
            CSVUtil csv = new CSVUtil();
            csv.setHeaderLine("Y");
            csv.import_file = a_file_name;
            csv.colDefinition = "acct_no,trade_ref,trade_date,settle_date,market,product_code,buy_sell,qty,price,ccy";
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// The file carries no trade date of its own, so the column is supplied here rather than
        /// from the file.
        /// </summary>
        public DataTable processDalvibexDailyTranCSV(string a_file_name)
        {
            CSVUtil csv = new CSVUtil();
            csv.setHeaderLine("Y");
            csv.import_file = a_file_name;
            csv.colDefinition = "trade_ref,acct_no,product_code,buy_sell,qty,price,ccy,settle_date";
            DataTable dt = csv.createColDefinationTable();
            // a daily file: its trades are of the run's date
            dt.Columns.Add("trade_date", typeof(DateTime)).DefaultValue = l_date;
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// Reads the file twice: File.ReadAllLines for the market on the first line, then CSVUtil
        /// for the trades. An empty file throws IndexOutOfRangeException at [0]. A first line of US
        /// picks the table that defaults ccy to USD; any other trimmed text, e.g. HK, becomes the
        /// market default with no ccy default.
        /// </summary>
        public DataTable processFounderTrades(string a_file_name)
        {
            // the first line is the market of the file's trades
            string l_market = File.ReadAllLines(a_file_name)[0].Trim();
            DataTable dt = l_market == "US" ? FounderImportUSTable() : FounderImportTable(l_market);
            CSVUtil csv = new CSVUtil();
            csv.setHeaderLine("1");
            csv.import_file = a_file_name;
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// Pipe-separated with a header line; here the market is a field of every line, first in
        /// FounderTrade's layout, rather than a first-line value.
        /// </summary>
        public DataTable processFounderTrades2(string a_file_name)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator("|");
            csv.setHeaderLine("Y");
            csv.import_file = a_file_name;
            DataTable dt = FounderTrade();
            csv.importToTable(dt);
            return dt;
        }
        /// <summary>
        /// Same fields and order as the Bloomberg trades layout without broker_code, with a header
        /// line expected.
        /// </summary>
        public DataTable processDranonoMMCsv(string a_file_name)
        {
            CSVUtil csv = new CSVUtil();
            csv.setHeaderLine("Y");
            csv.import_file = a_file_name;
            csv.colDefinition = "trade_ref,trade_date,settle_date,acct_no,product_code,buy_sell,qty,price,ccy";
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            return dt;
        }

        /// <summary>
        /// A Name matching no case leaves dt as an empty table with no columns, which is still
        /// passed to bulkCopyData. Every parser reads processFile, the path given at construction.
        /// </summary>
        public int process()
        {
            DataTable dt = new DataTable();
            switch (importInfo.Name)
            {
                case "OmgeoTradeAlloc": dt = processOmgeoTradeAlloc(processFile); break;
                case "GartevoTrade": dt = processGartevoTrade(processFile, importInfo); break;
                case "BloombergTrades": dt = processBloombergTrades(processFile); break;
                case "BloombergTradeAlloc": dt = processBloombergTradeAlloc(processFile); break;
                case "BloombergTradeAllocExcel": dt = processBloombergTradeAllocExcel(processFile); break;
                case "IASIA": dt = processIASIA(processFile); break;
                case "ABC": dt = processABC(processFile); break;
                case "DalvibexDailyTranCSV": dt = processDalvibexDailyTranCSV(processFile); break;
                case "FounderTrades": dt = processFounderTrades(processFile); break;
                case "FounderTrades2": dt = processFounderTrades2(processFile); break;
                case "DranonoMMCsv": dt = processDranonoMMCsv(processFile); break;
            }
            return dbEngine.bulkCopyData(dt, importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
        /// <summary>
        /// Untyped columns in file order with market first, for the pipe-separated Founder layout.
        /// </summary>
        public DataTable FounderTrade()
        {
            DataTable dt = new DataTable();
            foreach (string l_name in new[] { "market", "trade_ref", "trade_date", "settle_date", "acct_no", "product_code", "buy_sell", "qty", "price", "ccy" })
            {
                dt.Columns.Add(l_name);
            }
            return dt;
        }

        /// <summary>
        /// Nine untyped file fields, then market appended last with a DefaultValue, so rows that
        /// leave it unset take the market read from the file's first line.
        /// </summary>
        public DataTable FounderImportTable(string market)
        {
            DataTable dt = new DataTable();
            foreach (string l_name in new[] { "trade_ref", "trade_date", "settle_date", "acct_no", "product_code", "buy_sell", "qty", "price", "ccy" })
            {
                dt.Columns.Add(l_name);
            }
            dt.Columns.Add("market").DefaultValue = market;
            return dt;
        }
        /// <summary>
        /// US lines have no currency: their trades are in USD.
        /// </summary>
        public DataTable FounderImportUSTable()
        {
            // Built on the common layout, so market also defaults to US.
            DataTable dt = FounderImportTable("US");
            dt.Columns["ccy"].DefaultValue = "USD";
            return dt;
        }
        public DataTable FounderImportTable2()
        {
            return null;
        }
    }

    /// <summary>
    /// Uploads a custodian balance sheet with the run date stamped on every row.
    /// </summary>
    public class ExcelUploadCustodianAccBal : IInterfaceFile
    {
        private string processFile;

        private ParameterRow importInfo;
        private DateTime l_date;

        public ExcelUploadCustodianAccBal(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        FileInfo _fileInfo;
        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        /// <summary>
        /// The parameter named processFile hides the field of the same name; process() passes the
        /// field in.
        /// </summary>
        public DataTable processExcel(string processFile)
        {
            // the sheet's first row names the columns; the balances are of the run's date
            DataTable dt = new DataTable();
            ExcelUtil.readFirstSheetExcelFile(ref dt, processFile, false);
            // DefaultValue would only reach rows added later, so the rows already read are stamped
            // one by one in the loop below.
            dt.Columns.Add("bal_date", typeof(DateTime));
            foreach (DataRow l_row in dt.Rows)
            {
                l_row["bal_date"] = l_date;
            }
            return dt;
        }

        public int process()
        {
            // Uploads through ClientInfo.CurrentDBEngine rather than a repository-resolved engine
            // field like the classes above.
            return ClientInfo.CurrentDBEngine.bulkCopyData(processExcel(processFile), importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Exports the cash movements of the run date to a CSV file.
    /// </summary>
    public class ExportTransCaccCashCTP : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;        
        private DateTime l_date;

        public ExportTransCaccCashCTP(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            IDBEngine l_engine = ClientInfo.CurrentDBEngine;
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("move_date", l_date));
            // The run date goes in as the @move_date parameter, so only that date's moves are
            // written, ordered by ref_no; when none exist, an empty table goes to exportTable and
            // 0 is returned.
            DataTable dt = l_engine.qeryDataTable("SELECT move_date, ref_no, acct_no, ccy, dbcr, amount, status FROM cacc_cash_move WHERE move_date = @move_date ORDER BY ref_no", l_params);
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            // Counts the rows queried, not the lines written, so a header line is never included.
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Exports every product row, with no filter, ordered by product_code.
    /// </summary>
    public class CSVStockMasterExportSCN : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        public CSVStockMasterExportSCN(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT product_id, product_code, product_name, isin_code, product_group, ccy FROM product ORDER BY product_code");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Trade execution CSV worker for the fendaTra interface.
    /// </summary>
    public class CSVTradeExecution8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        public CSVTradeExecution8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            // Writes every row present in trade_execution at run time, sorted by transact_date
            // then product_code; no date filter is applied.
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT transact_date, transact_type, product_code, amount, gross_amt, net_amt, client_code, broker_code FROM trade_execution ORDER BY transact_date, product_code");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Trade upload with configured columns, each row stamped with the business date, a creation
    /// time and the user.
    /// </summary>
    public class CSVUploadCACCTrade : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
        FileInfo _fileInfo;
        
        DateTime bussDate;
        DateTime createTime;
        string createUser;
        /// <summary>
        /// createTime is taken once here, so every row of one upload shares the same timestamp; the
        /// user name is read from the engine environment at construction, not when process() runs.
        /// </summary>
        public CSVUploadCACCTrade(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
            bussDate = a_sysdate;
            createTime = DateTime.Now;
            createUser = ClientInfo.CurrentDBEngine.getEnv("LIB_user_name");
        }

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public DataTable processCSV(string processFile)
        {
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.setHeaderLine(importInfo.header_line);
            csv.import_file = processFile;
            csv.colDefinition = importInfo.column_defination;
            // The configured fields come first; the three audit columns are appended after import,
            // so nothing in the file fills them.
            DataTable dt = csv.createColDefinationTable();
            csv.importToTable(dt);
            dt.Columns.Add("buss_date", typeof(DateTime));
            dt.Columns.Add("create_time", typeof(DateTime));
            dt.Columns.Add("create_user");
            // Set row by row because these columns did not exist yet when the rows were imported.
            foreach (DataRow l_row in dt.Rows)
            {
                l_row["buss_date"] = bussDate;
                l_row["create_time"] = createTime;
                l_row["create_user"] = createUser;
            }
            return dt;
        }

        public int process()
        {
            return ClientInfo.CurrentDBEngine.bulkCopyData(processCSV(processFile), importInfo.upload_table_name);
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Runs the same position query as CSVStockBalanceExport8Sec, written with this interface's
    /// separator and header setting.
    /// </summary>
    public class CSVStockBalanceExportIXTENIA : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        public CSVStockBalanceExportIXTENIA(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT client_code, product_code, ccy, qty, market_value FROM client_product_position ORDER BY client_code, product_code");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }
    }

    /// <summary>
    /// Loads account authorisation lines by position, turning blanks into NULL and stamping the
    /// user and the load time.
    /// </summary>
    public class CSVUploadCaccAuth : IInterfaceFile
    {

        private string processFile;
        private ParameterRow importInfo;
        /// <summary>
        /// Read from the engine environment when the worker is built.
        /// </summary>
        private string currentLogonUser;

        public CSVUploadCaccAuth(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
            currentLogonUser = ClientInfo.CurrentDBEngine.getEnv("LIB_user_name");
        }
        

        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        /// <summary>
        /// Parses the file untyped, copies the first six fields of each line into a new table and
        /// bulk copies it; a date that fails to parse throws before bulkCopyData, so no row of the
        /// file is sent.
        /// </summary>
        public int process()
        {
            // lines: acct_no, auth_name, auth_id_no, auth_type, effective_date, expiry_date (yyyyMMdd)
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setStrText(importInfo.text_identifier);
            csv.setHeaderLine(importInfo.header_line);
            csv.import_file = processFile;
            DataTable l_csv = new DataTable();
            csv.importToTable(l_csv);

            DataTable dt = new DataTable();
            foreach (string l_name in new[] { "acct_no", "auth_name", "auth_id_no", "auth_type", "effective_date", "expiry_date", "create_by", "create_time" })
            {
                // Typed object so a cell can hold text, a DateTime or DBNull.
                dt.Columns.Add(l_name, typeof(object));
            }
            foreach (DataRow l_row in l_csv.Rows)
            {
                // A blank date becomes DateTime.MinValue, which prepareDateTime turns into DBNull;
                // a date given must be exactly eight yyyyMMdd digits. create_time is DateTime.Now
                // per line, so lines of one file can differ slightly.
                string l_from = Convert.ToString(l_row[4]).Trim(), l_to = Convert.ToString(l_row[5]).Trim();
                dt.Rows.Add(formatEmptyStringAsNullObject(Convert.ToString(l_row[0]).Trim()), formatEmptyStringAsNullObject(Convert.ToString(l_row[1]).Trim()),
                    formatEmptyStringAsNullObject(Convert.ToString(l_row[2]).Trim()), formatEmptyStringAsNullObject(Convert.ToString(l_row[3]).Trim()),
                    prepareDateTime(l_from.Length == 0 ? DateTime.MinValue : DateTime.ParseExact(l_from, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)),
                    prepareDateTime(l_to.Length == 0 ? DateTime.MinValue : DateTime.ParseExact(l_to, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture)),
                    currentLogonUser, DateTime.Now);
            }
            return ClientInfo.CurrentDBEngine.bulkCopyData(dt, importInfo.upload_table_name);
        }



        /// <summary>
        /// MinValue is the no-date marker: it maps to DBNull, and every other date is kept as is.
        /// </summary>
        private object prepareDateTime(System.DateTime inputDateTime)
        {
            return inputDateTime == DateTime.MinValue ? DBNull.Value : (object)inputDateTime;
        }

        /// <summary>
        /// Callers pass trimmed text, so whitespace-only cells also end up as DBNull.
        /// </summary>
        private object formatEmptyStringAsNullObject(System.String input)
        {
            return String.IsNullOrEmpty(input) ? DBNull.Value : (object)input;
        }
    }

    /// <summary>
    /// Exports only client accounts that have a sub-account number, ordered by client_code.
    /// </summary>
    public class NewBankSubAccClientExport : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        public NewBankSubAccClientExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT client_code, control_acct_no, sub_acct_no FROM Client_account WHERE sub_acct_no IS NOT NULL ORDER BY client_code");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// The fendaTra export classes below share one shape: a constructor taking the file, the system
    /// date and the parameter row, a fileInfo property, process() and getParamRow().
    /// </summary>
    public class CSVTradingCalExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
      
        public CSVTradingCalExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            // Writes every calendar date in ascending order.
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT date_of_day FROM ref_calendar ORDER BY date_of_day");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Exports the corporate action table ordered by ex_date, then act_symbol.
    /// </summary>
    public class CSVCorpActionExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        public CSVCorpActionExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }

        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            // Like the other exports, returns the number of rows queried.
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT act_symbol, issue_name, event_type, ex_date, record_date, payment_date FROM ref_us_corp_action_labor ORDER BY ex_date, act_symbol");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// One line per currency with its rate, ordered by ccy.
    /// </summary>
    public class CSVFxRateExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        public CSVFxRateExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
       
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT ccy, rate FROM fx_rate ORDER BY ccy");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Client positions ordered by client, then product; the same query as the IXTENIA export.
    /// </summary>
    public class CSVStockBalanceExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        public CSVStockBalanceExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
       
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT client_code, product_code, ccy, qty, market_value FROM client_product_position ORDER BY client_code, product_code");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }

    /// <summary>
    /// Cash balances per client and currency, ordered by both.
    /// </summary>
    public class CSVCashBalanceExport8Sec : IInterfaceFile
    {
        private string processFile;        
        private ParameterRow importInfo;

        public CSVCashBalanceExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFile = a_file;
            importInfo = a_importInfo;
        }
        
        FileInfo _fileInfo;

        public System.IO.FileInfo fileInfo
        {
            get
            {
                return _fileInfo;
            }
            set
            {
                _fileInfo = value;
            }
        }

        public int process()
        {
            DataTable dt = ClientInfo.CurrentDBEngine.qeryDataTable("SELECT client_code, ccy, balance FROM client_cash_balance ORDER BY client_code, ccy");
            CSVUtil csv = new CSVUtil();
            csv.setColumnSeperator(importInfo.column_seperator);
            csv.setHeaderLine(importInfo.header_line);
            csv.export_file = processFile;
            csv.export_table = dt;
            csv.exportTable();
            return dt.Rows.Count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }
    }
}
