/*
 * Copies the first sheet of an Excel file into the profile's upload table. processFile delegates
 * to processbankaccep, which reads the sheet into the l_excel field through ExcelUtil and then
 * bulk copies that table, as read, under upload_table_name. The file's columns reach the database
 * without any mapping in this class.
 */
using lib.business;
using lib.data;
using lib.service;
using lib.util;
using System;
using System.Data;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography;

namespace lib.interfacefile
{
    class UploadProductBankAccep : InterfaceWorkerBase
    {
        private string l_user;
        private string l_site;
        private string l_upload_type;
        private string l_upload_tables;
        private string[] ls_banklist;
        private int l_start_row;
        private DateTime l_time;
        DataTable l_excel = new DataTable();


        int cols;
        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {

          processbankaccep(a_file, a_sysdate, a_importInfo);
        }

        private void processbankaccep(string a_file, DateTime a_sysdate, ParameterRow a_importInfo) {
           l_upload_tables = a_importInfo.upload_table_name;
           ExcelUtil.readFirstSheetExcelFile(ref l_excel, a_file, false);
           dbEngine.bulkCopyData(l_excel, l_upload_tables);
        }
    }
}
