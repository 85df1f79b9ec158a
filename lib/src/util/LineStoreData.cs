using System.Data;
using System.Text;

namespace lib.util
{
    /// <summary>A fixed-width line built from its fields, in order.</summary>
    public class LineStoreData
    {
        private readonly IFormatItem[] l_items;

        public LineStoreData(IFormatItem[] a_items)
        {
            l_items = a_items ?? new IFormatItem[0];
        }

        /// <summary>Puts the line (every field's text, one after the other) in the row's first column.</summary>
        public void fillUploadLineData(DataRow a_row)
        {
            StringBuilder l_line = new StringBuilder();
            foreach (IFormatItem l_item in l_items)
            {
                if (l_item != null)
                {
                    l_line.Append(l_item.formatText());
                }
            }
            a_row[0] = l_line.ToString();
        }
    }
}
