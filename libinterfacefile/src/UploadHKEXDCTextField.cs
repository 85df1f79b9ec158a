/*
 * Updates trader references through proc_Sub_Update_TraderRef_HKEX, passing the uploaded file's
 * name, a provider string and the fixed name Locate.
 */
using System;

using lib.data;
using lib.service;
using lib.util;
using lib.info;
using lib.common;

#pragma warning disable IDE1006
namespace lib.interfaceFile
{
    public class UploadHKEXDCTextField : InterfaceWorkerBase
    {
        //Add interface dependent properties here

        public override void processFile(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            process_trader_id_csv(a_file, a_sysdate, a_importInfo);
        }

        public void process_trader_id_csv(string a_file, DateTime a_sysdate, ParameterRow a_importInfo)
        {
            //Add your code here
            var providerStr = DataLinkHelper.getUploadProvClsNameString(
                a_importInfo.from_path + "HKEXDCTradeIDListV2.0.csv", 0);
            // The provider string is built from the fixed file HKEXDCTradeIDListV2.0.csv under
            // from_path, not from a_file; a_file goes only into @p_filename.
            dbEngine.executeProcedure("proc_Sub_Update_TraderRef_HKEX",
                dbEngine.createParameter("@p_filename", a_file),
                dbEngine.createParameter("@p_url", providerStr),
                dbEngine.createParameter("@p_spec_BIname", "Locate"));
        }

        public ParameterRow getParamRow()
        {
            // Returns this interface's UPLOAD row from Params_UploadExportFile.
            return dbEngine.qerySingleDataParameter("select * from Params_UploadExportFile where type = 'UPLOAD' and interface_id = 'UploadHKEXDCTextField'", dbEngine.createParameterList());
        }
    }
}
