/*
 * Builds an io_trigger element titled by the constructor argument. It holds the io_range entries
 * in the order added and, when one has been set, a matrix element after all of them.
 */
#region

using System.Collections.Generic;
using System.Xml;

#endregion

namespace Quaneno.Bin.Html.Xmls
{
    internal class IoTriggerTable : IGetElementable
    {
        private readonly string _title;

        private readonly List<IGetElementable> _ioRanges = new();

        private IGetElementable _matrix;

        public IoTriggerTable(string title)
        {
            _title = title;
        }

        public void AddIoRange(IoTriggerRange range)
        {
            _ioRanges.Add(range);
        }

        /// <summary>
        /// Adds an io_range whose four attributes are all empty strings; it is written out like any
        /// other entry.
        /// </summary>
        public void AddNullIoRange()
        {
            var range = new IoTriggerRange("", "", "", "");
            _ioRanges.Add(range);
        }

        /// <summary>
        /// Only one matrix is kept, so a later call replaces the earlier one.
        /// </summary>
        public void SetMatrix(IoMatrixTable matrixTable)
        {
            _matrix = matrixTable;
        }

        public XmlElement GetElement(XmlDocument doc)
        {
            var elem = doc.CreateElement("io_trigger");

            var attr = doc.CreateAttribute("title");
            attr.Value = _title;
            elem.Attributes.Append(attr);

            foreach (var ioRange in _ioRanges)
            {
                elem.AppendChild(ioRange.GetElement(doc));
            }

            if (_matrix != null)
            {
                elem.AppendChild(_matrix.GetElement(doc));
            }

            return elem;
        }
    }
}
