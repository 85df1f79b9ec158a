using System;
using System.IO;
using lib.service;
using lib.data;
using lib.util;
using lib.info;
using System.Windows.Forms;
using lib.common;
using System.Security.Policy;

namespace lib.interfaceFile
{
    public class CSVUploadCaccTranBal : IInterfaceFile
    {
        //Add interface dependent properties here
        string processFile;
        ParameterRow importInfo;
        string currentLogonUser;
        DateTime sysdate;
        DateTime bussDate;

        public FileInfo fileInfo { get; set; }

        public CSVUploadCaccTranBal(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            //Add constructor functions here
        }

        public int process()
        {
            return 0;
        }
    }
}
