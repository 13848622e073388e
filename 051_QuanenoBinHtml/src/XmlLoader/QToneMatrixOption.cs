/*
 * Holds a matrix layout read from XML: column and row header texts plus, for each mode, rows
 * listing DP entries; a mode list stays null when the XML has no rows.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Html.XmlLoader
{
    class QToneMatrixOption
    {
        public List<string> ColumnHeaders = new List<string>();
        public List<string> RowHeaders = new List<string>();
        public List<Row> Mode1Option;
        public List<Row> Mode2Option;

        public class Row
        {
            public List<DP> Options;
        }
    }
}
