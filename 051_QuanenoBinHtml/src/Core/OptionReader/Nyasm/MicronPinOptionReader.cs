/*
 * Adds a "micron_pin" element with an I/O pin table to the document's first child when the IC
 * defines MicronPinOption. The table has one row per pin of the binary. Each option field is
 * evaluated against every pin to fill the cells, and the headers are taken from the same fields
 * afterwards.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.Nyasm
{
    using Quaneno.Bin.Html.Core.RuleCondition;
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using Quaneno.Bin.Core.Options;
    using System.Xml;
    using XmlLoader;

    internal class MicronPinOptionReader : IXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _opget;

        public MicronPinOptionReader(IcOption icOption, IOptionGetter opget)
        {
            _icOption = icOption;
            _opget = opget;
        }

        #region Public Methods and Operators

        public void ModifyXml(XmlDocument xml, IBinFileWarp binfile)
        {
            if (_icOption.MicronPinOption == null)
            {
                return;
            }
            var micronPin = GetMicronPinXml(xml, binfile);
            xml.FirstChild.AppendChild(micronPin);
        }

        #endregion

        #region Methods

        private XmlElement GetMicronPinXml(XmlDocument xml, IBinFileWarp binfile)
        {
            var funcXml = xml.CreateElement("micron_pin");

            var table = new SectionTable("*I/O Pin Setting", "io_pin");

            var options = _opget.Get(_icOption.MicronPinOption);

            var pins = binfile.GetPins();
            // The same option list is reused for every pin, and each GetOption call receives both
            // the pin and the binary file.
            foreach (var pin in pins)
            {
                var row = new SectionTableRow();
                foreach (var op in options)
                {
                    var result = op.GetOption(pin, binfile);
                    // A null result leaves that column out, so a row can hold fewer columns than
                    // there are headers.
                    if (result != null)
                    {
                        row.AddColumn(new SectionTableColumn(op.GetId(), result.GetText(), result.GetRawText()));
                    }
                }
                table.AddRow(row);
            }

            // Headers come only from fields with a non-empty name, in option order, whether or not
            // any pin produced a value for them.
            foreach (var op in options)
            {
                var name = op.GetName();
                if (!string.IsNullOrEmpty(name))
                {
                    table.AddHeader(name);
                }
            }
            funcXml.AppendChild(table.GetElement(xml));
            return funcXml;
        }

        #endregion
    }
}
