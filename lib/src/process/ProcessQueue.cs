using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using lib.data;
using lib.service;
using lib.util;

namespace lib.process
{
    /// <summary>A queue of transaction rows: written to a trade file (generateBMO) and stored in process_queue (processQueue).</summary>
    public class ProcessQueue
    {
        private readonly IDBEngine m_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
        private readonly List<ParameterRow> m_queue = new List<ParameterRow>();

        public void addQueue(ParameterRow a_row)
        {
            m_queue.Add(a_row);
        }

        /// <summary>Queues a copy of the row's values, so the caller may change the row afterwards.</summary>
        public void addQueue(DataRow a_row)
        {
            ParameterRow l_row = new ParameterRow();
            l_row.fromRow(a_row);
            m_queue.Add(l_row);
        }

        /// <summary>Writes the queued rows as CSV (a header line of their names) to a_tradeFilePath/a_tradeFile and reports it through a_msgBox.</summary>
        public void generateBMO(string a_settleDate, string a_tradeFile, string a_tradeFilePath, Action<string> a_msgBox)
        {
            List<string> l_names = new List<string>();
            foreach (ParameterRow l_row in m_queue)
            {
                foreach (string l_name in l_row.Names)
                {
                    if (!l_names.Contains(l_name, StringComparer.OrdinalIgnoreCase))
                    {
                        l_names.Add(l_name);
                    }
                }
            }
            string l_file = Path.Combine(a_tradeFilePath, a_tradeFile);
            using (StreamWriter l_writer = new StreamWriter(l_file))
            {
                l_writer.WriteLine(csvLine(l_names));
                foreach (ParameterRow l_row in m_queue)
                {
                    l_writer.WriteLine(csvLine(l_names.Select(n => l_row.get(n))));
                }
            }
            a_msgBox("Trade file " + l_file + " for settle date " + a_settleDate + ": " + m_queue.Count + " rows");
        }

        /// <summary>Stores the queued rows in process_queue (one line of name=value cells each), empties the queue and logs a_message.</summary>
        public int processQueue(string a_message, string a_remark)
        {
            DataTable l_table = new DataTable();
            l_table.Columns.Add("queue_date", typeof(DateTime));
            l_table.Columns.Add("remark");
            l_table.Columns.Add("row_data");
            DateTime l_now = DateTime.Now;
            foreach (ParameterRow l_row in m_queue)
            {
                l_table.Rows.Add(l_now, a_remark, csvLine(l_row.Names.Select(n => n + "=" + l_row.get(n))));
            }
            int l_count = m_engine.bulkCopyData(l_table, "process_queue");
            m_queue.Clear();
            Logger.logInfo(a_message + " (" + l_count + " queued rows stored)");
            return l_count;
        }

        /// <summary>The values as one CSV line; a value with a comma, quote or line break is quoted.</summary>
        private static string csvLine(IEnumerable<string> a_values)
        {
            return string.Join(",", a_values.Select(v => v == null ? "" : v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v
                : "\"" + v.Replace("\"", "\"\"") + "\""));
        }
    }
}
