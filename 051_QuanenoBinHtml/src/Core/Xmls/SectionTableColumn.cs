/*
 * One cell of a section row: it renders an item element with id and text attributes and exposes
 * Raw for the row to collect.
 */
using System.Xml;

namespace Quaneno.Bin.Html.Core.Xmls
{
    class SectionTableColumn : IGetElementable
    {
        #region Constructor and fields
        /// <param name="id">table id</param>
        /// <param name="text">display text</param>
        /// <param name="raw">row raw text</param>
        public SectionTableColumn(string id, string text, string raw)
        {
            _id = id;
            _text = text;
            // Raw is prefixed with the display text, e.g. text "26%" with raw "2" gives "26%,2".
            // Raw is not rendered by this class itself.
            Raw = string.Format("{0},{1}", text, raw);
        }

        private readonly string _id;
        private readonly string _text;
        public string Raw { get; private set; }
        #endregion

        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var ele = doc.CreateElement("item");
            var idAttr = doc.CreateAttribute("id");
            var textAttr = doc.CreateAttribute("text");

            idAttr.Value = _id;
            textAttr.Value = _text;

            ele.Attributes.Append(idAttr);
            ele.Attributes.Append(textAttr);

            return ele;
        }
    }
}
