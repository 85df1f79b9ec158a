/*
 * Queries every product, ordered by product code, with seven descriptive columns, and returns them
 * through ExcelExportUtil as an Excel workbook stream whose single sheet is named Stock Master.
 */
using System;
using System.IO;

using lib.util;
using lib.data;
using lib.service;



namespace lib.interfacefile
{
    public class ExcelStockMasterExportCYRERIO : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var l_table = dbEngine.qeryDataTable("SELECT product_code, product_name, isin_code, product_group, product_sub_type_code, ccy, location_code"
                + " FROM product ORDER BY product_code");
            var l_excel = new ExcelExportUtil();
            l_excel.setSheetName("Stock Master");
            return l_excel.generateStreamFromTable(l_table, out var l_formatFile);
        }
    }
}
