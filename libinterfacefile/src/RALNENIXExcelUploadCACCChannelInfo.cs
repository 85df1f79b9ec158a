/*
 * Loads channel information from an Excel upload into the CACC channel info table. process builds
 * one UploadTable whose map pairs each expected sheet header with a target column, type and
 * length, then makes the DataTable from that map. It copies every sheet row from processExcel into
 * the table by header name. Finally it bulk-copies every table held in the dictionary and returns
 * the summed count.
 */
using System;
using System.Collections.Generic;
using System.Data;

using GemBox.Spreadsheet;

using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class RALNENIXExcelUploadCACCChannelInfo : ExcelUploadCACCChannelInfo, IInterfaceFile
    {
        protected string processFile = string.Empty;
        protected ParameterRow importInfo = null;
        protected System.DateTime l_date = AppUtil.NullDate;

        Dictionary<DataTable, UploadTable> m_dict;

        public RALNENIXExcelUploadCACCChannelInfo(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) : base(a_file, a_sysdate, a_importInfo)
        {
            processFile = a_file;
            l_date = a_sysdate;
            importInfo = a_importInfo;
        }

        public int process()
        {
            IDBEngine l_engine = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
            m_dict = new Dictionary<DataTable, UploadTable>();

            UploadTable l_upload = new UploadTable(CaccChannelInfoRow.TABLE_NAME);
            l_upload.map.Add(new DataTableDefinition("Account No", "acct_no", typeof(string), 50));
            l_upload.map.Add(new DataTableDefinition("Channel Code", "channel_code", typeof(string), 50));
            l_upload.map.Add(new DataTableDefinition("Channel Name", "channel_name", typeof(string), 200));
            // The DataTable is built from the map as it stands at this point, so every mapping has
            // to be added before this call.
            l_upload.createDataTable();
            // The dictionary is keyed by the DataTable itself. The bulk copy below uses that key
            // as the data and the UploadTable's name as the target.
            m_dict.Add(l_upload.dt, l_upload);

            DataTable l_sheet = processExcel(processFile);
            foreach (DataRow l_source in l_sheet.Rows)
            {
                DataRow l_row = l_upload.dt.NewRow();
                foreach (DataTableDefinition l_def in l_upload.map)
                {
                    // A sheet that lacks one of the mapped header names makes this indexer throw,
                    // which stops the load before any bulk copy.
                    l_row[l_def.targetCol] = l_source[l_def.sourceCol];
                }
                l_upload.dt.Rows.Add(l_row);
            }

            int l_count = 0;
            foreach (KeyValuePair<DataTable, UploadTable> l_item in m_dict)
            {
                l_count += l_engine.bulkCopyData(l_item.Key, l_item.Value.name);
            }
            return l_count;
        }

        public ParameterRow getParamRow()
        {
            return importInfo;
        }

        class UploadTable
        {
            public string name;
            public DataTable dt;
            public List<DataTableDefinition> map;

            public UploadTable(string a_name)
            {
                name = a_name;
                map = new List<DataTableDefinition>();
            }

            public void createDataTable()
            {
                // The DataTable takes the UploadTable's name. Only string columns get a MaxLength,
                // the definition's length; other types ignore it.
                dt = new DataTable(name);
                foreach (DataTableDefinition l_def in map)
                {
                    DataColumn l_col = dt.Columns.Add(l_def.targetCol, l_def.type);
                    if (l_def.type == typeof(string))
                    {
                        l_col.MaxLength = l_def.length;
                    }
                }
            }
        }


        class DataTableDefinition
        {
            /// <summary>
            /// sourceCol is the sheet header to read, and targetCol is the column created in the
            /// upload table.
            /// </summary>
            public string sourceCol;
            public string targetCol;
            public Type type;
            public int length;

            public DataTableDefinition(string a_sourceCol, string a_targetCol
                , Type a_type, int a_length)
            {
                sourceCol = a_sourceCol;
                targetCol = a_targetCol;
                type = a_type;
                length = a_length;
            }
        }

    }
}
