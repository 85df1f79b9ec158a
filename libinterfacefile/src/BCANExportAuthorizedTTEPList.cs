/*
 * Builds the authorized TTEP list as a CSV inside a zip archive and returns the archive as a
 * memory stream. The work happens in a fresh temporary folder named by a new GUID, and the folder
 * is deleted once the archive bytes are in memory.
 */
using System;
using System.IO;

using lib.data;
using lib.util;
using lib.service;

using System.IO.Compression;

namespace lib.interfaceFile
{
    class BCANExportAuthorizedTTEPList : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            // the list (ttep_code,ttep_name a line) goes into the zip as <file name without .zip>.csv
            string l_dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_dir);
            CSVUtil l_csv = new CSVUtil();
            l_csv.export_file = Path.Combine(l_dir, Path.GetFileNameWithoutExtension(a_file) + ".csv");
            l_csv.export_table = dbEngine.qeryDataTable("SELECT ttep_code, ttep_name FROM bcan_authorized_ttep ORDER BY ttep_code");
            l_csv.exportTable();
            exportToZip(l_csv.export_file, l_csv.export_file + ".zip");
            // The bytes are copied into memory before the folder is deleted, because the recursive
            // delete also removes the CSV and the zip.
            MemoryStream l_stream = new MemoryStream(File.ReadAllBytes(l_csv.export_file + ".zip"));
            Directory.Delete(l_dir, true);
            return l_stream;
        }

        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
            // The archive is complete only once it is disposed, which the using block does before
            // getStream reads it. The entry name is the bare file name, so no temp folders appear
            // inside the archive.
            using (ZipArchive l_zip = ZipFile.Open(destinationfile_path, ZipArchiveMode.Create))
            {
                l_zip.CreateEntryFromFile(sourcefile_path, Path.GetFileName(sourcefile_path));
            }
        }
    }
}
