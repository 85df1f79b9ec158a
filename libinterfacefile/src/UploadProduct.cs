/*
 * Loads a product or trade upload file into its configured upload table. processFile reads the
 * file into a table shaped by the import profile's record definitions and stops with a warning if
 * no rows came back. Otherwise it picks one handler by the import's name and runs it only when
 * checkUploadColumn accepts the table's columns. Each handler bulk-copies the table, as read, into
 * importInfo.upload_table_name. The success message is written after the dispatch whenever the
 * file had rows, whether or not a handler matched or the column check passed.
 */
using System;
using System.Data;
using System.IO;

using lib.data;
using lib.util;
using System.Text;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using System.Linq;
using lib.service;
using System.Data.OleDb;
using System.Collections;
using System.Diagnostics;
using System.Data.SqlClient;


namespace lib.interfacefile
{
    public class UploadProduct : InterfaceWorkerBase
    {
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // The schema comes from the record definitions of the import profile, so the handlers
            // receive columns as configured there.
            DataTable upload = getTableWithSchema(a_file, a_importInfo.Profile.RecordInfo);

            // An empty file logs UPLOAD_FILE_NO_ROWS with its message as a warning and returns
            // before any handler runs or any success message is written.
            if (upload.Rows.Count <= 0)
            {
                WriteFileErrorLog(ExceptionCode.UPLOAD_FILE_NO_ROWS.ToString() + " " + ExceptionCode.ExceptionCodeMsg(ExceptionCode.UPLOAD_FILE_NO_ROWS), System.Diagnostics.EventLogEntryType.Warning);
                return;
            }

            // The chain is else-if, so at most one handler runs, and names are compared exactly,
            // case included.
            if (a_importInfo.Name == "FileSecurityContractInfo")
            {
                // The false argument is passed to every column check in this chain.
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                {
                    processGARVANEXProductMaster(upload, a_file, a_sysdate, a_importInfo);
                }
            }
            else if (a_importInfo.Name == "FileSecurityContractInfoMEGA")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processTWProdMasterMEGA(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileSecurityContractInfoSelbedor")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processSelbedorUSProdMaster(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileSecurityContractInfoGARTEVO")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processGARTEVO(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileHKExSysCode")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processHKEXStockMaster(upload, a_file, a_sysdate, a_importInfo, false);
            }
            else if (a_importInfo.Name == "FileHKExSysCodeGARTEVO")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processHKEXStockMaster(upload, a_file, a_sysdate, a_importInfo, true);
            }
            else if (a_importInfo.Interface_Name == "UploadDORTATORTradeWeb")
            {
                // This branch tests Interface_Name rather than Name, and it is reached only when
                // Name fails every earlier test.
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processDortatorTrade(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileSecurityContractInfoUS")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processUSProdMaster(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileIB_VentureActivity" || a_importInfo.Name == "FileIB_IndexOption")
            {
                // FileIB_VentureActivity and FileIB_IndexOption share processIBUSXml.
                // FileIB_IndexOptionHKEX is a different exact string, so it goes to processIBXml
                // below.
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processIBUSXml(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileIB_IndexOptionHKEX")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processIBXml(upload, a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.Name == "FileSecurityContractInfoPelvodex")
            {
                if (checkUploadColumn(upload, a_file, a_importInfo, false))
                    processPelvodexCSV(upload, a_file, a_sysdate, a_importInfo);
            }

            StringBuilder logMsg = new StringBuilder();
            logMsg.Append("File ");
            logMsg.Append(Path.GetFileName(a_file));
            logMsg.Append(" parsed successfully");

            // The same text goes to the event log as Information and to the log file.
            WriteEventLogEntry(logMsg.ToString(), System.Diagnostics.EventLogEntryType.Information);
            WriteLogFile(logMsg.ToString());
        }

        private void processGARVANEXProductMaster(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Copies the rows as read, with no mapping. Every handler below, through
            // processPelvodexCSV, does the same copy for its own file type.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processTWProdMasterMEGA(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processSelbedorUSProdMaster(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processGARTEVO(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Runs for FileSecurityContractInfoGARTEVO. FileHKExSysCodeGARTEVO goes through
            // processHKEXStockMaster with the flag set instead.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        /// <summary>
        /// a_isNew is true only for the GARTEVO stock-master file.
        /// </summary>
        private void processHKEXStockMaster(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo, bool a_isNew)
        {
            // Runs for both FileHKExSysCode and FileHKExSysCodeGARTEVO.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processDortatorTrade(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Reached through the Interface_Name branch of processFile.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processUSProdMaster(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Runs for FileSecurityContractInfoUS. FileSecurityContractInfoSelbedor has its own
            // handler above.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processIBUSXml(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Shared by FileIB_VentureActivity and FileIB_IndexOption.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private void processIBXml(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Runs only for FileIB_IndexOptionHKEX.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private IDictionary loadIBXmlConfig(string a_config_path)
        {


            return null;
        }

        private IDictionary loadIBLotSizeMap()
        {

            return null;
        }

        private IDictionary loadIBPriceSpreadCodeMap()
        {

            return null;
        }

        private IDictionary loadIBVenturesMap()
        {

            return null;
        }


        private string mapIBVentureToExchange(IDictionary a_IB_ventures_map, string a_venture)
        {

            return null;
        }


        private int mapIBLotSize(IDictionary a_IB_lot_size_map, string a_size_increment_rule)
        {

            return 0;
        }


        private string mapIBPriceSpreadCode(IDictionary a_IB_price_spread_map, string a_price_increment_rule)
        {

            return null;
        }

        private void processPelvodexCSV(DataTable a_upload, string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            // Runs only for FileSecurityContractInfoPelvodex.
            dbEngine.bulkCopyData(a_upload, a_importInfo.upload_table_name);
        }

        private object prepareDateTime(DateTime inputDateTime)
        {
            return null;
        }
    }
}
