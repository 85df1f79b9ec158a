using System;
using System.IO;
using System.Data;

using lib.data;
using lib.util;
using lib.service;

namespace lib.interfaceFile
{
    /// <summary>
    /// Imports option auto-exercise data into closing-price and exercise-series tables.
    /// </summary>
    public class AutoExercise : IInterfaceFile
    {
        private string processFile = string.Empty;
        private ParameterRow importInfo = null;
        private FileInfo _fileInfo = null;
        public FileInfo fileInfo
        {
            get { return _fileInfo; }
            set
            {
                _fileInfo = value;
            }
        }

        System.DateTime sysdate;
        private string currentLogonUser = "";

        public AutoExercise(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {

        }

        public DataSet parseFile(string filename)
        {
            return null;
        }

        public int process()
        {
            return 0;
        }

        /// <summary>
        /// Fills both given tables from one TP013 file, stamping each row with a_create_time.
        /// </summary>
        public void parseTP013(DataTable dtUnderlyingClosingPrice, DataTable dtExerciseSeries, string fileName, System.DateTime a_create_time)
        {
        }
    }
}
