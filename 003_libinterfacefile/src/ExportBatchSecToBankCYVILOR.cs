using System;
using System.IO;
using lib.data;
using System.IO.Compression;

namespace lib.interfacefile
{
    /// <summary>
    /// Export worker that writes the securities-to-bank batch file and hands it back as a
    /// MemoryStream.
    /// </summary>
    class ExportBatchSecToBankCYVILOR : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            return null;
        }

        private string convertDecimal(
            decimal a_decimal)
        {
            return null;
        }

        /// <summary>
        /// Works out a date from the business date and a SQL parameter value.
        /// </summary>
        public DateTime getDateLookup(DateTime a_buss_date, string a_sql_param_value)
        {
          
            return default(DateTime);
        }

        /// <summary>
        /// Packs the source file into a zip archive at the destination path.
        /// </summary>
        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
        }
    } // end of class ExportBatchSecToBankCYVILOR
} // end of namespace
