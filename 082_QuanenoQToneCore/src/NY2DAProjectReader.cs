/*
 * Moves an NY2 project's settings between the loaded project object and its XML document by
 * overriding hooks of AbstractProjectReader. SetOption handles the project-wide options under the
 * "Setting" element, and SetPin handles one pin's settings under a "Pin" element named after the
 * pin key. Each value goes through XmlDoc.SetValue with the "Option" tag and a field name. Voice
 * sections and page-2 sentences are left empty for this kind.
 */
using System;
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    internal class NY2DAProjectReader : AbstractProjectReader
    {
        protected override void SetOption()
        {
            // The "as" cast gives null when the project option is not an NY2Option, and the method
            // then returns without touching the document.
            var option = QToneProject.Option as NY2Option;
            if (option == null) return;
            //项目设置
            XmlElement proSetElement = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement,"Setting", "", true);
            XmlDoc.SetValue(option.Channel,"Option","Channel",proSetElement);   //通道选项
            XmlDoc.SetValue(option.VDD,"Option", "VDD",proSetElement);        //供电方式
            XmlDoc.SetValue(option.PowerOnPlay, "Option","PowerOnPlay",proSetElement);//上电即播
            XmlDoc.SetValue(option.PowerOnLoop, "Option", "PowerOnLoop", proSetElement); //上电即循环
            XmlDoc.SetValue(option.InternalFeedback, "Option", "InternalFeedback", proSetElement); //主板内部反馈
            XmlDoc.SetValue(option.LVR,"Option", "LVR",proSetElement);            //LVR
            XmlDoc.SetValue(option.Tone2EnvelopeAsTone1, "Option", "Tone2EnvelopeAsTone1", proSetElement);//通道2是否跟随通道1的瞬态包络
            XmlDoc.SetValue(option.Tone2PatchAsTone1, "Option", "Tone2PatchAsTone1", proSetElement);//通道2是否跟随通道1的内容
        }


        protected override void SetPin(PinType key)
        {
            var pin = QToneProject.Pins[key] as NY2Pin;
            // The element is fetched before the null check, so GetXmlElement still runs for a key
            // whose pin is missing or not an NY2Pin.
            XmlElement onepinElement = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement,"Pin", Convert.ToString(key), true);
            if (pin == null) return;

            
            XmlDoc.SetValue(pin.IO,"Option","IO",onepinElement);
            XmlDoc.SetValue(pin.InputOption.InputType,"Option","InputType",onepinElement);
            XmlDoc.SetValue(pin.InputOption.TriggerMode.EL,"Option","EL",onepinElement);
            XmlDoc.SetValue(pin.InputOption.TriggerMode.UH,"Option","UH",onepinElement);
            XmlDoc.SetValue(pin.InputOption.TriggerMode.RI,"Option","RI",onepinElement);
            XmlDoc.SetValue(pin.InputOption.Debounce, "Option","Debounce",onepinElement);
            XmlDoc.SetValue(pin.OutputOption.OutputType,"Option", "OutputType",onepinElement);
            // The XML key "ConnectedType" is spelled differently from the property ConnectType, so
            // anything reading this file must use the XML spelling.
            XmlDoc.SetValue(pin.OutputOption.ConnectType,"Option","ConnectedType",onepinElement);
            XmlDoc.SetValue(pin.Range, "Option", "Range", onepinElement);
            XmlDoc.SetValue(pin.Range_2nd, "Option", "Range_2nd", onepinElement);
            // Each range is passed whole and its SentenceType separately, and the second range's
            // keys carry a "_2nd" suffix.
            XmlDoc.SetValue(pin.Range.SentenceType, "Option", "SentenceType", onepinElement);
            XmlDoc.SetValue(pin.Range_2nd.SentenceType, "Option", "SentenceType_2nd", onepinElement);
        }

        /// <summary>
        /// The empty overrides mean no voice sections or page-2 sentences are handled here.
        /// </summary>
        protected override void SetVoiceSection()
        {
        }

        protected override void SetSentence_Page2()
        {
       
        }
    }
}
