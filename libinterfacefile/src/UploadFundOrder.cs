/*
 * Imports fund order results from a delimited file straight into the profile's upload table, with
 * CSVUtil configured from the profile's column definition, separator and header setting.
 */
using System;
using lib.data;
using lib.report;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class UploadFundOrder : InterfaceWorkerBase
    {

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processRUNOrderResult(a_file, a_sysdate, a_importInfo);
        }

        private void processRUNOrderResult(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            CSVUtil csv = new CSVUtil { import_file = a_file, import_table = a_importInfo.upload_table_name, colDefinition = a_importInfo.column_defination };
            csv.setColumnSeperator(a_importInfo.column_seperator);
            csv.setHeaderLine(a_importInfo.header_line);
            // Reads and stores the whole file in this one call.
            csv.importAllToTable();
        }
    }
}
