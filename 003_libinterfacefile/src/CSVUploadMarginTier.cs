using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;
using Newtonsoft.Json;
using lib.service.impl;

namespace lib.interfaceFile
{
    /// <summary>
    /// This part is for upload margin tier value from CSV
    /// This class process the csv file, and check available or not.
    /// </summary>
    public class CSVUploadMarginTier : IInterfaceFile
    {
        private string processFile;
        private ParameterRow importInfo = null;

        private FileInfo fileInfoValue;
        /// <summary>
        /// Both dates default to the time the object is created, so they keep that value unless the
        /// constructor sets them.
        /// </summary>
        private DateTime bussDate = DateTime.Now;
        private DateTime createTime = DateTime.Now;
        /// <summary>
        /// This is a literal default string, not a user name looked up from the settings.
        /// </summary>
        private string createUser = "LOGON_USER";

        public FileInfo fileInfo
        {
           [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fileInfoValue;
            }

           [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
       }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CSVUploadMarginTier(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// The parameter has the same name as the processFile field and hides it inside this
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable processCSV(string processFile)
        {
            return default(DataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int process()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterRow getParamRow()
        {
            return default(ParameterRow);
        }
    }
}
