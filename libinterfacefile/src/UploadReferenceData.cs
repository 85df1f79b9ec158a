/*
 * Imports one IPO's reference data from a set of CSV files into five tables. processFile runs
 * fixed steps in order. processStockMaster reads the main CSV and stores its products in the
 * profile's upload table. processIPOMaster stores the IPO rows in ipo_master and yields the new
 * IPO id. The quantity file, the fee rates (from the main CSV again) and the adviser file are then
 * stored under that id. The quantity and adviser files are found by name in a_file's folder, and
 * blank CSV fields become DBNull through the ToNullable helpers.
 */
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
    public class UploadReferenceData : InterfaceWorkerBase
    {
        Dictionary<string, string> _dicNomCur = new Dictionary<string, string> { { "RMB", "CNY" } };

        /// <summary>
        /// a_file is the IPO's reference data CSV; its quantity and adviser files lie beside it, named
        /// in the profile's file_name.
        /// </summary>
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            DataTable l_csv_data;
            String l_ipo_id;
            // l_csv_data from this step feeds the IPO and fee steps. The IPO step must run before
            // the last three, since they need l_ipo_id.
            processStockMaster(a_file, a_sysdate, a_importInfo, out l_csv_data);
            processIPOMaster(a_file, a_sysdate, a_importInfo, l_csv_data, out l_ipo_id);
            processProductQty(a_file, a_sysdate, a_importInfo, l_ipo_id);
            processIPOFee(a_file, a_sysdate, a_importInfo, l_csv_data, l_ipo_id);
            processAdviser(a_file, a_sysdate, a_importInfo, l_ipo_id);
        } // end of processFIle

        public DataSet processEntities(EnquireIPOReferenceDataResp referenceDataResp){
            return null;
        }

        public void processStockMaster(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            out DataTable a_csv_data)
        {
            CSVUtil l_csv = new CSVUtil { import_file = a_file };
            l_csv.setHeaderLine("Y");
            a_csv_data = l_csv.createColDefinationTable();
            l_csv.importToTable(a_csv_data);
            // Products are built field by field from the parsed CSV, with columns picked by header
            // name, rather than copied as read.
            dbEngine.bulkCopyData(CreateProductDataTable(a_importInfo.upload_table_name, a_csv_data, null), a_importInfo.upload_table_name);
        }

        public void processIPOMaster(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            DataTable a_csv_data,
            out String a_ipoId)
        {
            // create_by takes the user from report.getActionUser(). a_ipoId receives the id given
            // to the last CSV row.
            dbEngine.bulkCopyData(CreateProdcutIpoDataTable(a_csv_data, null, report.getActionUser(), out a_ipoId), "ipo_master");
        }

        public void processProductQty(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            string a_ipo_id)
        {
            // The quantity file is the first entry of the profile's file_name that contains Qty,
            // taken from a_file's folder.
            CSVUtil l_csv = new CSVUtil { import_file = GetFilePath(a_file, "Qty", a_importInfo.file_name) };
            l_csv.setHeaderLine("Y");
            DataTable l_qty = l_csv.createColDefinationTable();
            l_csv.importToTable(l_qty);
            dbEngine.bulkCopyData(CreateProductIpoQty(a_ipo_id, l_qty, null), "product_ipo_qty");
        } // end of processProductQty

        public void processIPOFee(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            DataTable a_csv_data,
            string a_ipo_id)
        {
            // The fee rates come from the main CSV already parsed, one row of rates per CSV row.
            dbEngine.bulkCopyData(CreateProductIpoFee(a_ipo_id, a_csv_data, null), "product_ipo_fee");
        } // end of processIPOFee

        public void processAdviser(string a_file,
            DateTime a_sysdate,
            ParameterRow a_importInfo,
            string a_ipo_id)
        {
            CSVUtil l_csv = new CSVUtil { import_file = GetFilePath(a_file, "Adviser", a_importInfo.file_name), import_table = "product_ipo_adviser" };
            l_csv.setHeaderLine("Y");
            DataTable l_adviser = l_csv.createColDefinationTable();
            // The ipo_id column is added before the import with a_ipo_id as its default, so rows
            // made from the file carry it even though the file has no such column.
            l_adviser.Columns.Add("ipo_id").DefaultValue = a_ipo_id;
            l_csv.importToTable(l_adviser);
            // import_table also serves as the copy's target, product_ipo_adviser.
            dbEngine.bulkCopyData(l_adviser, l_csv.import_table);
        } // end of processAdviser



        /// <summary>A product a CSV line, its id the next of seq_product_id.</summary>
        private DataTable CreateProductDataTable(string tableName, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            referenceDataCsvIndex l_idx = getReferenceDataCsvIndex(a_csv_data);
            DataTable l_table = new DataTable(tableName);
            foreach (string l_name in new[] { "product_id", "product_code", "product_name", "short_name", "chinese_name", "isin_code", "nominal", "ccy", "lot_size" })
            {
                // Object columns let a single column hold DBNull, strings, decimals or ints, as
                // the helpers return them.
                l_table.Columns.Add(l_name, typeof(Object));
            }
            // Values are positional and follow the column order above. Each row draws its own
            // product_id from seq_product_id through getCurrentSeq.
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                // The feature check queries system_feature for every row. The nominal path goes
                // through GetNomCur, so RMB is stored as CNY and an empty value stays an empty
                // string rather than DBNull. The trading path uses trading_ccy through
                // ToNullableStringObject.
                l_table.Rows.Add(dbEngine.getCurrentSeq("seq_product_id", 1),
                    ToNullableStringObject(l_csv[l_idx.productCodeIdx]),
                    ToNullableStringObject(l_csv[l_idx.nameIdx]),
                    ToNullableStringObject(l_csv[l_idx.shortNameIdx]),
                    ToNullableStringObject(l_csv[l_idx.chineseNameIdx]),
                    ToNullableStringObject(l_csv[l_idx.isinCodeIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.nominalIdx]),
                    GetFiniProductGetNominalCcy() ? GetNomCur(l_csv[l_idx.ccyIdx].ToString()) : ToNullableStringObject(l_csv[l_idx.tradingCcyIdx]),
                    ToNullableIntObject(l_csv[l_idx.lotSizeIdx]));
            }
            return l_table;
        }

        /// <summary>The IPO of each CSV line, its id (a_ipoId) the next of seq_ipo_id.</summary>
        private DataTable CreateProdcutIpoDataTable(DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp, string user, out string a_ipoId)
        {
            // a_ipoId stays null when the CSV has no rows.
            a_ipoId = null;
            referenceDataCsvIndex l_idx = getReferenceDataCsvIndex(a_csv_data);
            DataTable l_table = new DataTable("ipo_master");
            foreach (string l_name in new[] { "ipo_code", "product_code", "product_name", "ccy", "issue_price_min", "offer_price", "allot_price", "lot_size",
                "issued_shares", "listing_date", "start_time", "close_time", "allot_date", "status", "create_by" })
            {
                l_table.Columns.Add(l_name, typeof(Object));
            }
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                // The id is overwritten for each row, so with several rows only the last id
                // reaches the quantity, fee and adviser steps.
                a_ipoId = dbEngine.getCurrentSeq("seq_ipo_id", 1);
                // offer_price is filled from the CSV's issue_price_max column and issue_price_min
                // from issue_price_min. Listing and allot dates parse as yyyy-MM-dd, and start and
                // close times as yyyy-MM-dd HH:mm.
                l_table.Rows.Add(a_ipoId,
                    ToNullableStringObject(l_csv[l_idx.productCodeIdx]),
                    ToNullableStringObject(l_csv[l_idx.nameIdx]),
                    GetFiniProductIpoGetNominalCcy() ? GetNomCur(l_csv[l_idx.ccyIdx].ToString()) : ToNullableStringObject(l_csv[l_idx.tradingCcyIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.issuePriceRangeMinIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.issuePriceRangeMaxIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.allotPriceIdx]),
                    ToNullableIntObject(l_csv[l_idx.lotSizeIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.issuedSharesIdx]),
                    ToNullableDateTimeObject(l_csv[l_idx.listingDateIdx], "yyyy-MM-dd"),
                    ToNullableDateTimeObject(l_csv[l_idx.startTimeIdx], "yyyy-MM-dd HH:mm"),
                    ToNullableDateTimeObject(l_csv[l_idx.closeTimeIdx], "yyyy-MM-dd HH:mm"),
                    ToNullableDateTimeObject(l_csv[l_idx.allotDateIdx], "yyyy-MM-dd"),
                    ToNullableStringObject(l_csv[l_idx.statusIdx]),
                    user);
            }
            return l_table;
        }

        /// <summary>The quantities that may be applied for (the CSV's qty and amount), of the IPO a_ipo_id.</summary>
        private DataTable CreateProductIpoQty(string a_ipo_id, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            DataTable l_table = new DataTable("product_ipo_qty");
            // ipo_id is a plain string column. qty and amount are read by their header names, not
            // through getReferenceDataCsvIndex.
            l_table.Columns.Add("ipo_id");
            l_table.Columns.Add("qty", typeof(Object));
            l_table.Columns.Add("amount", typeof(Object));
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                // qty goes through int.Parse, so a value written as 1,000 throws.
                l_table.Rows.Add(a_ipo_id, ToNullableIntObject(l_csv["qty"]), ToNullableDecimalObject(l_csv["amount"]));
            }
            return l_table;
        }

        /// <summary>The brokerage and levy rates of the IPO a_ipo_id, from the CSV.</summary>
        private DataTable CreateProductIpoFee(string a_ipo_id, DataTable a_csv_data, EnquireIPOReferenceDataResp referenceDataResp)
        {
            referenceDataCsvIndex l_idx = getReferenceDataCsvIndex(a_csv_data);
            DataTable l_table = new DataTable("product_ipo_fee");
            l_table.Columns.Add("ipo_id");
            foreach (string l_name in new[] { "brokerage", "sfc_levy", "hkex_levy", "frc_levy" })
            {
                l_table.Columns.Add(l_name, typeof(Object));
            }
            foreach (DataRow l_csv in a_csv_data.Rows)
            {
                l_table.Rows.Add(a_ipo_id, ToNullableDecimalObject(l_csv[l_idx.brokerageIdx]), ToNullableDecimalObject(l_csv[l_idx.sfclevyIdx]),
                    ToNullableDecimalObject(l_csv[l_idx.hkexlevyIdx]), ToNullableDecimalObject(l_csv[l_idx.frclevyIdx]));
            }
            return l_table;
        }

        /// <summary>
        /// The file beside a_file whose name, of those in a_file_names (separated by ','), contains
        /// a_process_file; null when none does.
        /// </summary>
        private string GetFilePath(string a_file, string a_process_file, string a_file_names)
        {
            // The first listed name that contains a_process_file, ignoring case, wins. With
            // file_name "ref.csv, ipo_qty.csv, adviser.csv" and Qty, the path is ipo_qty.csv in
            // a_file's folder. Names are trimmed only when the path is joined.
            foreach (string l_name in a_file_names.Split(','))
            {
                if (l_name.IndexOf(a_process_file, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(a_file), l_name.Trim());
                }
            }
            return null; 
        }

        private Object ToNullableDateTimeObject(Object value, string format)
        {
            // Whitespace-only text counts as empty, and DBNull's text is empty too, so a null
            // field becomes DBNull. Non-empty text that does not match format exactly throws
            // FormatException.
            string l_text = value.ToString().Trim();
            return l_text.Length == 0 ? DBNull.Value : (Object)DateTime.ParseExact(l_text, format, System.Globalization.CultureInfo.InvariantCulture);
        }
        private Object ToNullableStringObject(Object value)
        {
            string l_text = value.ToString().Trim();
            // Non-empty text is returned trimmed.
            return l_text.Length == 0 ? DBNull.Value : (Object)l_text;
        }

        private Object ToNullableDecimalObject(Object value)
        {
            string l_text = value.ToString().Trim();
            // Parsing of non-empty text is left to TransUtil.convertToDecimal.
            return l_text.Length == 0 ? DBNull.Value : (Object)TransUtil.convertToDecimal(l_text);
        }

        private Object ToNullableIntObject(Object value)
        {
            string l_text = value.ToString().Trim();
            // Invariant integer parsing allows a sign and surrounding spaces. A decimal point or a
            // thousands separator throws.
            return l_text.Length == 0 ? DBNull.Value : (Object)int.Parse(l_text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Each field's position among the CSV's columns, which its header line names.</summary>
        private referenceDataCsvIndex getReferenceDataCsvIndex(DataTable a_csv_data)
        {
            // IndexOf gives -1 for a name missing from the header, and reading the field at that
            // index then throws.
            DataColumnCollection l_cols = a_csv_data.Columns;
            return new referenceDataCsvIndex
            {
                nameIdx = l_cols.IndexOf("name"),
                shortNameIdx = l_cols.IndexOf("short_name"),
                chineseNameIdx = l_cols.IndexOf("chinese_name"),
                productCodeIdx = l_cols.IndexOf("product_code"),
                isinCodeIdx = l_cols.IndexOf("isin_code"),
                nominalIdx = l_cols.IndexOf("nominal"),
                ccyIdx = l_cols.IndexOf("ccy"),
                tradingCcyIdx = l_cols.IndexOf("trading_ccy"),
                issuePriceRangeMinIdx = l_cols.IndexOf("issue_price_min"),
                issuePriceRangeMaxIdx = l_cols.IndexOf("issue_price_max"),
                allotPriceIdx = l_cols.IndexOf("allot_price"),
                lotSizeIdx = l_cols.IndexOf("lot_size"),
                issuedSharesIdx = l_cols.IndexOf("issued_shares"),
                listingDateIdx = l_cols.IndexOf("listing_date"),
                startTimeIdx = l_cols.IndexOf("start_time"),
                closeTimeIdx = l_cols.IndexOf("close_time"),
                allotDateIdx = l_cols.IndexOf("allot_date"),
                statusIdx = l_cols.IndexOf("status"),
                brokerageIdx = l_cols.IndexOf("brokerage"),
                sfclevyIdx = l_cols.IndexOf("sfc_levy"),
                hkexlevyIdx = l_cols.IndexOf("hkex_levy"),
                frclevyIdx = l_cols.IndexOf("frc_levy")
            };
        }

        /// <summary>
        /// A plain holder of column positions. It is filled once per table build, so each row is
        /// read by index, not by name.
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


        private string GetNomCur(string apiNomCur)
        {
            // Only RMB is mapped, to CNY. Any other code, empty included, comes back unchanged.
            return _dicNomCur.TryGetValue(apiNomCur, out string l_nomCur) ? l_nomCur : apiNomCur;
        }

        public static IDictionary getSystemFeatureDictionary()
        {
            // The method is static, so it gets the database engine from ObjectRepository rather
            // than the instance's dbEngine. Each call reads the whole system_feature table.
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            return getSystemFeatureDictionary(l_engine.qeryDataTable("SELECT feature_code, feature_value FROM system_feature"));
        }

        private static IDictionary getSystemFeatureDictionary(DataTable a_table)
        {
            Hashtable l_features = new Hashtable();
            foreach (DataRow l_row in a_table.Rows)
            {
                // Keys are the feature_code values. A repeated code keeps its last value, and a
                // missing key reads as null from the Hashtable.
                l_features[l_row["feature_code"]] = l_row["feature_value"];
            }
            return l_features;
        }

        /// <summary>Whether a product's currency is its nominal currency (else its trading currency); yes unless the system feature says N.</summary>
        private bool GetFiniProductGetNominalCcy()
        {
            // The match is exact: a missing feature, or n in lower case, counts as yes, and only N
            // counts as no.
            return !"N".Equals(getSystemFeatureDictionary()["FiniProductGetNominalCcy"]);
        }

        /// <summary>Whether an IPO's currency is its nominal currency (else its trading currency); yes unless the system feature says N.</summary>
        private bool GetFiniProductIpoGetNominalCcy()
        {
            // This check runs once per IPO row, reloading system_feature each time.
            return !"N".Equals(getSystemFeatureDictionary()["FiniProductIpoGetNominalCcy"]);
        }
    }
}
