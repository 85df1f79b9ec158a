using System;
using System.IO;

using lib.util;
using lib.data;
using lib.service;


namespace lib.interfacefile
{
    class ExportClientInterestStatementGARTEVO : InterfaceWorkerBase
    {
        /// <summary>
        /// Builds the export content in memory from the export parameter row and the system date.
        /// </summary>
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {


            return null;
        }

        /// <summary>
        /// Returns the value as fixed-width text with the given integer and decimal digit counts,
        /// signed when is_signed is set.
        /// </summary>
        public string convertToCobolPICture(decimal a_value, bool is_signed, int a_interger_length, int a_decimal_point)
        {


            return null;
        }

        public DateTime getDateLookup(DateTime a_buss_date, String a_sql_param_value)
        {
            return default(DateTime);
        }
    }
}
