/*
 * When the IC has a Micron pin option, appends a "micron_pin" element with an "*I/O Pin Setting"
 * table. The table has one row per pin from the bin file and one column per option field that
 * gives a result. Column fields are switched on first, and only if some pin has their option.
 * Headers are added after the rows, one per field name that is not empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Html.XmlLoader;
using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader.Nyasm
{
    internal class MicronPinOptionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public MicronPinOptionReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        public void ModifyXml(XmlDocument xml, IBinFileWrap binfile)
        {
            if (_icOption.MicronPinOption == null) return;

            XmlElement micronPinXml = GetMicronPinXml(xml, binfile);
            xml.FirstChild.AppendChild(micronPinXml);
        }

        private XmlElement GetMicronPinXml(XmlDocument xml, IBinFileWrap binfile)
        {
            XmlElement table = xml.CreateElement("micron_pin");

            SectionTable list = new SectionTable("*I/O Pin Setting", "io_pin");
            IList<IOptionField> options = _opget.Get(_icOption.MicronPinOption);
            IList<IPinWarp> pins = binfile.GetPins();

            // Each column field is switched off, then switched back on if any pin has the option.
            // Because this pass finishes before any row is built, every column's state is settled
            // before rendering starts.
            foreach (ITableColumnField opt in options.OfType<ITableColumnField>())
            {
                opt.EnableColumn = false;
                foreach (var p in pins)
                    opt.EnableColumnIfOptionExist(p);
            }

            foreach (IPinWarp pinItem in pins)
            {
                var row = new SectionTableRow();
                foreach (IOptionField opt in options)
                {
                    IResult result = opt.GetOption(pinItem, binfile);
                    // A null result adds no cell, so rows for different pins can have different
                    // numbers of cells.
                    if (result != null)
                        row.AddColumn(new SectionTableColumn(opt.GetId(), result.GetText(), result.GetRawText()));
                }

                list.AddRow(row);
            }
            // Fields with an empty name, such as FakeOptionField, get no header.
            foreach (var header in options.Select(opt => opt.GetName()))
            {
                if (string.IsNullOrEmpty(header)) continue;
                list.AddHeader(header);
            }

            table.AppendChild(list.GetElement(xml));
            return table;
        }
    }
}
