using System;
using System.Collections.Concurrent;
using System.Data.OleDb;
using lib.data;
using lib.report;
using lib.service;
using lib.util;
using Newtonsoft.Json;
using System.Timers;
using System.Collections.Generic;
using lib.util.bcan;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Upload Cash In Out Report
/// </summary>
namespace lib.interfaceFile
{
    /// <summary>
    /// Import worker for cash movement files. The base class calls processFile, which returns
    /// nothing, or processFileReturn, which returns a count.
    /// </summary>
    public class UploadCashInOut : InterfaceWorkerBase
    {
        private DateTime bussDate1;
        private string dayend_performed;

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            processFileReturn(a_file, a_sysdate, a_importInfo);
        }

        /// <summary>
        /// Loads the file in the layout that the profile's action_code names (MDB_BS, GARTEVO, S2B;
        /// any other is a plain fixed-length file) and returns the number of rows stored.
        /// </summary>
        public override int processFileReturn(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            switch ((a_importInfo.action_code ?? "").ToUpper())
            {
                case "MDB_BS": return processFixLength_MDB_BS(a_file, a_sysdate, a_importInfo);
                case "GARTEVO": return processFundTransferGARTEVO(a_file, a_sysdate, a_importInfo);
                case "S2B": return processS2BBatchPayment(a_file, a_sysdate, a_importInfo);
                default: return processFixLength(a_file, a_sysdate, a_importInfo);
            }
        }

        /// <summary>
        /// Holds one fixed-length layout: the part names, the raw lines, the sections built from
        /// them, and the lines that could not be placed.
        /// </summary>
        public class FixLengthSection
        {
            public string[] parts;
            public string[] lines;
            /// <summary>
            /// Starts as an empty string rather than null, so output can be appended without a null
            /// check.
            /// </summary>
            public string outputString = "";
            /// <summary>
            /// Created empty, so sections can be added as soon as the object exists.
            /// </summary>
            public List<Section> sectionList = new List<Section>();
            public List<string> errorLines;

            public FixLengthSection(string partString, string[] fileLines, string outputString)
            {
                parts = partString.Split(',');
                lines = fileLines;
                this.outputString = outputString;
                errorLines = new List<string>();
                // a line of the first part starts a section; lines before the first section are errors
                foreach (string line in fileLines)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    if (line.StartsWith(parts[0]))
                    {
                        sectionList.Add(new Section(parts));
                    }
                    if (sectionList.Count == 0)
                    {
                        errorLines.Add(line);
                    }
                    else
                    {
                        sectionList[sectionList.Count - 1].AddRecord(line);
                    }
                }
            }
        }

        /// <summary>
        /// A group of records that share one part layout. partDict maps each part name to a list of
        /// values.
        /// </summary>
        public class Section
        {
            public string[] parts;
            public Dictionary<string, List<string>> partDict;
            public List<string> lines;
            public List<string> otherParts;

            public Section(string[] partNames)
            {
                parts = partNames;
                partDict = new Dictionary<string, List<string>>();
                foreach (string part in partNames)
                {
                    partDict[part] = new List<string>();
                }
                lines = new List<string>();
                otherParts = new List<string>();
            }

            /// <summary>
            /// Adds the line to the part it starts with, or to otherParts when it starts with none.
            /// </summary>
            public void AddRecord(string line)
            {
                lines.Add(line);
                foreach (string part in parts)
                {
                    if (line.StartsWith(part))
                    {
                        partDict[part].Add(line);
                        return;
                    }
                }
                otherParts.Add(line);
            }
        }

        private int processFixLength_MDB_BS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return processFixLength(a_file, a_sysdate, a_importInfo);
        }

        /// <summary>
        /// Stores one row a record of the file's last part (the profile's column_defination names
        /// the parts, in order, through its fields' sections); a field of an earlier part is taken
        /// from that part's first line in the record's section. Returns the number of rows stored.
        /// </summary>
        private int processFixLength(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            FixLengthUploadParam param = new FixLengthUploadParam(a_importInfo.column_defination);
            List<string> partNames = new List<string>();
            DataTable table = new DataTable();
            foreach (string key in param.paramDict.Keys)
            {
                if (!partNames.Contains(param.GetSection(key)))
                {
                    partNames.Add(param.GetSection(key));
                }
                table.Columns.Add(key);
            }
            FixLengthSection layout = new FixLengthSection(string.Join(",", partNames), File.ReadAllLines(a_file), "");
            string recordPart = partNames[partNames.Count - 1];
            foreach (Section section in layout.sectionList)
            {
                foreach (string line in section.partDict[recordPart])
                {
                    DataRow row = table.NewRow();
                    foreach (string key in param.paramDict.Keys)
                    {
                        string source = param.GetSection(key) == recordPart ? line : section.partDict[param.GetSection(key)].FirstOrDefault() ?? "";
                        int from = Math.Min(param.GetFrom(key) - 1, source.Length);
                        row[key] = source.Substring(from, Math.Min(param.GetTo(key), source.Length) - from).Trim();
                    }
                    table.Rows.Add(row);
                }
            }
            if (layout.errorLines.Count > 0)
            {
                WriteFileErrorLog(layout.errorLines.Count + " lines of " + Path.GetFileName(a_file) + " are in no section", EventLogEntryType.Warning);
            }
            return dbEngine.bulkCopyData(table, a_importInfo.upload_table_name);
        }

        private int processFundTransferGARTEVO(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return processFixLength(a_file, a_sysdate, a_importInfo);
        }

        private int processS2BBatchPayment(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return processFixLength(a_file, a_sysdate, a_importInfo);
        }

        /// <summary>
        /// Parsed form of a fixed-length upload parameter string. The original text is kept beside
        /// the parsed key/value pairs. Each field is written field=part,from,to; fields are
        /// separated by ';' or line breaks.
        /// </summary>
        public class FixLengthUploadParam
        {
            /// <summary>
            /// Created empty. Reading a key that was never added through the indexer throws
            /// KeyNotFoundException.
            /// </summary>
            public Dictionary<string, string> paramDict = new Dictionary<string, string>();
            /// <summary>
            /// Starts as an empty string rather than null, so it can be written out unchanged.
            /// </summary>
            public string originalString = "";

            public FixLengthUploadParam(string s)
            {
                originalString = s;
                foreach (string item in s.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (item.Contains("="))
                    {
                        paramDict[item.Substring(0, item.IndexOf('=')).Trim()] = item.Substring(item.IndexOf('=') + 1).Trim();
                    }
                }
            }

            /// <summary>The part (record type) the field is in.</summary>
            public string GetSection(string key)
            {
                return paramDict[key].Split(',')[0].Trim();
            }

            /// <summary>The field's first position in its line, counted from 1.</summary>
            public int GetFrom(string key)
            {
                return int.Parse(paramDict[key].Split(',')[1].Trim());
            }

            /// <summary>The field's last position in its line (included).</summary>
            public int GetTo(string key)
            {
                return int.Parse(paramDict[key].Split(',')[2].Trim());
            }
        }
    }
}
