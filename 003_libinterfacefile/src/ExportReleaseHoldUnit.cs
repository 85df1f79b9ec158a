using System;
using System.IO;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.query;

namespace lib.interfaceFile
{
    public class ExportReleaseHoldUnit : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            //Add your code here
            return null;
        }
    }
}
