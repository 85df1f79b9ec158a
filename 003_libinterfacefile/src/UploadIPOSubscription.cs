using lib.service;
using lib.util;
using System;
using System.Collections.Generic;
using System.Data;
using lib.data;
using lib.bo;
using lib.info;
using lib.common;
using lib.Helper;

namespace lib.interfacefile
{
    /// <summary>
    /// Import worker for IPO subscription entries; records are handled by their state: pending,
    /// authorised or invalidated.
    /// </summary>
    public class UploadIPOSubscription : InterfaceWorkerBase
    {
        /// <summary>
        /// Maps subscription flow status values from the API to local values, as used by
        /// GetSubFlowStatus.
        /// </summary>
        Dictionary<string, string> _dicSubFlowStatus;
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            
        }

        /// <summary>
        /// Turns the e-IPO subscription enquiry response for one IPO id into a product IPO
        /// application table.
        /// </summary>
        public DataTable processEntities(string ipoId, EnquireEIPOSubscriptionEntriesResp eipoSubscrResp)
        {
            return null;
        }


        private string GetSubFlowStatus(string apiSubFlowStatus)
        {
            return null;
        }

        private DataTable CreateProductIpoAppDataTable(string tableName)
        {
           
            return null;
        }

        /// <summary>
        /// Handles subscription records in the pending state.
        /// </summary>
        public void processPendingRecord(
            DataTable l_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {

        } // end of processPendingRecord

        /// <summary>
        /// Handles subscription records in the authorised state.
        /// </summary>
        public void processAuthorisedRecord(
            DataTable l_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {

        } // end of processAuthorisedRecord

        /// <summary>
        /// Handles subscription records in the invalidated state.
        /// </summary>
        public void processInvalidatedRecord(
            DataTable l_product_app,
            DataTable a_csv_data,
            DataTable a_ipo_info,
            ParameterRow a_importInfo)
        {

        } // end of processInvalidatedRecord
    } // end of class UploadIPOSubscription
}
