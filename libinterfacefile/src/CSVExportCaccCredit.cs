/*
 * Writes every row of cacc_credit, sorted by account number then currency, to a_file as CSV using
 * the profile's column separator and header-line setting. exportCsv returns the number of rows
 * written, and getStream returns the written file's bytes through toStream.
 */
using System;
using System.IO;

using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.util;
using lib.reference;


namespace lib.interfaceFile {
    public class CSVExportCaccCredit : InterfaceWorkerBase {

        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            exportCsv(a_file, a_sysdate, a_exportInfo);
            // The file is read back only after exportCsv has finished writing it.
            return toStream(new MemoryStream(File.ReadAllBytes(a_file)));
        }

        public int exportCsv(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            CSVUtil l_csv = new CSVUtil();
            l_csv.setColumnSeperator(a_exportInfo.column_seperator);
            l_csv.setHeaderLine(a_exportInfo.header_line);
            l_csv.export_file = a_file;
            l_csv.export_table = dbEngine.qeryDataTable("SELECT * FROM cacc_credit ORDER BY acct_no, ccy");
            l_csv.exportTable();
            return l_csv.export_table.Rows.Count;
        }
    }
}
