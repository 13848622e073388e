namespace Quaneno.Bin.Html.OptionReader.QTone
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// 重新排序 SectionTable 依照 Section ID
    /// </summary>
    internal class QToneSectionReorder : IXmlModifier
    {
        private readonly ConfigData _config;
        private readonly Dictionary<string, string> _orderMap = new Dictionary<string, string>();

        public QToneSectionReorder(ConfigData config)
        {
            _config = config;
        }

        #region IXmlModifier 成員

        /// <summary>
        /// Only internal confirmation tables are reordered. Sections are expected as project info,
        /// voice, then melody when there are four or more; with fewer than three sections nothing
        /// changes.
        /// </summary>
        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_config.DocType != DocType.InternalConfirmTable)
            {
                return;
            }

            XmlNodeList sections = xml.SelectNodes("/project/section");
            if (sections == null || sections.Count < 3)
            {
                return;
            }

            // Reorder Voice  And Melody
            XmlNodeList tables = sections[1].SelectNodes("table");

            // 理論上 SectionTable 的數量至少為 1
            if (tables == null)
            {
                return;
            }

            if (tables.Count > 0)
            {
                // Only the first table of each section is sorted.
                ReorderTableRow(tables[0]);
            }

            // Voice 和 Melody 超過 2 Bank
            if (sections.Count >= 4)
            {
                tables = sections[2].SelectNodes("table");

                // 理論上 SectionTable 的數量至少為 1
                if (tables != null && tables.Count > 0)
                {
                    ReorderTableRow(tables[0]);
                }
            }
        }

        #endregion

        /// <summary>
        /// Sorts rows by the text of their section_id_* column. A row without that column aborts
        /// the sort before any row is moved.
        /// </summary>
        private void ReorderTableRow(XmlNode table)
        {
            // Row 的 xml 格式為
            // /row/item/@text   = SectionTable 的 table 的 第二 column 的 value
            // /row/item/@rawtext = SectionTable 的 table 的 第二 column value 的 Raw Data。
            // /row/item/@id     = section_id_*
            //                     為 SectionTable 的 table 的 第一 column

            XmlNodeList rows = table.SelectNodes("row");
            if (rows == null)
            {
                return;
            }

            // Get ID No
            var sorted = new SortedList<string, XmlNode>();
            foreach (XmlNode row in rows)
            {
                string id = null;
                XmlNodeList columns = row.SelectNodes("item");
                if (columns == null)
                {
                    continue;
                }

                foreach (XmlNode column in columns)
                {
                    // 找尋 section_id_* 的編號
                    if (column.Attributes["id"].Value.IndexOf("section_id_", StringComparison.Ordinal) != -1)
                    {
                        id = column.Attributes["text"].Value;
                        break;
                    }
                }

                // Set Id Fail Return
                if (id == null)
                {
                    return;
                }

                sorted.Add(id, row);
            }

            // 從現有的 Table 中移除所有 Row
            foreach (XmlNode row in rows)
            {
                table.RemoveChild(row);
            }

            // 插入 Table 從小排到大
            foreach (KeyValuePair<string, XmlNode> pair in sorted)
            {
                XmlNode node = pair.Value;
                table.AppendChild(node);

                // 記錄 Voice/Melody, Old Order No To New Order No
                _orderMap[node["item"].Attributes["text"].Value] = pair.Key;
            }
        }
    }
}
