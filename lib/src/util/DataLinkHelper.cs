using System.IO;

namespace lib.util
{
    /// <summary>OLE DB data-link strings by which the database side reads an uploaded file.</summary>
    public static class DataLinkHelper
    {
        /// <summary>The provider string of the upload file a_file, whose first line is a header.</summary>
        public static string getUploadProvClsNameString(string a_file)
        {
            return getUploadProvClsNameString(a_file, 1);
        }

        /// <summary>
        /// The provider string of the upload file a_file (a spreadsheet or a text file, by its
        /// extension) with a_headerRows header lines (HDR=YES when there are any).
        /// </summary>
        public static string getUploadProvClsNameString(string a_file, int a_headerRows)
        {
            string l_path = Path.GetFullPath(a_file);
            string l_ext = Path.GetExtension(l_path).ToLowerInvariant();
            string l_kind = l_ext == ".xlsx" ? "Excel 12.0 Xml" : l_ext == ".xls" ? "Excel 8.0" : "Text";
            return "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + l_path
                + ";Extended Properties=\"" + l_kind + ";HDR=" + (a_headerRows > 0 ? "YES" : "NO") + "\"";
        }
    }
}
