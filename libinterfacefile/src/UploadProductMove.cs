/*
 * Imports a product move file into the profile's upload table. processFile passes straight to
 * processProductMoveInternal, which hands CSVUtil the file, the table name, the column definition,
 * the separator and the header-line setting, then calls importAllToTable.
 */
using lib.business;
using lib.data;
using lib.service;
using lib.util;
using System;
using System.Security.Cryptography;

namespace lib.interfacefile
{
    class UploadProductMove : InterfaceWorkerBase
    {
        private string l_user;
        private string l_upload_type;
        private string l_upload_tables;
        private int l_start_row;
        private DateTime l_time;

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

            processProductMoveInternal(a_file, a_sysdate, a_importInfo);
        }

        private void processProductMoveInternal(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            // The table name is kept in the l_upload_tables field, then given to CSVUtil as
            // import_table.
            l_upload_tables = a_importInfo.upload_table_name;
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = l_upload_tables, colDefinition = a_importInfo.column_defination };
            l_csv.setColumnSeperator(a_importInfo.column_seperator);
            l_csv.setHeaderLine(a_importInfo.header_line);
            l_csv.importAllToTable();
        }
    }

}
