/*
 * Builds the "2nd Mode Input" option table by evaluating the mode-2 option list once for every
 * pin, then appends it to the function node. ModifyFuncXml resets the counter _idx, and
 * FillPinOption prefixes each option name with the pin name and stamps a running order number.
 * Numbering therefore continues across pins instead of restarting. Nothing is appended when the IC
 * has no mode-2 option set.
 */
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    /// <summary>
    /// Micron Q-Speech 2nd mode表格列出來的 順序會與1st mode 表格上的 順序相同
    /// </summary>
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

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            if (_icOption.Mode2Option == null)
            {
                return;
            }

            XmlDocument xml = funcXml.OwnerDocument;

            IList<IOptionField> options = _optionGetter.Get(_icOption.Mode2Option);
            const string TableTitle = "**2nd Mode Input:";
            const string TableId = "mode2";
            IList<IPinWarp> pins = binfile.GetPins();
            var table = new OptionTable(TableTitle, TableId);

            _idx = 1;
            foreach (IPinWarp pin in pins)
            {
                FillPinOption(table, pin, binfile, options);
            }

            XmlElement node = table.GetElement(xml);

            funcXml.AppendChild(node);
        }

        private void FillPinOption(OptionTable table, IPinWarp pin, IBinFileWrap binfile, IEnumerable<IOptionField> pinOption)
        {
            string prefix = pin.GetName();

            foreach (IOptionField option in pinOption)
            {
                // The same option objects are reused for every pin, so the prefix and order are
                // rewritten on each pass and must be read right away.
                option.SetNamePrefix(prefix);
                option.SetOrder(_idx);
                IResult element = option.GetOption(pin, binfile);
                if (element != null)
                {
                    var item = new OptionTableItem(option.GetName(), option.GetId(), element.GetText(), element.GetRawText());
                    item.Style = option.GetStyle();
                    table.AddOption(item);

                    // if option name empty do not increase number
                    if (!string.IsNullOrEmpty(option.GetName()))
                    {
                        // Example with options [A, unnamed, B] on two pins: A=1, unnamed=2, B=2,
                        // then A=3, unnamed=4, B=4. An option whose result is null gets no row and
                        // no number.
                        ++_idx;
                    }
                }
            }
        }
    }
}
