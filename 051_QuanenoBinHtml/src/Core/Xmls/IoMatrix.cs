/*
 * Builds the matrix part of an IO trigger table as XML. IoMatrixRow collects text and raw pairs
 * and renders a row element with one item child per text, plus a raw attribute joining all pairs.
 * IoMatrixTable renders its column headers first and then its rows in the order they were added.
 * Both implement GetElement explicitly, so it is reachable only through IGetElementable.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.Bin.Html.Core.Xmls
{
    class IoMatrixRow : IGetElementable
    {
        #region Internal class for items.
        private struct Item
        {
            public string Text;
            public string Raw;
        }
        #endregion

        private string _header;
        /// <summary>
        /// Kept in insertion order, which fixes both the order of the item children and the order
        /// of pairs in the raw attribute.
        /// </summary>
        private readonly List<Item> _items = new List<Item>();

        public IoMatrixRow(string header)
        {
            _header = header;
        }

        public void AddItem(string text, string raw)
        {
            _items.Add(new Item { Text = text, Raw = raw });
        }

        /*
            <row header="VDD" raw="N/A,100||N/A,105||...">  
                <item text="N/A"/>
                <item text="N/A"/>
                <item text="Rising_Level,V"/>
                <item text="Falling_Level,V"/>
                <item text="II_Setting,uA/MHz"/>
            </row>
         */

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var row = doc.CreateElement("row");
            var attr = doc.CreateAttribute("header");
            attr.Value = _header;
            row.Attributes.Append(attr);

            // Each item contributes "text,raw||"; for example, items (N/A, 100) and
            // (Rising_Level,V, 105) give "N/A,100||Rising_Level,V,105" once the trailing separator
            // is trimmed.
            var rawText = new System.Text.StringBuilder();
            foreach (var i in _items)
            {
                var item = doc.CreateElement("item");
                var textAttr = doc.CreateAttribute("text");
                textAttr.Value = i.Text;
                item.Attributes.Append(textAttr);

                rawText.Append(i.Text);
                rawText.Append(",");
                rawText.Append(i.Raw);
                rawText.Append("||");

                row.AppendChild(item);
            }

            // Any item adds at least three characters, so trimming is skipped only for a row with
            // no items, whose raw attribute is then empty.
            if (rawText.Length > 2)
            {
                rawText.Remove(rawText.Length - 2, 2);
            }

            attr = doc.CreateAttribute("raw");
            attr.Value = rawText.ToString();
            row.Attributes.Append(attr);

            return row;
        }
    }


    class IoMatrixTable : IGetElementable
    {
        #region Fields and Constructor
        /*  
                <column_header text="NORMAL" />
                ...
                <row header="VDD">  
                    <item text="N/A"/>
                    <item text="Rising_Level,V"/>
                    ...
                </row>    
                ...
                <row header="MSEL">  
                    <item text="* No operation"/>
                    <item text="* Hold Next Cycle"/>
                    ...
                </row>  
        */
        private readonly List<string> _columnHeaders = new List<string>();
        /// <summary>
        /// Stored as IGetElementable although AddRow accepts only IoMatrixRow, so each row renders
        /// itself.
        /// </summary>
        private readonly List<IGetElementable> _rows = new List<IGetElementable>();
        #endregion

        public void AddColumnHeader(string text)
        {
            _columnHeaders.Add(text);
        }

        public void AddRow(IoMatrixRow row)
        {
            _rows.Add(row);
        }

        // <matrix> <column_header text="NORMAL" /> ... <row ...> ...
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var ele = doc.CreateElement("matrix");
            // Column headers are appended before any row, so they come first inside the matrix
            // element.
            foreach (var item in _columnHeaders)
            {
                var col = doc.CreateElement("column_header");
                var attr = doc.CreateAttribute("text");
                attr.Value = item;
                col.Attributes.Append(attr);

                ele.AppendChild(col);
            }

            foreach (var row in _rows)
            {
                ele.AppendChild(row.GetElement(doc));
            }

            return ele;
        }
    }

}
