using System;
using System.IO;
using lib.data;
using lib.util;
using lib.service;

namespace lib.interfacefile
{
    /// <summary>
    /// Export worker for client fund transactions used in general-ledger posting.
    /// </summary>
    public class ExportClientFundTransactionForGLPostingGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file,
                        DateTime a_sysdate,
                        ParameterRow a_exportInfo)
        {
            return null;
        }

        /// <summary>
        /// Formats a decimal as a COBOL PIC field with the given integer and decimal lengths and an
        /// optional sign.
        /// </summary>
        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            return null;
        }
        /// <summary>
        /// Like convertToCobolPICture, but the output carries a decimal point.
        /// </summary>
        public string convertToCobolPICtureWithPoint(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            return null;
        }
        #endregion

    } // end of class ExportClientFundTransactionForGLPostingGARTEVO

} // end of namespace
