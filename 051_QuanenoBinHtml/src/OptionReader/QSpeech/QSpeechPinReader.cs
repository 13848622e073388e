/*
 * Appends one option table per visible pin, each titled with the pin's full name. It first builds
 * a map from pin type to OKY name out of the two OKY select options, so a pin chosen as an OKY
 * input shows that name in its title. Pins marked HideOption are skipped. Each pin's rows come
 * from the IC's pin option list, passed to OptionTableUtil.Fill with the pin's short name.
 */
using OI = Quaneno.Bin.Core.OptionItem;
namespace Quaneno.Bin.Html.OptionReader.QSpeech
{
    using System.Collections.Generic;
    using System.Xml;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Util;
    using Quaneno.Bin.Html.Xmls;
    using Quaneno.Bin.Html.XmlLoader;

    internal class QSpeechPinReader : AbstractFuncXmlModifier
    {
        private readonly IcOption _icOption;
        private readonly IOptionGetter _optionGetter;

        public QSpeechPinReader(IcOption icOption, IOptionGetter optionGetter)
        {
            _icOption = icOption;
            _optionGetter = optionGetter;
        }

        protected override void ModifyFuncXml(XmlNode funcXml, IBinFileWrap binfile)
        {
            // 找出 有開啟 詢問 OKY Type 的欄位
            Dictionary<PinType, string> map = GetOkyMap(binfile);
            // The OKY map is built before this check, so it is computed even when no pin table
            // follows.
            if (_icOption.PinOption == null)
            {
                return;
            }

            // 顯示全部 Pin 與 其設定 
            IList<IPinWarp> pins = binfile.GetPins();
            foreach (IPinWarp pin in pins)
            {
                if (pin.HideOption)
                {
                    continue;
                }

                OptionTable table = CreateOptionTable(pin, map);
                // The option list is fetched again for each pin before filling that pin's table.
                IList<IOptionField> pinOption = _optionGetter.Get(_icOption.PinOption);
                string title = pin.GetName();
                OptionTableUtil.Fill(table, pin, binfile, pinOption, title);

                XmlElement node = table.GetElement(funcXml.OwnerDocument);
                funcXml.AppendChild(node);
            }
        }

        /// <summary>
        /// An OKY entry is added only when its select option exists and equals Enable and its key
        /// option exists. The key's value is the pin type that OKY uses.
        /// </summary>
        private static Dictionary<PinType, string> GetOkyMap(IBinFileWrap binfile)
        {
            var okyOpts = new[]
            {
                new OkyName("OKY1", OI.QSpeech_Oky1Select, OI.QSpeech_Oky1SelectKey),
                new OkyName("OKY2", OI.QSpeech_Oky2Select, OI.QSpeech_Oky2SelectKey)
            };

            var map = new Dictionary<PinType, string>();
            foreach (OkyName optName in okyOpts)
            {
                IResult select = binfile.GetOption(optName.SelectOption);
                if (select == null)
                {
                    continue;
                }

                if (((ITypeResult<SwitchType>)select).Value != SwitchType.Enable)
                {
                    continue;
                }

                IResult key = binfile.GetOption(optName.KeyOption);
                if (key == null)
                {
                    continue;
                }

                var pinType = ((ITypeResult<PinType>)key).Value;
                // OKY2 is processed after OKY1, so if both pick the same pin type, the title shows
                // OKY2.
                map[pinType] = optName.Name;
            }

            return map;
        }

        private OptionTable CreateOptionTable(IPinWarp pin, Dictionary<PinType, string> okyMap)
        {
            string fullName = pin.GetFullName();

            // 被 OKY 選為輸入的 Pin，會顯示對應的 OKY 名稱
            string okyStr = string.Empty;
            if (okyMap.ContainsKey(pin.GetPinType()))
            {
                okyStr = string.Format(" ({0})", okyMap[pin.GetPinType()]);
            }

            // For example, a pin picked by OKY1 gets "**<full name> (OKY1):", and any other pin
            // gets "**<full name>:".
            var title = string.Format("**{0}{1}:", fullName, okyStr);
            string tableId = string.Format("pin_{0}", fullName);
            return new OptionTable(title, tableId);
        }

        #region Nested type: OkyName

        private struct OkyName
        {
            public readonly OI KeyOption;
            public readonly string Name;
            public readonly OI SelectOption;

            public OkyName(string name, OI selectOption, OI keyOption)
            {
                Name = name;
                SelectOption = selectOption;
                KeyOption = keyOption;
            }
        }

        #endregion
    }
}
