/*
 * Loads cash hold and cash hold release files and hands them to prc_upd_CashHold. processFile
 * picks the routine from action_code: BOS imports a hold file with release flag N, RBOS a
 * pipe-separated release file with flag Y, and any other code does nothing. Each routine reads the
 * current sequence, skips the file when _isFileAlreadyImported reports it loaded, and otherwise
 * imports all rows into the upload table before calling the procedure.
 */
using System;

using lib.common;
using lib.data;
using lib.service;
using lib.util;
using lib.info;
namespace lib.interfaceFile
{
    public class UploadCashHold : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            //Add your code here
            if (a_importInfo.action_code.ToUpper() == "BOS")
            {
                // The code is upper-cased before the test, so bos and Bos match too; a null
                // action_code throws NullReferenceException.
                processCashHoldBOS(a_file, a_sysdate, a_importInfo);
            }
            else if (a_importInfo.action_code.ToUpper()== "RBOS")
            {
                processReleaseCashHoldBOS(a_file, a_sysdate, a_importInfo);
            }
        }

        private void processCashHoldBOS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            //Add your code here
            var l_seq = 0;
            // getCurrentSeq returns text, parsed to int; the same value goes to both p_Seq and
            // p_Run_Id.
            l_seq = int.Parse(dbEngine.getCurrentSeq("seq_cash_hold", 0));

            var csv = new CSVUtil();
            // The hold file is read with an empty separator, while the release file below uses
            // '|'.
            csv.setColumnSeperator("");
            csv.import_file = a_importInfo.from_path + a_file;
            csv.import_table = a_importInfo.upload_table_name;
            csv.colDefinition = a_importInfo.column_defination;
            csv.setHeaderLine(a_importInfo.header_line);
            var colnames = new string[] { "client_id",
                "cash_client_acc_id",
                "cash_acc_id",
                "trade_date",
                "trade_nbr",
                "credit_acc",
                "credit_ccy",
                "credit_amt",
                "debit_acc",
                "debit_ccy",
                "debit_amt",
                "upload_file" };
            // The duplicate check and the procedure both receive the string
            // DataLinkHelper.getUploadProvClsNameString builds from a_file, so a file counts as
            // loaded under that same string; colnames lists the hold row columns for the check.
            var already_imported = _isFileAlreadyImported(dbEngine, DataLinkHelper.getUploadProvClsNameString(a_file), colnames);
            if (!already_imported)
            {
                // The import must finish before the procedure runs, since prc_upd_CashHold is
                // handed only the file string, sequence and flag.
                csv.importAllToTable();

                dbEngine.executeProcedure("prc_upd_CashHold",
                    dbEngine.createParameter("p_File_name", DataLinkHelper.getUploadProvClsNameString(a_file)),
                    dbEngine.createParameter("p_Release_Ind", "N"),
                    dbEngine.createParameter("p_Seq", l_seq),
                    dbEngine.createParameter("p_Run_Id", l_seq));
            }
        }

        private void processReleaseCashHoldBOS(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            var l_seq = 0;
            // Release runs take their number from seq_cash_release_hold, not seq_cash_hold.
            l_seq = int.Parse(dbEngine.getCurrentSeq("seq_cash_release_hold", 0));

            var csv = new CSVUtil();
            csv.setColumnSeperator("|");
            csv.import_file = a_importInfo.from_path + a_file;
            csv.import_table = a_importInfo.upload_table_name;
            csv.colDefinition = a_importInfo.column_defination;
            csv.setHeaderLine(a_importInfo.header_line);
            var colnames = new string[] { 
                 "trade_date",
                 "settle_date",
                 "trade_nbr",
                 "control_acct",
                 "cash_acc_no",
                 "amt",
                 "buy_sell",
                 "upload_file" };
            var already_imported = _isFileAlreadyImported(dbEngine, DataLinkHelper.getUploadProvClsNameString(a_file), colnames);
            if (!already_imported)
            {
                csv.importAllToTable();

                // The same procedure as the hold run, with p_Release_Ind set to Y.
                dbEngine.executeProcedure("prc_upd_CashHold",
                    dbEngine.createParameter("p_File_name", DataLinkHelper.getUploadProvClsNameString(a_file)),
                    dbEngine.createParameter("p_Release_Ind", "Y"),
                    dbEngine.createParameter("p_Seq", l_seq),
                    dbEngine.createParameter("p_Run_Id", l_seq));
            }
        }
    }
}
