/*
 * Sorts the rows of section tables in internal confirm documents by their section id text.
 * ModifyXml takes the second section's table when there are at least three sections, and also the
 * third section's table when there are exactly four. ReorderTableRow keys each row by the text of
 * its first item whose id contains "section_id_", detaches all rows and appends them again in key
 * order. It also records each row's first item text against its key in _orderMap.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.OptionReader.QTone
{
    class QToneSectionReorder : IXmlModifier
    {
        private readonly IConfigImp _config;
        /// <summary>
        /// Maps the text of a row's first item to the section id key the row was sorted by; it is
        /// filled only by ReorderTableRow.
        /// </summary>
        private readonly Dictionary<string, string> _orderMap = new Dictionary<string, string>();

        public QToneSectionReorder(IConfigImp config)
        {
            _config = config;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_config.DocType != DocType.InternalConfirmTable)
                return;

            var sections = xml.SelectNodes("/project/section");
            // Fewer than three sections leaves the document untouched.
            if (sections == null || sections.Count < 3)
                return;

            var table = sections[1].SelectNodes("table");

            if (table == null)
                return;

            if(table.Count > 0){
                ReorderTableRow(table[0]);
            }

            // With exactly four sections the third is sorted too; with three, or with five or
            // more, only the second is sorted.
            if (sections.Count == 4) {
                table = sections[2].SelectNodes("table");
                if (table != null && table.Count > 0) {
                    ReorderTableRow(table[0]);
                }
            }
        }

        void ReorderTableRow(XmlNode table)
        {
            var rows = table.SelectNodes("row");
            if (rows == null) {
                return;
            }

            // SortedList orders string keys by the default string comparer, not by number, so keys
            // "2", "10", "1" come out as "1", "10", "2"; a repeated key makes Add throw.
            var rowMap = new SortedList<string, XmlNode>();

            foreach (XmlNode row in rows) {
                string index = null;
                var items = row.SelectNodes("item");
                if (items != null) {
                    foreach (XmlNode item in items) {
                        if (item.Attributes["id"].Value.IndexOf("section_id_") != -1) {
                            index = item.Attributes["text"].Value;
                            break;
                        }
                    }

                    if (index == null) {
                        // A single row without a section id item stops the method before any row
                        // is removed, so the table keeps its original order.
                        return;
                    }

                    rowMap.Add(index, row);
                }
            }

            // Removing all rows and then appending them from rowMap moves each node, so the table
            // ends with the same rows in key order.
            foreach (XmlNode row in rows) {
                table.RemoveChild(row);
            }

            foreach (var pair in rowMap) {
                var row = pair.Value;
                table.AppendChild(row);
                // row["item"] is the row's first item child, which need not be the item whose text
                // gave the key.
                _orderMap[row["item"].Attributes["text"].Value] = pair.Key;
            }
        }
    }
}
