using System;
using System.IO;

using lib.data;
using lib.util;
using lib.service;

using System.IO.Compression;

namespace lib.interfaceFile
{
    /// <summary>
    /// Exports the authorised-number list, which is packed into a zip before delivery.
    /// </summary>
    class BCANExportAuthorizedTTEPList : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return null;
        }

        /// <summary>
        /// Compresses the source file into the zip at the destination path.
        /// </summary>
        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
        }
    }
}
