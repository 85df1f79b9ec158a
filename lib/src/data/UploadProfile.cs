using System.Data;
using lib.service;

namespace lib.data
{
    /// <summary>
    /// The record definitions of an upload profile: one row a field of the file, in file order,
    /// from Params_UploadRecordInfo (interface_id, seq, field_name).
    /// </summary>
    public class UploadProfile
    {
        private readonly ParameterRow l_importInfo;
        private DataTable l_recordInfo;

        public UploadProfile(ParameterRow a_importInfo) { l_importInfo = a_importInfo; }

        public DataTable RecordInfo
        {
            get
            {
                if (l_recordInfo == null)
                {
                    IDBEngine l_engine = ObjectRepository.getServerService(ServiceNames.DB_ENGINE) as IDBEngine;
                    var l_params = l_engine.createParameterList();
                    l_params.Add(l_engine.createParameter("interface_id", l_importInfo.get("interface_id")));
                    l_recordInfo = l_engine.qeryDataTable("SELECT seq, field_name FROM Params_UploadRecordInfo WHERE interface_id = @interface_id ORDER BY seq", l_params);
                }
                return l_recordInfo;
            }
        }
    }
}
