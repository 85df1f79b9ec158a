using System.Runtime.ConstrainedExecution;
using System.Data;
using System.Collections;
using lib.data;
using System.Collections.Generic;
using lib.util;
using lib.service;
using lib.info;
using lib.bo;
using lib.common;
using System;

namespace lib.interfacefile
{
    /// <summary>
    /// Import worker for IPO reference data; fills product, IPO master, quantity, fee and adviser
    /// data.
    /// </summary>
    public class UploadReferenceData : InterfaceWorkerBase
    {
        /// <summary>
        /// Maps nominal currency values from the API to local values, as used by GetNomCur.
        /// </summary>
        Dictionary<string, string> _dicNomCur;

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            
        } // end of processFIle

        /// <summary>
        /// Turns an IPO reference data enquiry response into a DataSet of entity tables.
        /// </summary>
        public DataSet processEntities(EnquireIPOReferenceDataResp referenceDataResp){
            return null;
        }

        /// <summary>
        /// The stock master step hands back the CSV data through a_csv_data, and processIPOMaster
        /// and processIPOFee take it as input, so it has to run first.
        /// </summary>
        public void processStockMaster(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            out DataTable a_csv_data)
        {
            a_csv_data = null;
        }

        /// <summary>
        /// The IPO master step hands back a_ipoId, which processProductQty, processIPOFee and
        /// processAdviser take as input, so those steps must come after it.
        /// </summary>
        public void processIPOMaster(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            DataTable a_csv_data,
            out String a_ipoId)
        {
            a_ipoId = null;
        }

        public void processProductQty(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            string a_ipo_id)
        {
            
        } // end of processProductQty

        public void processIPOFee(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            DataTable a_csv_data,
            string a_ipo_id)
        {
            
        } // end of processIPOFee

        public void processAdviser(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            string a_ipo_id)
        {
            
        } // end of processAdviser



        private DataTable CreateProductDataTable(string tableName, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            return null;
        }

        private DataTable CreateProdcutIpoDataTable(DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp, string user, out string a_ipoId)
        {
            a_ipoId = null;
            return null;
        }

        private DataTable CreateProductIpoQty(string a_ipo_id, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            return null;
        }

        private DataTable CreateProductIpoFee(string a_ipo_id, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            return null;
        }

        private string GetFilePath(string a_file, string a_process_file, string a_file_names)
        {
            return null; 
        }

        private Object ToNullableDateTimeObject(Object value, string format)
        {
            return null;
        }
        private Object ToNullableStringObject(Object value)
        {
            return null;
        }

        private Object ToNullableDecimalObject(Object value)
        {
            return null;
        }

        private Object ToNullableIntObject(Object value)
        {
            return null;
        }

        private referenceDataCsvIndex getReferenceDataCsvIndex(DataTable a_csv_data)
        {
            return null;
        }

        /// <summary>
        /// Column positions of each reference data field in the CSV table, so rows can be read by
        /// index instead of by column name.
        /// </summary>
        public class referenceDataCsvIndex
        {
            public int nameIdx;
            public int shortNameIdx;
            public int chineseNameIdx;
            public int productCodeIdx;
            public int isinCodeIdx;
            public int nominalIdx;
            public int ccyIdx;
            public int tradingCcyIdx;
            public int issuePriceRangeMinIdx;
            public int issuePriceRangeMaxIdx;
            public int allotPriceIdx;
            public int lotSizeIdx;
            public int issuedSharesIdx;
            public int listingDateIdx;
            public int startTimeIdx;
            public int closeTimeIdx;
            public int allotDateIdx;
            public int statusIdx;
            public int brokerageIdx;
            public int sfclevyIdx;
            public int hkexlevyIdx;
            public int frclevyIdx;
            
        }


        /// <summary>
        /// Maps a nominal currency value from the API through _dicNomCur.
        /// </summary>
        private string GetNomCur(string apiNomCur)
        {
            return null;
        }

        /// <summary>
        /// The public overload takes no table; the private overload builds the dictionary from the
        /// table it is given.
        /// </summary>
        public static IDictionary getSystemFeatureDictionary()
        {
            return null;
        }

        private static IDictionary getSystemFeatureDictionary(DataTable a_table)
        {
            return null;
        }

        private bool GetFiniProductGetNominalCcy()
        {
            return true;
        }

        private bool GetFiniProductIpoGetNominalCcy()
        {
            return true;
        }
    }
}
