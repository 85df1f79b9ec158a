/*
 * Loads an IPO allotment file into the profile's upload table through CSVUtil. The profile
 * supplies the column definition, column separator and header-line setting before importAllToTable
 * runs, and a_sysdate plays no part.
 */
using lib.service;
using lib.util;
using System;
using lib.data;
using lib.bo;
using lib.info;
using System.Xml.Serialization;

namespace lib.interfacefile
{
    public class UploadIPOAllotment : InterfaceWorkerBase
    {
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = a_importInfo.upload_table_name, colDefinition = a_importInfo.column_defination };
            l_csv.setColumnSeperator(a_importInfo.column_seperator);
            l_csv.setHeaderLine(a_importInfo.header_line);
            l_csv.importAllToTable();
        }
    }
}
