/*
 * Writes the exchange fee rates for the run date to a dated pipe-separated file under from_path,
 * then returns that file's bytes as the export stream.
 */
using System;
using System.IO;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;

namespace lib.interfaceFile
{
    public class ExportExchangeFeeRate : InterfaceWorkerBase
    {
        //Add interface dependent properties here


        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            exportExchangeFeeRateResult(a_file, a_sysdate, a_exportInfo);
            // Rebuilds the same path as exportExchangeFeeRateResult, so both must keep the
            // from_path + a_file with <DATE> rule; the file has to exist after that call or
            // ReadAllBytes throws.
            return new MemoryStream(File.ReadAllBytes(a_exportInfo.from_path + a_file.Replace("<DATE>", a_sysdate.ToString("yyyyMMdd"))));
        }

        private void exportExchangeFeeRateResult(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            var from_path = a_exportInfo.from_path;
            var export_file_name = from_path + a_file.Replace("<DATE>", a_sysdate.ToString("yyyyMMdd"));

            Directory.CreateDirectory(@from_path);
            // An empty file is created first, so the path exists even when the procedure returns
            // no rows.
            if (!File.Exists(export_file_name))
            {
                FileStream DefaultFile = File.Create(export_file_name);
                DefaultFile.Close();
            }
                       
            // prc_exp_exchgfeerate receives the run date as yyyyMMdd.
            var tablExport = dbEngine.qeryDataTable("exec prc_exp_exchgfeerate '"+a_sysdate.ToString("yyyyMMdd")+"'");

            var csv = new CSVUtil();
            csv.setColumnSeperator("|");
            csv.export_file = export_file_name;
            csv.export_table = tablExport;
            csv.exportTable();
        }
    }
}
