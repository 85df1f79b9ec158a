using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using lib.data;
using lib.util;
using lib.service;
using lib.bo;

namespace lib.interfacefile
{
    /// <summary>
    /// Export worker for data sent back to the front-office trading system.
    /// </summary>
    class SharpPointExportBackToFront : InterfaceWorkerBase
    {
        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            return null;
        }

        /// <summary>
        /// Groups the rows of dtIn into one DataTable per value of keyField.
        /// </summary>
        private Dictionary<string, DataTable> convertDataTableToDictionary(DataTable dtIn, string keyField)
        {
            return null;
        }

        /// <summary>
        /// Pads l_data with padChar to a fixed length measured with the given Encoding, so
        /// multi-byte characters count by their encoded size.
        /// </summary>
        private string fixLengthString(string l_data, int length, char padChar, Encoding encode)
        {
            return null;  
        }

    } // end of class SharpPointExportBackToFront
} // end of namespace
