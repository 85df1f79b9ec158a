/*
 * Opens an xlsx package read-only through NPOI's OPC layer and reads the workbook part once, for
 * the sheet relationship ids and the 1904 date flag. It reads the styles part once as well, to
 * learn which cell formats are dates. setWorkingSheet streams one sheet's XML and turns each
 * non-empty cell into a string, double, DateTime or bool. It stores these in a dictionary keyed by
 * row and column, together with the sheet's last row, and the getCell methods read only that
 * dictionary. stopReader closes the package and clears the read data, after which setWorkingSheet
 * and every getter throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NPOI.OpenXml4Net.OPC;
using NPOI.SS.UserModel;

namespace lib.managedXLSX
{
    /// <summary>
    /// Reads an xlsx workbook cell by cell, straight from its XML parts (the package is opened
    /// through NPOI's OPC layer, read-only). One sheet at a time is the working sheet
    /// (setWorkingSheet, zero-based); its cells are addressed by 1-based row and column. A value is
    /// a string, a double, a DateTime (a number in a date format) or a bool; an empty cell has
    /// none (null).
    /// The workbook's shared strings (the text of most string cells) are loaded once and kept for
    /// every sheet; after disableSharedStrings they are loaded for each sheet as it is read and let
    /// go as soon as its cells have their text, so that no string table stays in memory.
    /// </summary>
    public class XlsxFile
    {
        /// <summary>
        /// Relationship types looked up on the workbook part to find its shared-strings and styles
        /// parts.
        /// </summary>
        private const string REL_SHARED_STRINGS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
        private const string REL_STYLES = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";

        private OPCPackage l_package;
        private PackagePart l_workbookPart;
        /// <summary>
        /// Relationship id of each sheet in workbook order; the position of an id in this list is
        /// the index setWorkingSheet takes.
        /// </summary>
        private readonly List<string> l_sheetIds = new List<string>();
        /// <summary>
        /// When set, serial numbers count from the 1904 epoch when they are turned into dates.
        /// </summary>
        private bool l_date1904 = false;
        /// <summary>
        /// One entry for each cellXfs style, in order, true when its number format is a date; a
        /// cell's s attribute indexes this list.
        /// </summary>
        private readonly List<bool> l_dateStyles = new List<bool>();
        private bool l_keepSharedStrings = true;
        /// <summary>
        /// Stays null until a shared-string cell needs the table.
        /// </summary>
        private List<string> l_sharedStrings;
        /// <summary>
        /// Cells of the working sheet that had a value, keyed by key(row, column).
        /// </summary>
        private Dictionary<long, object> l_cells;

        public XlsxFile(string a_path)
        {
            l_package = OPCPackage.Open(a_path, PackageAccess.READ);
            // The workbook part is the target of the package's first core-document relationship.
            l_workbookPart = l_package.GetPart(l_package.GetRelationshipsByType(PackageRelationshipTypes.CORE_DOCUMENT).GetRelationship(0));
            XDocument l_workbook = load(l_workbookPart);
            foreach (XElement l_element in l_workbook.Descendants())
            {
                if (l_element.Name.LocalName == "sheet")
                {
                    // Takes the namespaced id attribute, which is the sheet's relationship id; the
                    // namespace test passes over any unprefixed attribute named id.
                    l_sheetIds.Add((string)l_element.Attributes().FirstOrDefault(a => a.Name.LocalName == "id" && a.Name.Namespace != XNamespace.None));
                }
                else if (l_element.Name.LocalName == "workbookPr")
                {
                    string l_1904 = (string)l_element.Attribute("date1904");
                    // Either 1 or true turns on the 1904 system; an absent attribute leaves the
                    // 1900 system.
                    l_date1904 = l_1904 == "1" || l_1904 == "true";
                }
            }
            WorkbookInfo = new WorkbookInfo(l_sheetIds.Count);
            // Styles are read once here, so the numbers of every sheet are typed against the same
            // date-format table.
            loadDateStyles();
        }

        public WorkbookInfo WorkbookInfo { get; private set; }

        /// <summary>The working sheet's extent; null until a sheet is chosen.</summary>
        public WorksheetDimension WorkingWorksheetDimension { get; private set; }

        /// <summary>Keeps no shared-string table between sheets (see the class summary).</summary>
        public void disableSharedStrings()
        {
            l_keepSharedStrings = false;
            l_sharedStrings = null;
        }

        /// <summary>Reads the sheet at the zero-based position a_index and makes it the working sheet.</summary>
        public void setWorkingSheet(int a_index)
        {
            // stopReader nulls the package, so any sheet read after it is refused.
            if (l_package == null)
            {
                throw new InvalidOperationException("the reader is stopped");
            }
            if (a_index < 0 || a_index >= l_sheetIds.Count)
            {
                throw new ArgumentOutOfRangeException("a_index", a_index, "the workbook has " + l_sheetIds.Count + " sheet(s)");
            }
            // Resolves the sheet's relationship id to its worksheet part.
            PackagePart l_sheetPart = l_workbookPart.GetRelatedPart(l_workbookPart.GetRelationship(l_sheetIds[a_index]));
            // The cell dictionary is built locally and assigned only at the end, so a sheet that
            // fails to parse leaves the previous working sheet in place.
            Dictionary<long, object> l_cells = new Dictionary<long, object>();
            int l_endRow = 0;
            int l_row = 0;
            int l_column = 0;
            using (Stream l_stream = l_sheetPart.GetInputStream())
            using (XmlReader l_reader = XmlReader.Create(l_stream))
            {
                l_reader.MoveToContent();
                // Every branch must move the reader forward: most call Read, while XNode.ReadFrom
                // consumes a whole c element, so that branch needs no Read.
                while (!l_reader.EOF)
                {
                    if (l_reader.NodeType != XmlNodeType.Element)
                    {
                        l_reader.Read();
                    }
                    else if (l_reader.LocalName == "dimension")
                    {
                        string l_ref = l_reader.GetAttribute("ref") ?? "";
                        int l_at = l_ref.IndexOf(':');
                        // Takes the end of the dimension range, so "A1:D20" gives 20 and a lone
                        // "A1" gives 1; a later cell holding a value can still raise it.
                        l_endRow = Math.Max(l_endRow, rowOf(l_at >= 0 ? l_ref.Substring(l_at + 1) : l_ref));
                        l_reader.Read();
                    }
                    else if (l_reader.LocalName == "row")
                    {
                        string l_r = l_reader.GetAttribute("r");
                        // A row without r is taken to be the row after the previous one.
                        l_row = l_r == null ? l_row + 1 : int.Parse(l_r, CultureInfo.InvariantCulture);
                        // Columns restart for each row, so cells without r fall in columns 1, 2
                        // and so on.
                        l_column = 0;
                        l_reader.Read();
                    }
                    else if (l_reader.LocalName == "c")
                    {
                        XElement l_cell = (XElement)XNode.ReadFrom(l_reader);
                        string l_ref = (string)l_cell.Attribute("r");
                        // A reference such as "AB12" gives column 28; a cell without r follows the
                        // previous cell in its row.
                        l_column = l_ref == null ? l_column + 1 : columnOf(l_ref);
                        object l_value = cellValue(l_cell);
                        // Empty cells are neither stored nor allowed to extend the end row, so
                        // getCellValue returns null for them.
                        if (l_value != null)
                        {
                            l_cells[key(l_row, l_column)] = l_value;
                            l_endRow = Math.Max(l_endRow, l_row);
                        }
                    }
                    else
                    {
                        l_reader.Read();
                    }
                }
            }
            // With sharing disabled, the table filled while reading this sheet is dropped, and the
            // next sheet loads it again.
            if (!l_keepSharedStrings)
            {
                l_sharedStrings = null;
            }
            this.l_cells = l_cells;
            // EndRow is 0 when the sheet has neither a dimension nor any cell with a value.
            WorkingWorksheetDimension = new WorksheetDimension(l_endRow);
        }

        /// <summary>The value of the working sheet's cell (1-based row and column), or null for an empty cell.</summary>
        public object getCellValue(int a_row, int a_column)
        {
            if (l_cells == null)
            {
                throw new InvalidOperationException("no working sheet: call setWorkingSheet first");
            }
            object l_value;
            return l_cells.TryGetValue(key(a_row, a_column), out l_value) ? l_value : null;
        }

        /// <summary>The cell's value as text ("" for an empty cell; numbers and dates in the invariant culture).</summary>
        public string getCellString(int a_row, int a_column)
        {
            return lib.common.SpreadsheetReader.cellText(getCellValue(a_row, a_column));
        }

        /// <summary>The type of the cell's value (System.String, System.Double, System.DateTime, System.Boolean); System.DBNull for an empty cell.</summary>
        public Type getCellType(int a_row, int a_column)
        {
            object l_value = getCellValue(a_row, a_column);
            return l_value == null ? typeof(DBNull) : l_value.GetType();
        }

        /// <summary>Closes the workbook file and lets go of what was read.</summary>
        public void stopReader()
        {
            if (l_package != null)
            {
                // Revert closes the package without writing anything back to the file.
                l_package.Revert();
                l_package = null;
            }
            l_workbookPart = null;
            l_sharedStrings = null;
            l_cells = null;
        }

        private object cellValue(XElement a_cell)
        {
            // A cell without a t attribute is a number.
            string l_type = (string)a_cell.Attribute("t") ?? "n";
            XElement l_v = a_cell.Elements().FirstOrDefault(e => e.Name.LocalName == "v");
            // Inline strings keep their text in an is element rather than in v, so they are
            // handled before the v check.
            if (l_type == "inlineStr")
            {
                XElement l_is = a_cell.Elements().FirstOrDefault(e => e.Name.LocalName == "is");
                return l_is == null ? null : text(l_is);
            }
            // A cell with no v element, such as one that is styled but empty, has no value.
            if (l_v == null)
            {
                return null;
            }
            string l_text = l_v.Value;
            switch (l_type)
            {
                case "s":
                    return sharedString(int.Parse(l_text, CultureInfo.InvariantCulture));
                case "str":
                // Formula string results and error codes are kept as their text.
                case "e":
                    return l_text;
                case "b":
                    return l_text.Trim() == "1" || l_text.Trim() == "true";
                case "d":
                    // A d cell holds ISO 8601 text.
                    return DateTime.Parse(l_text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default:
                    if (l_text.Trim().Length == 0)
                    {
                        // A blank v counts as an empty cell instead of failing to parse.
                        return null;
                    }
                    double l_number = double.Parse(l_text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    string l_style = (string)a_cell.Attribute("s");
                    // A cell with no s attribute uses style 0.
                    int l_styleIndex = l_style == null ? 0 : int.Parse(l_style, CultureInfo.InvariantCulture);
                    // A number becomes a DateTime only when its style is in the table, has a date
                    // format, and the value is a valid Excel date; otherwise it stays a double.
                    if (l_styleIndex < l_dateStyles.Count && l_dateStyles[l_styleIndex] && DateUtil.IsValidExcelDate(l_number))
                    {
                        return DateUtil.GetJavaDate(l_number, l_date1904);
                    }
                    return l_number;
            }
        }

        private string sharedString(int a_index)
        {
            if (l_sharedStrings == null)
            {
                // Loads every si item of every shared-strings part in order, so a cell's index is
                // its position in this list.
                l_sharedStrings = new List<string>();
                foreach (PackageRelationship l_rel in l_workbookPart.GetRelationshipsByType(REL_SHARED_STRINGS))
                {
                    foreach (XElement l_si in load(l_workbookPart.GetRelatedPart(l_rel)).Root.Elements())
                    {
                        if (l_si.Name.LocalName == "si")
                        {
                            l_sharedStrings.Add(text(l_si));
                        }
                    }
                }
            }
            // An index past the end of the table gives null, which makes the cell count as empty.
            return a_index < l_sharedStrings.Count ? l_sharedStrings[a_index] : null;
        }

        private void loadDateStyles()
        {
            foreach (PackageRelationship l_rel in l_workbookPart.GetRelationshipsByType(REL_STYLES))
            {
                XDocument l_styles = load(l_workbookPart.GetRelatedPart(l_rel));
                Dictionary<int, string> l_formats = new Dictionary<int, string>();
                foreach (XElement l_format in l_styles.Descendants().Where(e => e.Name.LocalName == "numFmt"))
                {
                    // Custom formats declared in the styles part, keyed by their id.
                    l_formats[(int)l_format.Attribute("numFmtId")] = (string)l_format.Attribute("formatCode") ?? "";
                }
                XElement l_cellXfs = l_styles.Descendants().FirstOrDefault(e => e.Name.LocalName == "cellXfs");
                if (l_cellXfs == null)
                {
                    // A styles part without cellXfs adds no entries, so style indexes that reach
                    // past the list leave numbers as doubles.
                    continue;
                }
                foreach (XElement l_xf in l_cellXfs.Elements().Where(e => e.Name.LocalName == "xf"))
                {
                    // An xf without numFmtId uses format 0.
                    int l_id = (int?)l_xf.Attribute("numFmtId") ?? 0;
                    string l_code;
                    if (!l_formats.TryGetValue(l_id, out l_code))
                    {
                        // Ids not declared in the part fall back to NPOI's built-in formats; for
                        // example, 14 is a built-in date format.
                        l_code = BuiltinFormats.GetBuiltinFormat((short)l_id) ?? "";
                    }
                    // Entries are appended in xf order, which keeps each list index equal to the
                    // style index that cells use.
                    l_dateStyles.Add(DateUtil.IsADateFormat(l_id, l_code));
                }
            }
        }

        /// <summary>The text of a string item: its t elements, phonetic runs left out.</summary>
        private static string text(XElement a_item)
        {
            // Rich text runs are joined, and t elements under rPh phonetic hints are skipped so
            // that they do not reach the cell's value.
            return string.Concat(a_item.Descendants()
                .Where(e => e.Name.LocalName == "t" && !e.Ancestors().Any(a => a.Name.LocalName == "rPh"))
                .Select(e => e.Value));
        }

        private static XDocument load(PackagePart a_part)
        {
            using (Stream l_stream = a_part.GetInputStream())
            {
                return XDocument.Load(l_stream);
            }
        }

        private static long key(int a_row, int a_column)
        {
            // The row sits in the upper bits and the column in the low 20 bits, so row 3, column 2
            // gives 3 × 1048576 + 2 = 3145730.
            return ((long)a_row << 20) | (uint)a_column;
        }

        private static int rowOf(string a_ref)
        {
            // Keeps only the digits, so "D20" gives 20.
            int l_row = 0;
            foreach (char l_char in a_ref)
            {
                if (char.IsDigit(l_char))
                {
                    l_row = l_row * 10 + (l_char - '0');
                }
            }
            return l_row;
        }

        private static int columnOf(string a_ref)
        {
            int l_column = 0;
            // Reads the letters in base 26 with A = 1 and stops at the first non-letter, so "AB12"
            // gives 1 × 26 + 2 = 28.
            foreach (char l_char in a_ref.ToUpperInvariant())
            {
                if (l_char < 'A' || l_char > 'Z')
                {
                    break;
                }
                l_column = l_column * 26 + (l_char - 'A' + 1);
            }
            return l_column;
        }
    }
}
