using System;
using System.Data;
using System.Text;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;
using lib.data;
using lib.service;
using lib.info;
using lib.util;
using static lib.data.EnumFunctions;
using static lib.util.ConnectServer;
using System.Windows.Forms;


namespace lib.interfaceFile
{
    /// <summary>
    /// Base for import profiles that load a file into a destination table according to settings
    /// read from a parameter row.
    /// </summary>
    public class UploadInterface : InterfaceWorkerBase
    {

        /// <summary>
        /// Shared formula calculator available to this upload worker and its subclasses.
        /// </summary>
        FormulaCalcCommon calc;

        // import settings, initialized in initSetting()
        int l_excel_header_row; // the row at which the column names reside.
        int l_remove_row; // how many lines to remove after the header row
        int l_start_row; // the first row upload should start.
        bool l_remove_first_row; // remove the first row of the file
        /// <summary>
        /// File type chosen from the import settings; processTxt and processExcel are the text and
        /// spreadsheet entry points.
        /// </summary>
        string l_file_type;
        /// <summary>
        /// Kept as an int rather than a char; get_csv_delimiter turns the configured delimiter text
        /// into this value.
        /// </summary>
        int l_csv_delimiter;
        Encoding l_encoding;
        /// <summary>
        /// When true, a delimited file is read by a plain CSV parse instead of being loaded through
        /// GemBox.
        /// </summary>
        bool l_parse_csv_instead_of_gembox;
        /// <summary>
        /// One import can target several tables, so the destination names are held as an array.
        /// </summary>
        string[] l_upload_tables;
        /// <summary>
        /// User, sequence and time are captured once per import so that every row written in the
        /// same run carries the same values.
        /// </summary>
        string l_user;
        string l_seq;
        DateTime l_time;
        /// <summary>
        /// Destination table and the dataset it belongs to, filled during the import before it is
        /// written to the database.
        /// </summary>
        DataTable l_dest_table;
        DataSet l_dest_dataset;

        /// <summary>
        /// NoInlining keeps each of these methods as a separate frame in stack traces and profiles
        /// instead of being merged into its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void initSetting(ParameterRow a_importInfo)
        {
        }


        /// <summary>
        /// Entry point from the base worker, taking the file path, the system date and the import
        /// parameter row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void processFile(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void processTxt(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void processExcel(String a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int get_csv_delimiter(String csv_delimiter)
        {
            return default(int);
        }

        /// <summary>
        /// Builds a JSON fragment from one column name and its value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        String toJson(String column_name, String value)
        {
            return default(String);
        }

        /* update self defined value 
           parameter(a_value_type) :
           user:       current user
           seq:        import Sequence No
           filename:   import filename
           datetime:   import datetime
           A1C1:       column A1 of import excel
           
           */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void updateSelfDefinedValue(DataRow a_dest_row, String a_col_name, String a_value_type, ParameterRow a_import_info, String a_format = "")
        {
        }
    } // end of UploadInterface
}
