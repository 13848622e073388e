/*
 * Appends one option table per visible pin of the binary to a function node, each filled from the
 * IC's PinOption fields evaluated against that pin. GetOkyMap first maps the pin type of each
 * enabled OKY1 or OKY2 selection to its label. CreateOptionTable uses that map to tag the matching
 * pin's title. Pins marked HideOption get no table, and nothing is appended when PinOption is
 * null.
 */
namespace Quaneno.Bin.Html.Core.OptionReader.QSpeech
{
    using Quaneno.Bin.Html.Core.Util;
    using Quaneno.Bin.Html.Core.Xmls;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Core;
    using System.Collections.Generic;
    using System.Xml;
    using XmlLoader;

    internal class QSpeechPinReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechPinReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWarp binfile)
        {
            var okyMap = GetOkyMap(binfile);

            if (_icOption.PinOption == null)
            {
                return;
            }

            var pins = binfile.GetPins();
            foreach (var pin in pins)
            {
                if (pin.HideOption)
                {
                    continue;
                }

                var optionTable = CreateOptionTable(pin, okyMap);
                // The field list is requested again for each pin, and the pin's short name is
                // passed to Fill as the header name.
                var options = _optionGetter.Get(_icOption.PinOption);
                var HeaderName = pin.GetName();
                OptionTableUtil.Fill(optionTable, pin, binfile, options, HeaderName);
                var optionXml = optionTable.GetElement(funcXml.OwnerDocument);

                funcXml.AppendChild(optionXml);
            }
        }

        /// <summary>
        /// Pairs an OKY label with the option that switches it on and the option naming its pin.
        /// </summary>
        private struct OkyName
        {
            public readonly OptionItem KeyOption;
            public readonly string Name;
            public readonly OptionItem SelectOption;

            public OkyName(string name, OptionItem selectOption, OptionItem keyOption)
            {
                Name = name;
                SelectOption = selectOption;
                KeyOption = keyOption;
            }
        }

        private static Dictionary<PinType, string> GetOkyMap(IBinFileWarp binfile)
        {
            var names = new[]
                            {
                                new OkyName("OKY1", OptionItem.Oky1Selection, OptionItem.Pn_OKY1pin),
                                new OkyName("OKY2", OptionItem.Oky2Selection, OptionItem.Pn_OKY2pin)
                            };

            var map = new Dictionary<PinType, string>();
            foreach (var e in names)
            {
                var result = binfile.GetOption(e.SelectOption);
                if (result != null)
                {
                    // The selection result must be an ITypeResult<SwitchType> and the key result
                    // an ITypeResult<PinType>, or the casts throw. A selection that is off or
                    // missing adds no entry.
                    if (((ITypeResult<SwitchType>)result).Value == SwitchType.On)
                    {
                        var keyResult = binfile.GetOption(e.KeyOption);
                        if (keyResult != null)
                        {
                            var pinType = ((ITypeResult<PinType>)keyResult).Value;
                            // If both OKY entries name the same pin type, OKY2 is written last and
                            // wins.
                            map[pinType] = e.Name;

                        }
                    }
                }
            }

            return map;
        }

        private OptionTable CreateOptionTable(IPinWarp pin, Dictionary<PinType, string> okyMap)
        {
            var pinName = pin.GetFullName();
            var okyString = string.Empty;
            if (okyMap.ContainsKey(pin.GetPinType()))
            {
                okyString = string.Format(" ({0})", okyMap[pin.GetPinType()]);
            }
            // A pin with full name P1 whose type maps to OKY1 gets the title "**P1 (OKY1):" and
            // the id "pin_P1". Unmapped pins get no suffix.
            var title = string.Format("**{0}{1}:", pinName, okyString);
            var id = string.Format("pin_{0}", pinName);
            return new OptionTable(title, id);
        }
    }
}
