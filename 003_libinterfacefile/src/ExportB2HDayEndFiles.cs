using lib.data;
using lib.service;
using lib.util;
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using GemBox.Spreadsheet;

namespace lib.interfaceFile {
    /// <summary>
    /// Builds the B2H day-end export files into a memory stream, with the option to zip them.
    /// </summary>
    public class ExportB2HDayEndFiles : InterfaceWorkerBase {
        IReportService report;

        public override MemoryStream getStream(String a_file, DateTime a_sysdate, ParameterRow a_exportInfo) {
            return null;
        }

        /// <summary>
        /// exportB2HCCYRef
        /// </summary>
        /// <param name="a_file"></param>
        /// <param name="a_sysdate"></param>
        /// <param name="a_exportInfo"></param>
        /// <param name="a_stream"></param>
        private void exportB2HCCYRef(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {

        }

        private void exportB2HTrades(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {

        }
        private void exportPELVODEX(string a_file, DateTime a_sysdate, ParameterRow a_exportInfo, MemoryStream a_stream) {

        }

        /// <summary>
        /// Two-argument form; the three-argument overload also lets the caller choose whether to
        /// pad on the left.
        /// </summary>
        private string getString(object a_input, int a_byte_length) {
            return null;
        }

        //zip a file
        private void exportToZip(string sourcefile_path, string destinationfile_path) {

        }

        /// <summary>
        /// Fits a value into a fixed byte length, padding on the left when a_pad_left is set.
        /// </summary>
        private string getString(object a_input, int a_byte_length, bool a_pad_left) {

            return null;

        }

        /// <summary>
        /// Rewrites the record number inside an already built line so lines can be renumbered.
        /// </summary>
        private string replaceRecno(string a_line, int a_new_recno) {
            return null;
        }
    }
}
