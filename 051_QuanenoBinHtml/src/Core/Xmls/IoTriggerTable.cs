using System.Collections.Generic;
using System.Xml;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.Xmls
{

    /// <summary>
    /// All four values are written as given without translation, so callers must pass
    /// already-localized text.
    /// </summary>
    class IoTriggerRange : IGetElementable
    {
        #region Field and Constructor
        private readonly string _name;				// Range name
        private readonly string _id;					// section DP id
        private readonly string _text;				// select text
        private readonly string _raw;				// section DP raw value 

        public IoTriggerRange(string name, string id, string text, string raw)
        {
            _name = name;
            _id = id;
            _text = text;
            _raw = raw;
        }
        #endregion

        /*  
        <io_range  name="0.00~1.53" id="1" text="26%" raw="2"/>
        */
        XmlElement IGetElementable.GetElement(XmlDocument doc)
        {
            var ele = doc.CreateElement("io_range");
            var attr = doc.CreateAttribute("name");
            attr.Value = _name;				// no translate
            ele.Attributes.Append(attr);

            attr = doc.CreateAttribute("id");
            attr.Value = _id;				// no translate
            ele.Attributes.Append(attr);

            attr = doc.CreateAttribute("text");
            attr.Value = _text;             // no translate
            ele.Attributes.Append(attr);

            attr = doc.CreateAttribute("raw");
            attr.Value = _raw;              // no translate
            ele.Attributes.Append(attr);

            return ele;
        }
    }

    /// <summary>
    /// Ranges are written in the order added, then the matrix if one is set, so the stylesheet
    /// always finds the matrix last.
    /// </summary>
    class IoTriggerTable : IGetElementable
    {
        private readonly string _title;
        private readonly List<IGetElementable> _ioRanges = new List<IGetElementable>();
        private IGetElementable _matrix;

        public IoTriggerTable(string title)
        {
            _title = title;
        }

        // Add io trigger raneg item
        public void AddIoRange(IoTriggerRange range)
        {
            _ioRanges.Add(range);
        }

        // Add an empty io range item
        public void AddNullIoRange()
        {
            IoTriggerRange range = new IoTriggerRange("", "", "", "");
            _ioRanges.Add(range);
        }


        // Set io trigger matrix
        public void SetMatrix(IoMatrixTable matrixTable)
        {
            _matrix = matrixTable;
        }

        /* 
            <io_trigger title="Section A">
                <io_range ../>
                <io_range ../>
                ...
                <io_range ../>

                <matrix>
                    <column_header text="NORMAL" />
                    <column_header text="Ext VIL" />
                    ...
                    <row header="VDD">  
                        <item text="N/A"/>
                        ...
                    </row>   
                    ...
                    <row header="MSEL">  
                        <item text="* No operation"/>
                        ...
                    </row>  
                </matrix>
            </io_trigger>
        */
        public XmlElement GetElement(XmlDocument doc)
        {
            var root = doc.CreateElement("io_trigger");
            var attr = doc.CreateAttribute("title");
            attr.Value = _title;
            root.Attributes.Append(attr);

            foreach (var r in _ioRanges)
            {
                root.AppendChild(r.GetElement(doc));
            }

            // Has Matrix
            if (_matrix != null)
            {
                root.AppendChild(_matrix.GetElement(doc));
            }

            return root;
        }
    }
}
