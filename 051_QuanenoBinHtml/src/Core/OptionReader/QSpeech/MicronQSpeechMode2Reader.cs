/*
 * Adds a "**2nd Mode Input:" option table with id "mode2" to a function node, repeating the IC's
 * Mode2Option fields for each pin of the binary. The _idx field carries a running order number
 * across all pins within one call. It is reset to 1 at the start of each call.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using System.Collections.Generic;
    using System.Xml;
    using XmlLoader;

    internal class MicronQSpeechMode2Reader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;
        private int _idx = 1;

        public MicronQSpeechMode2Reader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            if (_icOption.Mode2Option == null)
            {
                return;
            }

            var xml = funcXml.OwnerDocument;

            var options = _optionGetter.Get(_icOption.Mode2Option);

            var pins = binfile.GetPins();

            var optionTable = new OptionTable("**2nd Mode Input:", "mode2");
            _idx = 1;
            foreach (var pin in pins)
            {
                FillPinOption(optionTable, pin, binfile, options);
            }

            var optionXml = optionTable.GetElement(xml);

            funcXml.AppendChild(optionXml);
        }

        private void FillPinOption(OptionTable table, IPinWarp pin, IBinFileWarp binfile, IEnumerable<IOptionField> pinOption)
        {
            var pinName = pin.GetName();

            foreach (var op in pinOption)
            {
                // The same field objects get a new name prefix and order for every pin. Their name
                // and id are therefore read right after GetOption, before the next pin changes
                // them.
                op.SetNamePrefix(pinName);
                op.SetOrder(_idx);
                var result = op.GetOption(pin, binfile);
                if (result != null)
                {
                    var item = new OptionTableItem(op.GetName(), op.GetId(), result.GetText(), result.GetRawText());
                    item.Style = op.GetStyle();
                    table.AddOption(item);
                    // Only named fields that produced a value advance the order. For example, two
                    // pins with two such fields each get orders 1, 2, 3 and 4.
                    if (!string.IsNullOrEmpty(op.GetName()))
                    {
                        _idx++;
                    }
                }
            }
        }
    }
}
