/*
 * Loads an upload table entirely on the database side: it truncates the table, then inserts every
 * row read from a bracketed source built from the import parameters, with sequence, time, file
 * name and user placed in front, and finally runs the calc batch if one is set. initSetting fills
 * the shared fields that processInSQL uses, so it has to run first.
 */
using System;
using System.Security.AccessControl;
using lib.common;
using lib.data;
using lib.info;
using lib.service;
using lib.util;

namespace lib.interfaceFile
{
    public class UploadInSqlInterface : InterfaceWorkerBase
    {
        //Add interface dependent properties here
        FormulaCalcCommon calc = new FormulaCalcCommon();

        string l_upload_table_name;
        string l_user;
        string l_seq;
        string l_query;
        string l_provider;
        string l_provstr;
        string l_sheet_query;
        DateTime l_time;

        private void initSetting(ParameterRow a_importInfo)
        {
            l_upload_table_name = a_importInfo.upload_table_name;
            l_user = this.dbEngine.getEnv("LIB_user_name");
            l_time = DateTime.Now;
            // The sequence name is seq_ plus the last two characters of the table name, so
            // upload_ab uses seq_ab; a name shorter than two characters makes Substring throw.
            l_seq = this.dbEngine.getCurrentSeq("seq_" + l_upload_table_name.Substring(l_upload_table_name.Length - 2), 0);
            l_query = "TRUNCATE TABLE " + l_upload_table_name + " ";
            l_provider = "SQLOLEDB.1";
            l_provstr = "Data source=" + this.dbEngine.m_connection.DataSource + ";Initial Catalog=" + pubProgInfo.dbName + ";Integrated Security=SSPI";
            // The source text is from_path, '|', action_code followed by '$', '|', then
            // column_seperator joined directly to the table name.
            l_sheet_query = a_importInfo.from_path + "|" + a_importInfo.action_code + "$" + "|"
            + a_importInfo.column_seperator + l_upload_table_name;
        }

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            initSetting(a_importInfo);
            processInSQL(a_file, a_sysdate, a_importInfo);
        }

        public void processInSQL(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            dbEngine.executeNonQueryStatement(l_query, dbEngine.createParameterList());
            // l_query is overwritten with the INSERT once the TRUNCATE has run, so a second
            // processInSQL call without initSetting would insert again without truncating. The
            // four leading values come before *, so the upload table must start with those four
            // columns followed by the source columns.
            l_query = "INSERT INTO " + l_upload_table_name + " SELECT " + l_seq + ", "
            + dbEngine.toSqlValue(l_time) + ", " + dbEngine.toSqlValue(a_file) + ", "
            + dbEngine.toSqlValue(l_user) + ", * FROM [" + this.l_sheet_query + "]" ;

            dbEngine.executeNonQueryStatement(l_query, dbEngine.createParameterList());
            if (!string.IsNullOrEmpty(a_importInfo.calc_batch))
                calc.runProc(a_sysdate, a_importInfo.calc_batch);
        }

    }
}
