using System;
using System.Collections.Generic;
using System.Data;

using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Runs the CACC channel-info upload through the IInterfaceFile process() entry point.
    /// </summary>
    public class RALNENIXExcelUploadCACCChannelInfo : ExcelUploadCACCChannelInfo, IInterfaceFile
    {
        protected string processFile = string.Empty;
        protected ParameterRow importInfo = null;
        protected System.DateTime l_date = AppUtil.NullDate;

        /// <summary>
        /// Ties each staging table to its upload definition, which gives its name and column
        /// mapping.
        /// </summary>
        Dictionary<DataTable, UploadTable> m_dict;

        public RALNENIXExcelUploadCACCChannelInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) : base(a_file, a_sysdate, a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        public int process()
        {


            return 0;
        }

        public ParameterRow getParamRow()
        {


            return null;
        }

        /// <summary>
        /// One target table, with the column mappings used to build and fill it.
        /// </summary>
        class UploadTable
        {
            public string name;
            public DataTable dt;
            public List<DataTableDefinition> map;

            public UploadTable(string a_name)
            {


            }

            public void createDataTable()
            {


            }
        }


        /// <summary>
        /// Maps a source column to a target column, with its type and length.
        /// </summary>
        class DataTableDefinition
        {
            public string sourceCol;
            public string targetCol;
            public Type type;
            public int length;

            public DataTableDefinition(string a_sourceCol, string a_targetCol
                , Type a_type, int a_length)
            {


            }
        }

    }
}
