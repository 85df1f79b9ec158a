using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
    /// Loads IPO master data from a CSV file into a DataTable for the IPO tables.
    /// </summary>
    public class UploadIpoMaster : IInterfaceFile
    {

        /// <summary>
        /// Path of the file handed to the constructor, kept for process() to read.
        /// </summary>
        private string processFile;

        private ParameterRow importInfo;
        /// <summary>
        /// System date passed in at construction; it serves as the business date for this run.
        /// </summary>
        private DateTime l_date;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UploadIpoMaster(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        /// <summary>
        /// Backing field for the fileInfo property.
        /// </summary>
        FileInfo dd;

        /// <summary>
        /// Database engine this upload uses for its writes.
        /// </summary>
        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Parses the named CSV file into a DataTable; process() drives the load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processIpoMasterCsv(string fileName)
        {
            return default(DataTable);
        }

        /// <summary>
        /// Runs the upload and returns an int result to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        /// <summary>
        /// Returns the import parameter row this instance was created with.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }

        /// <summary>
        /// The ToNullable helpers return an object rather than a typed value so that a blank cell
        /// can be stored as a database null instead of a default such as zero or an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ToNullableDateTimeObject(object value, string format)
        {
            return default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ToNullableStringObject(object value)
        {
            return default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ToNullableDecimalObject(object value)
        {
            return default(object);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object ToNullableIntObject(object value)
        {
            return default(object);
        }
    }


    /// <summary>
    /// Loads CACC trades from several source layouts; each processXxx method reads one layout into
    /// a DataTable.
    /// </summary>
    public class UploadCaccTrade : IInterfaceFile
    {

        private string processFile;

        private ParameterRow importInfo;
        private DateTime l_date;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UploadCaccTrade(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// Holds the raw lines of a trade allocation file so that records can be fetched by
        /// position or by key.
        /// </summary>
        private class OmgeoTradeAlloc
        {
            /// <summary>
            /// Lines are kept as the raw text of each record, one string per line.
            /// </summary>
            public List<string> Records;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public OmgeoTradeAlloc()
            {
            }

            /// <summary>
            /// Returns the record at the given position, split into its fields.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string[] GetRecord(int index)
            {
                return default(string[]);
            }

            /// <summary>
            /// Returns every record that matches the key, so one trade can produce several
            /// allocation rows. An empty list can come back when nothing matches.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public List<string[]> SearchRecords(string key)
            {
                return default(List<string[]>);
            }
        }

        /// <summary>
        /// Backing field for the fileInfo property.
        /// </summary>
        FileInfo de;

        private IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processOmgeoTradeAlloc(string fileName)
        {
            return default(DataTable);
        }

        /// <summary>
        /// Also takes the import parameter row, so how this layout is read can depend on the import
        /// settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processGartevoTrade(string fileName, ParameterRow a_importInfo)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processBloombergTrades(string fileName)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processBloombergTradeAlloc(string fileName)
        {
            return default(DataTable);
        }
        /// <summary>
        /// Excel form of the Bloomberg trade allocation import, as opposed to the text form above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processBloombergTradeAllocExcel(string a_file_name)
        {
            return default(DataTable);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processIASIA(string a_file_name)
        {
            return default(DataTable);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processABC(string a_file_name)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processDalvibexDailyTranCSV(string a_file_name)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processFounderTrades(string a_file_name)
        {
            return default(DataTable);
        }

        /// <summary>
        /// Second Founder trade layout, which is handled apart from processFounderTrades.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processFounderTrades2(string a_file_name)
        {
            return default(DataTable);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processDranonoMMCsv(string a_file_name)
        {
            return default(DataTable);
        }

        /// <summary>
        /// Picks the matching layout reader and loads its rows. The int result is returned to the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
        /// <summary>
        /// Founder helpers: each builds a DataTable for one target, FounderImportTable for a given
        /// market and FounderImportUSTable for the US.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable FounderTrade()
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable FounderImportTable(string market)
        {
            return default(DataTable);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable FounderImportUSTable()
        {
            return default(DataTable);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable FounderImportTable2()
        {
            return default(DataTable);
        }
    }

    /// <summary>
    /// Loads custodian account balances from an Excel file.
    /// </summary>
    public class ExcelUploadCustodianAccBal : IInterfaceFile
    {
        private string processFile;

        private ParameterRow importInfo;
        private DateTime l_date;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExcelUploadCustodianAccBal(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        FileInfo df;
        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The parameter hides the processFile field of the same name, so inside this method the
        /// argument is the file that gets read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processExcel(string processFile)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Interface worker for CACC cash transactions. Only process() and getParamRow() are exposed.
    /// </summary>
    public class ExportTransCaccCashCTP : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;        
        private DateTime l_date;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExportTransCaccCashCTP(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo dg;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Writes the stock master to CSV. It keeps no business date field, unlike the upload classes.
    /// </summary>
    public class CSVStockMasterExportSCN : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVStockMasterExportSCN(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo dh;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Trade execution CSV worker for the fendaTra interface.
    /// </summary>
    public class CSVTradeExecution8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVTradeExecution8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo di;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Loads CACC trades from a CSV file and stamps each row with the business date, creation time
    /// and creating user held below.
    /// </summary>
    public class CSVUploadCACCTrade : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
        FileInfo dj;
        
        /// <summary>
        /// These are set once per instance, so all rows from one file share the same audit values.
        /// </summary>
        DateTime bussDate;
        DateTime createTime;
        string createUser;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVUploadCACCTrade(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The parameter hides the processFile field of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processCSV(string processFile)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Writes stock balances to CSV. This class exposes no getParamRow.
    /// </summary>
    public class CSVStockBalanceExportIXTENIA : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVStockBalanceExportIXTENIA(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo dk;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }
    }

    /// <summary>
    /// Loads client authorisations for CACC accounts from CSV.
    /// </summary>
    public class CSVUploadCaccAuth : IInterfaceFile
    {

        private string processFile;
        private ParameterRow importInfo;
        /// <summary>
        /// Logon user recorded against the authorisation rows that get written.
        /// </summary>
        private string currentLogonUser;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVUploadCaccAuth(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        

        FileInfo dl;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }



        /// <summary>
        /// Returns an object so that a date can be passed to the database either as a value or as a
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object prepareDateTime(System.DateTime inputDateTime)
        {
            return default(object);
        }

        /// <summary>
        /// Turns an empty string into a null object so the column is stored as a database null
        /// rather than as an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object formatEmptyStringAsNullObject(System.String input)
        {
            return default(object);
        }
    }

    /// <summary>
    /// Writes sub-account client data for the bank to CSV.
    /// </summary>
    public class NewBankSubAccClientExport : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NewBankSubAccClientExport(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo dm;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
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
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVTradingCalExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        FileInfo dn;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Corporate action export.
    /// </summary>
    public class CSVCorpActionExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVCorpActionExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        FileInfo dp;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// FX rate export.
    /// </summary>
    public class CSVFxRateExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVFxRateExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
       
        FileInfo dq;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Stock balance export.
    /// </summary>
    public class CSVStockBalanceExport8Sec : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVStockBalanceExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
       
        FileInfo dr;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }

    /// <summary>
    /// Cash balance export.
    /// </summary>
    public class CSVCashBalanceExport8Sec : IInterfaceFile
    {
        private string processFile;        
        private ParameterRow importInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVCashBalanceExport8Sec(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }
        
        FileInfo ds;

        public System.IO.FileInfo fileInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(System.IO.FileInfo);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }
}
