using lib.business;
using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;

namespace lib.interfacefile
{
    /// <summary>
    /// Import worker for SP market trade files.
    /// </summary>
    public class UploadSpMarketTrade : InterfaceWorkerBase
    {
        int l_start_row = 0;
        string l_user;
        string l_upload_type;
        /// <summary>
        /// The two tables this upload writes to, in this order: DRANONO_SP_MARKET_TRADE, then
        /// SP_MARKET_TRADE.
        /// </summary>
        string[] l_upload_tables = { "DRANONO_SP_MARKET_TRADE", "SP_MARKET_TRADE" };
        DateTime l_time;
        DataTable l_excel;

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // All the work is done in processHTAISPMarketTrade, so processFile keeps the same
            // signature as every other worker.
            processHTAISPMarketTrade(a_file, a_sysdate, a_importInfo);
        }

        private void processHTAISPMarketTrade(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            ExcelUtil.readFirstSheetExcelFile(ref l_excel, a_file, false);
            foreach (string ls_tablename in l_upload_tables)
            {
                dbEngine.bulkCopyData(exdatatable(ls_tablename), ls_tablename);
            }
        }

        /// <summary>An empty table of the columns of the database table ls_tablename.</summary>
        private DataTable dtcreate(string ls_tablename)
        {
            return dbEngine.qeryDataTable("SELECT * FROM " + ls_tablename + " WHERE 1 = 0");
        }

        /// <summary>The sheet's rows from l_start_row, in the columns of ls_tablename that the sheet names.</summary>
        private DataTable exdatatable(string ls_tablename)
        {
            DataTable l_table = dtcreate(ls_tablename);
            for (int i = l_start_row; i < l_excel.Rows.Count; i++)
            {
                DataRow l_row = l_table.NewRow();
                TransUtil.fromDataRowToDataRow(l_excel.Rows[i], l_row);
                l_table.Rows.Add(l_row);
            }
            return l_table;
        }
    }
}
