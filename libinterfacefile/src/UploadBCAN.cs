using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Import worker for client-identifier files. Results, full images, mappings and client types
    /// each have their own private handler, chosen by the profile's Name; each file is
    /// comma-separated, its first line naming the fields (the columns of the handler's table).
    /// </summary>
    public class UploadBCAN : InterfaceWorkerBase
    {

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            switch (a_importInfo.Name)
            {
                case "UploadBCANResult": processResult(a_file, a_sysdate, a_importInfo); break;
                case "UploadBCANFullImage": processFullImage(a_file, a_sysdate, a_importInfo); break;
                case "UploadBCANMappingFromBOS": processMappingFromBOS(a_file, a_sysdate, a_importInfo); break;
                case "UploadBCANClientType": processClientType(a_file, a_sysdate, a_importInfo); break;
                case "UploadBCANAffiliate": parseBCANAffiliate("MAPP", a_file, a_importInfo.GetString("zip_format")); break;
            }
        }

        private void processResult(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "bcan_result" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        /// <summary>The full image replaces the one before.</summary>
        private void processFullImage(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            dbEngine.executeNonQueryStatement("DELETE FROM bcan_full_image");
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "bcan_full_image" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        private void processMappingFromBOS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "bcan_mapping" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        private void processClientType(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            CSVUtil l_csv = new CSVUtil { import_file = a_file, import_table = "bcan_client_type" };
            l_csv.setHeaderLine("Y");
            l_csv.importAllToTable();
        }

        /// <summary>
        /// The zip_format argument is passed in separately from the path, so the archive layout is
        /// given by the caller: the entries of the zip whose names end with it (every entry when it
        /// is empty) are the affiliates' files of this type. Their lines, as they are, replace the
        /// affiliates' lines of the type kept before (bcan_affiliate_file).
        /// </summary>
        private void parseBCANAffiliate(string type, string path, string zip_format)
        {
            List<DbParameter> l_params = dbEngine.createParameterList();
            l_params.Add(dbEngine.createParameter("type", type));
            dbEngine.executeNonQueryStatement("DELETE FROM bcan_affiliate_file WHERE type = @type", l_params);
            DataTable l_lines = dbEngine.qeryDataTable("SELECT type, file_name, line_no, line_text FROM bcan_affiliate_file WHERE 1 = 0");
            using (ZipArchive l_zip = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry l_entry in l_zip.Entries)
                {
                    if (!l_entry.Name.EndsWith(zip_format, StringComparison.OrdinalIgnoreCase)) continue;
                    using (StreamReader l_reader = new StreamReader(l_entry.Open()))
                    {
                        string l_line;
                        for (int i = 1; (l_line = l_reader.ReadLine()) != null; i++) l_lines.Rows.Add(type, l_entry.Name, i, l_line);
                    }
                }
            }
            dbEngine.bulkCopyData(l_lines, "bcan_affiliate_file");
        }
    }
}
