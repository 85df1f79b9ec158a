/*
 * Turns a portfolio spreadsheet into holding records on one ProcessQueue. processExcel reads the
 * first sheet and makes sure every column the loop touches exists. process then walks the sheet
 * rows and skips zero holdings. For the rest it normalises the account code and affiliation and
 * takes the settlement date from the file name when the name fits the profile's portfolio_file
 * pattern. For every trading group code listed in the profile, it fills the custodian, trading
 * group and product fields and queues the record. The queue is run once at the end and its result
 * is returned. Custodian data always comes from the BOS custodian.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using System.Linq;

using lib.common;
using GemBox.Spreadsheet;
using System.Windows.Forms;

namespace lib.interfaceFile
{
    public partial class ExcelUploadPortfolio : IInterfaceFile
    {
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadPortfolio(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            importInfo = a_importInfo;
            
        }

        public DataTable processVicGardenorExcel(string processFile) {
            string sheetName = "Ast-Level (Weight by Ast)";

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };

            return excelFile.readExcelFile();

        } // processVicGardenorExcel

        /// <summary>
        /// Reads the first worksheet, with its first row taken as headers, as the table "Portfolio",
        /// with the holding record's columns that process reads or fills added where the sheet has none.
        /// </summary>
        public DataTable processExcel(string processFile) {
            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true
            };
            DataTable dt = excelFile.readExcelFile();
            dt.TableName = "Portfolio";
            // Without these columns, the rec[...] reads and writes in process would throw for
            // sheets that lack them; a column added here starts as DBNull in every row.
            foreach (string col in new[] { "acct_code", "cp_affiliation", "settlement_date", "tg_code", "acct_centre_code", "custodian_code",
                "custodian_bic_code", "acct_centre_disp", "product_id", "product_code", "product_name", "isin_code", "product_type", "region_id",
                "country_code", "city_code", "ccy", "p_unit", "b_financed", "position_category", "b_settled", "xtrade_flag", "ast_class",
                "cost_amt", "cost_prc", "floor_client", "floor_cp", "processed_flag", "process_log", "file_name" }) {
                if (!dt.Columns.Contains(col)) {
                    dt.Columns.Add(col);
                }
            }
            
            return dt;

        } // processExcel

        public int process() {
            ProductInfoQueries product_query = new ProductInfoQueries();
            CustodianCodeQueries custodian_query = new CustodianCodeQueries();
            ProcessQueue queue_process;

            queue_process = new ProcessQueue();
            int count = 0;
            var portfolio_file_name_parameter = importInfo.get("portfolio_file");

            DataTable dt1 = processExcel(this.processFile);
            if (dt1 != null) {
                // Rows are built with NewRow but never added to dt1, so the loop bound stays at
                // the sheet's row count.
                for (int i = 0; i < dt1.Rows.Count; i++) // copies all fields
                {

                    DataRow rec = dt1.NewRow();
                    // rec starts as a copy of all the sheet row's values, and the steps below
                    // overwrite fields on it.
                    rec.ItemArray = dt1.Rows[i].ItemArray;
                    //Replace : as - for Account
                    for (int j = 0; j <= 1; j++) {
                        // Only the first two columns are checked. When one's name contains
                        // acct_code and its value has a colon, every colon becomes a dash, e.g.
                        // "A:1:2" gives "A-1-2", and the result is written to the acct_code
                        // column.
                        if (dt1.Columns[j].ColumnName.Contains("acct_code")) {
                            if (dt1.Rows[i][j].ToString().Contains(":")) {
                                rec["acct_code"] = dt1.Rows[i][j].ToString().Replace(':', '-');
                            }
                        }
                    }
                    //Replace cp_affiliation for MELBETRA and CACC as GARDENOR

                    // Always reset GARDENOR
                    rec["cp_affiliation"] = GeneralMapping.GARDENOR_AFFILIATION_CODE;

                    // The affiliation from the file is kept only when the custodian is neither
                    // MELBETRA nor VIC and the channel is not CACC; otherwise the GARDENOR code
                    // set just above stays.
                    if (importInfo.get("custodian_code") != GeneralMapping.MELBETRA_CODE &&
                        importInfo.get("custodian_code") != GeneralMapping.VIC_CODE &&
                        importInfo.get("channel_type") != GeneralMapping.CACC_CODE) {
                        // If the sheet has no cp_affiliation column, this copies an empty string.
                        rec["cp_affiliation"] = dt1.Rows[i]["cp_affiliation"].ToString();
                    }

                    var holding_qty = Convert.ToDouble(dt1.Rows[i]["holding_qty"]); // 0 number
                    if (holding_qty == 0) {
                        continue;
                    }

                    // Only the part of portfolio_file before its first underscore is compared,
                    // lower-cased, with the uploaded file name. For example, a parameter
                    // "Holding_X.xlsx" matches any file whose name contains "holding". Without a
                    // match, the sheet's own settlement_date is kept.
                    var check_portfolio_file_name = portfolio_file_name_parameter.Split('_')[0].ToLower();
                    var uploaded_portfolio_file_name = Path.GetFileName(processFile).ToLower();
                    if (uploaded_portfolio_file_name.Contains(check_portfolio_file_name)) {
                        var portfolio_date = GeneralUtility.parseDateString(Path.GetFileName(processFile));
                        var settle_date = portfolio_date.settle_date;
                        // A failed parse or a DateTime.MaxValue result leaves settlement_date as
                        // the sheet gave it.
                        if (portfolio_date.success && (portfolio_date.settle_date != DateTime.MaxValue)) {
                            rec["settlement_date"] = settle_date;
                        }
                    }


                    //Add custodian info
                    ParameterRow pr_cust = new ParameterRow();
                    // Custodian fields always come from the BOS custodian, whatever custodian_code
                    // the profile holds; pr_cust is left unfilled when the query returns no row.
                    _ = custodian_query.getCustodianCode(GeneralMapping.BOS_CODE, out DataTable dt_cust);
                    if (dt_cust.Rows.Count != 0) {
                        pr_cust.fromTable(dt_cust, 0);
                    }

                    //Add tg code info
                    string trad_group_code = importInfo.get("trading_group_code");
                    // Codes are split on commas without trimming, so "A, B" yields "A" and " B";
                    // the same rec object is filled and passed to addQueue once per code.
                    var trad_group_codes = trad_group_code.Split(',');
                    for (int k = 0; k < trad_group_codes.Length; k++) {
                        View_TradingGroup v1 = new View_TradingGroup(trad_group_codes[k]);
                        ParameterRow pr_product = new ParameterRow();

                        DataTable dt3 = new DataTable();

                        rec["tg_code"] = trad_group_codes[k];
                        rec["acct_centre_code"] = v1.tradingGroup.acct_centre_code;

                        rec["custodian_code"] = pr_cust.custodian_code.Trim();
                        rec["custodian_bic_code"] = pr_cust.bic_code.Trim();
                        rec["acct_centre_disp"] = v1.tradingGroup.acct_centre_desc.Trim();

                        // The lookup keys are read from rec, so from the second trading group code
                        // on, they are the product values written back by the previous pass.
                        dt3 = product_query.getProductFromView(rec["product_id"].ToString(), rec["product_code"].ToString(),
                            rec["isin_code"].ToString());
                        // Only the first matching product row is used.
                        pr_product.fromTable(dt3, 0);

                        // save holding
                        rec["product_id"] = pr_product.product_id;
                        rec["product_code"] = pr_product.product_code;
                        rec["product_name"] = pr_product.product_name;

                        rec["product_type"] = pr_product.product_sub_type_code;
                        rec["region_id"] = pr_product.region_id;
                        rec["country_code"] = GeneralMapping.HK_CODE;
                        rec["city_code"] = GeneralMapping.HK_CODE;
                        rec["ccy"] = pr_product.ccy;
                        rec["p_unit"] = pr_product.iu;
                        rec["b_financed"] = GeneralMapping.FLAG_N;
                        rec["position_category"] = GeneralMapping.POSITION_CAT_QUANTITY;
                        rec["b_settled"] = GeneralMapping.FLAG_N;
                        rec["xtrade_flag"] = "W";
                        // Costs one database query per record, through productStringToAssetClass.
                        rec["ast_class"] = productStringToAssetClass(pr_product.product_group);

                        rec["cost_amt"] = dt1.Rows[i]["cost_amt"]; // 0 number
                        rec["cost_prc"] = dt1.Rows[i]["cost_prc"]; // 0 number

                        rec["floor_client"] = GeneralMapping.GARDENOR_CLIENT;
                        rec["floor_cp"] = GeneralMapping.GARDENOR_BROKER;

                        rec["processed_flag"] = "Success";
                        rec["process_log"] = "";
                        // This is the profile's portfolio_file value, not the uploaded file's
                        // name.
                        rec["file_name"] = importInfo.get("portfolio_file");

                        queue_process.addQueue(rec);

                    }
                }
                // The queue runs once for all records, and its return value is the method's
                // result.
                count = queue_process.processQueue("Data Refreshed", "");
            }
            return count;
        } // process

        /// <summary>The asset class of a product group, from the table product_group.</summary>
        private object productStringToAssetClass(string a_product_group)
        {
            // The engine is fetched from the service registry on every call, and the group is
            // passed as a bound parameter; a group with no row in product_group yields DBNull.
            lib.service.IDBEngine l_engine = (lib.service.IDBEngine)lib.service.ObjectRepository.getServerService(lib.service.ServiceNames.DB_ENGINE);
            var l_params = l_engine.createParameterList();
            l_params.Add(l_engine.createParameter("product_group", a_product_group));
            DataTable l_table = l_engine.qeryDataTable("SELECT ast_class FROM product_group WHERE product_group = @product_group", l_params);
            return l_table.Rows.Count > 0 ? l_table.Rows[0]["ast_class"] : DBNull.Value;
        }

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
