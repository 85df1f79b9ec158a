using System;
using System.Runtime.CompilerServices;
using lib.data;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Import worker for client-identifier files. Results, full images, mappings and client types
    /// each have their own private handler.
    /// </summary>
    public class UploadBCAN : InterfaceWorkerBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processResult(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processFullImage(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processMappingFromBOS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processClientType(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
        }

        /// <summary>
        /// The zip_format argument is passed in separately from the path, so the archive layout is
        /// given by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void parseBCANAffiliate(string type, string path, string zip_format)
        {
        }
    }
}
