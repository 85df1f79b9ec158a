/*
 * Uploads a product stock spreadsheet into the profile's upload table after translating each row's
 * product type. processExcel picks the sheet by the profile's a_channel_type. process adds a
 * product_sub_type column when one is missing, runs every row's product_type through
 * ToGARDENORProductType and writes back both outputs, then bulk-copies the table.
 */
using lib.data;
using lib.process;
using System;
using System.Data;
using System.IO;
using lib.common;
using lib.service;
using GemBox.Spreadsheet;

namespace lib.interfaceFile
{
    public class ExcelUploadProductStock : IInterfaceFile
    {
        IDBEngine dbEngine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
        string processFile;
        /// <summary>
        /// Import File Information
        /// </summary>
        ParameterRow importInfo;
        
        DateTime l_date;
        FileInfo _fileInfo;
        public FileInfo fileInfo { get => _fileInfo; set => _fileInfo = value; }

        public ExcelUploadProductStock(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
            
        }

        public DataTable processExcel(string processFile) {
            string sheetName = "Distribution";

            // Only the exact value "CACC" switches to the CACC sheet; any other channel reads the
            // Distribution sheet.
            if (importInfo.get("a_channel_type") == "CACC") {
                sheetName = "MEI MEI (老)";
            }

            SpreadsheetReader excelFile = new SpreadsheetReader() {
                Path = processFile,
                HasHeader = true,
                sheetName = sheetName
            };
            
            return excelFile.readExcelFile();

        } // processExcel

        /// <summary>
        /// Maps a source product type to a GARDENOR type and sub-type. Matching is case-insensitive
        /// because the input is upper-cased first, so "ast" gives PD and AW007. An unknown type is
        /// returned, in its original case, as both outputs. An empty input, which is what a DBNull
        /// cell gives through ToString, also lands there and yields two empty strings.
        /// </summary>
        public void ToGARDENORProductType(string a_ralnenix_type, out string a_product_type, out string a_product_sub_type) {

            var ralnenix_type = a_ralnenix_type.ToUpper();

            switch (ralnenix_type) {
                case "RMB":
                    a_product_type = "PD";
                    a_product_sub_type = "SP";
                    break;
                case "AST":
                    a_product_type = "PD";
                    a_product_sub_type = "AW007";
                    break;
                case "PE":
                    a_product_type = "QD";
                    a_product_sub_type = "PE 私募";
                    break;
                case "QDII":
                    // In this case ralnenix_type is exactly "QDII", so none of the substring checks
                    // can match and the result is always QD / QDII.
                    if (ralnenix_type.IndexOf("Open Ended Fund SGD", StringComparison.OrdinalIgnoreCase) >= 0) {
                        a_product_type = "QD";
                        a_product_sub_type = "QD-基金";
                    }
                    else if (ralnenix_type.IndexOf("CMBWM BONDS SGD", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        ralnenix_type.IndexOf("CGB BONDS SGD", StringComparison.OrdinalIgnoreCase) >= 0) {
                        a_product_type = "QD";
                        a_product_sub_type = "QD-BOND";
                    }
                    else {
                        a_product_type = "QD";
                        a_product_sub_type = "QDII";
                    }
                    break;
                case "TRUST":
                    a_product_type = "QD";
                    a_product_sub_type = "Trust 信托";
                    break;
                case "CD":
                    a_product_type = "QD";
                    a_product_sub_type = "CD 同业存单";
                    break;
                default:
                    // The default passes a_ralnenix_type, not the upper-cased copy, so "foo" stays
                    // "foo".
                    a_product_type = a_ralnenix_type;
                    a_product_sub_type = a_ralnenix_type;
                    break;
            } // switch

            return;
        }

        /// <summary>
        /// The sheet's rows go into the profile's upload table, each with its product_type mapped to
        /// the GARDENOR product type and sub-type; returns the number stored.
        /// </summary>
        public int process() {
            DataTable dt1 = processExcel(this.processFile);
            // Adding the column first keeps the assignment below from throwing; the sheet must
            // already have a product_type column, or the read throws.
            if (!dt1.Columns.Contains("product_sub_type")) {
                dt1.Columns.Add("product_sub_type");
            }
            foreach (DataRow row in dt1.Rows) {
                ToGARDENORProductType(row["product_type"].ToString(), out string product_type, out string product_sub_type);
                // The original product_type is overwritten with the mapped type, so only the
                // mapped values reach the table.
                row["product_type"] = product_type;
                row["product_sub_type"] = product_sub_type;
            }
            return dbEngine.bulkCopyData(dt1, importInfo.upload_table_name);
        } // process

        public ParameterRow getParamRow() { return this.importInfo; }
    }
}
