using System;
using System.IO;
using lib.data;
using lib.util;
using lib.service;

namespace lib.interfacefile
{
    /// <summary>
    /// Export worker for cash in and out records.
    /// </summary>
    class ExportCashInOutGARTEVO : InterfaceWorkerBase
    {
        #region "Override Functions"

        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return null;
        }
        /// <summary>
        /// Formats a decimal as a COBOL PIC field with the given integer and decimal lengths and an
        /// optional sign; as the name says, excess digits are truncated.
        /// </summary>
        public string convertToCobolPICtureTrancate(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {
            return null;
        }

        public DateTime getDateLookup(DateTime a_buss_date, string a_sql_param_value)
        {
            
            return default(DateTime);
        }
        #endregion

    } // end of class ExportCashInOutGARTEVO

} // end of namespace
