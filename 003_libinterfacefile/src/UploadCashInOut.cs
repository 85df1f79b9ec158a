using System;
using System.Collections.Concurrent;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using lib.data;
using lib.report;
using lib.service;
using lib.util;
using Newtonsoft.Json;
using System.Timers;
using System.Collections.Generic;
using lib.util.bcan;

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
        /// <summary>
        /// Database handle starts as null, so it has to be set before any query runs.
        /// </summary>

        private DateTime bussDate1;
        private string dayend_performed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int processFileReturn(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Returns zero, so a caller reading this count sees no rows handled.
            return 0;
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

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FixLengthSection(string partString, string[] ls, string outputString)
            {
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

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Section(string[] p)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddRecord(string line)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int processFixLength_MDB_BS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int processFixLength(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int processFundTransferGARTEVO(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int processS2BBatchPayment(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            return 0;
        }

        /// <summary>
        /// Parsed form of a fixed-length upload parameter string. The original text is kept beside
        /// the parsed key/value pairs.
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

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FixLengthUploadParam(string s)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetSection(string key)
            {
                return default(string);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetFrom(string key)
            {
                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetTo(string key)
            {
                return 0;
            }
        }
    }
}
