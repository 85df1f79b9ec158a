using lib.service;
using lib.util;
using System;
using lib.data;
using lib.bo;
using lib.info;
using System.Xml.Serialization;

namespace lib.interfacefile
{
    /// <summary>
    /// Import worker for IPO allotment files, run through the shared processFile entry point of
    /// InterfaceWorkerBase.
    /// </summary>
    public class UploadIPOAllotment : InterfaceWorkerBase
    {
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
        }
    }
}
