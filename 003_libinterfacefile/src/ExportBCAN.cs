using System;
using System.IO;
using System.Runtime.CompilerServices;
using lib.data;
using lib.report;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    /// <summary>
    /// Export worker for client-identifier files. Report output can be plain or have affiliates
    /// merged in.
    /// </summary>
    public class ExportBCAN : InterfaceWorkerBase
    {
        private IReportService report = null;

        /// <summary>
        /// getStream
        /// 輸出 BCAN Report
        /// </summary>
        /// <param name="a_file">file name, ex: 10001_201009</param>
        /// <param name="a_sysdate">system date time</param>
        /// <param name="a_exportInfo">export control data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MemoryStream getStream(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo)
        {
            return default(MemoryStream);
        }

        #region ExportFunctionBCAN
        /// <summary>
        /// When a_merge_affiliate is true, affiliate records are written into the same stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportBCANMAPP(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream, bool a_merge_affiliate)
        {
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportPELVODEX(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportClientType(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream)
        {
        }

        /// <summary>
        /// Fixed-width field of a_byte_length bytes. The three-argument overload adds a choice of
        /// padding side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getString(Object a_input, int a_byte_length)
        {
            return default(string);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportToZip(string sourcefile_path, string destinationfile_path)
        {
        }

        /// <summary>
        /// With a_pad_left set, padding goes before the value, for right-aligned fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getString(Object a_input, int a_byte_length, bool a_pad_left)
        {
            return default(string);
        }

        /// <summary>
        /// Rewrites the record number inside a line that is already formatted, so renumbering after
        /// a merge keeps every other field as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string replaceRecno(string a_line, int a_new_recno)
        {
            return default(string);
        }
    }
}
