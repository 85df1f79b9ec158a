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
            
        }

        private DataTable dtcreate(string ls_tablename)
        {
            return null;
        }

        private DataTable exdatatable(string ls_tablename)
        {
            return null;
        }
    }
}
