/*
 * Keeps the NY4 ROM's chip-wide options and per-pin settings and converts them to and from a
 * mask_options XML element. The constructor resets every option after the base class has cloned
 * the profile pins. ConvertToXmlNode writes vdd, ir_carrier, ir_freq, pwm_current and one pin
 * element per pin, and LoadFromXmlNode reads the same elements back onto the existing pins found
 * by port and feet. Reset, save and load all need every pin to be an NY4MicronPin.
 */
using System;
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.Core
{
    public class NY4MaskRom : MicronMaskRomBase, IXmlConvertable
    {
        #region Constructor
        internal NY4MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) :
            base(id, series, profile)
        {
            ResetMaskOptions();
        }
        #endregion

        #region Properties

        public PwmCurrent PwmCurrent { get; set; }

        public VddVoltage Vdd { get; set; }

        public IrCarry IrCarry { get; set; }

        public IrFreq IrFreq { get; set; }

        public OptionSwitch Lvd { get; set; }

        public OptionSwitch VolumeControl { get; set; }

        public OptionSwitch Pseudo10BitPwm { get; set; }

        #endregion

        #region RBase Abstract Members

        public sealed override void ResetMaskOptions()
        {
            IrCarry = IrCarry.LOW;
            IrFreq = IrFreq.FREQ_37_04;

            PwmCurrent = PwmCurrent.NORMAL;
            Vdd = VddVoltage.V3_0;
            Lvd = OptionSwitch.DISABLE;

            VolumeControl = OptionSwitch.DISABLE;
            Pseudo10BitPwm = OptionSwitch.DISABLE;

            // Each pin must be an NY4MicronPin; otherwise the as-cast gives null and the first
            // assignment throws NullReferenceException.
            foreach (var pin in Pins.Select(p => p as NY4MicronPin))
            {
                pin.Type = MicronPinType.BIDIR;
                pin.InputType = MicronPinInputType.FLOATING;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.PullHighR = PullHighR.WEAK;
            }
        }

        #endregion

        #region RBase Methods

        public override object Clone()
        {
            return (NY4MaskRom)base.Clone();
        }

        #endregion

        #region IXmlConvertable Members

        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            var mask_options = doc.CreateElement("mask_options");


            var vdd = doc.CreateElement("vdd");
            vdd.InnerText = Vdd.ToString();
            mask_options.AppendChild(vdd);

            var ir_carry = doc.CreateElement("ir_carrier");
            ir_carry.InnerText = IrCarry.ToString();
            mask_options.AppendChild(ir_carry);

            var ir_freq = doc.CreateElement("ir_freq");
            ir_freq.InnerText = IrFreq.ToString();
            mask_options.AppendChild(ir_freq);

            var pwm_current = doc.CreateElement("pwm_current");
            pwm_current.InnerText = PwmCurrent.ToString();
            mask_options.AppendChild(pwm_current);

            var pins = doc.CreateElement("pins");
            mask_options.AppendChild(pins);

            // The foreach casts each pin explicitly, so a pin of another type throws
            // InvalidCastException rather than being skipped.
            foreach (NY4MicronPin pin in Pins)
            {
                var xmlPin = doc.CreateElement("pin");
                xmlPin.SetAttribute("port", pin.Port.ToString());
                // Feet is written as a plain decimal number, which is the text the load side
                // parses back.
                xmlPin.SetAttribute("feet", Convert.ToString(pin.Feet));
                xmlPin.SetAttribute("type", pin.Type.ToString());
                xmlPin.SetAttribute("input_type", pin.InputType.ToString());
                xmlPin.SetAttribute("large_sink", pin.LargeSink.ToString());
                xmlPin.SetAttribute("pullhighr", pin.PullHighR.ToString());
                pins.AppendChild(xmlPin);
            }

            return mask_options;
        }

        public bool LoadFromXmlNode(XmlNode node)
        {
            // A wrong root name returns false before any option changes.
            if (node.Name != "mask_options")
            {
                return false;
            }

            var vdd = node.SelectSingleNode("vdd");
            if (vdd == null)
            {
                return false;
            }
            // Enum.Parse throws ArgumentException for text that names no VddVoltage member; each
            // parse below does the same for its own enum.
            Vdd = (VddVoltage)Enum.Parse(typeof(VddVoltage), vdd.InnerText.Trim());

            // Options are assigned one by one, so if a later element is missing the method returns
            // false with the earlier values already applied.
            var ir_carry = node.SelectSingleNode("ir_carrier");
            if (ir_carry == null)
            {
                return false;
            }
            IrCarry = (IrCarry)Enum.Parse(typeof(IrCarry), ir_carry.InnerText.Trim());

            var ir_freq = node.SelectSingleNode("ir_freq");
            if (ir_freq == null)
            {
                return false;
            }
            IrFreq = (IrFreq)Enum.Parse(typeof(IrFreq), ir_freq.InnerText.Trim());

            var pwm_current = node.SelectSingleNode("pwm_current");
            if (pwm_current == null)
            {
                return false;
            }
            PwmCurrent = (PwmCurrent)Enum.Parse(typeof(PwmCurrent), pwm_current.InnerText.Trim());

            var nodes = node.SelectNodes("pins/pin");
            // With no pins/pin elements every pin keeps its current settings and the method still
            // returns true; pins not named in the XML also keep theirs.
            foreach (XmlNode xml_pin in nodes)
            {
                // A missing attribute makes the indexer return null, and reading Value then throws
                // NullReferenceException.
                var port = (MicronPort)Enum.Parse(typeof(MicronPort), xml_pin.Attributes["port"].Value.Trim());
                var feet = StringUtils.ParseInteger(xml_pin.Attributes["feet"].Value.Trim(), 1024);
                // GetPin returns null for a port and feet this ROM lacks, and the next line then
                // throws NullReferenceException.
                var pin = GetPin(port, feet) as NY4MicronPin;
                pin.Type = (MicronPinType)Enum.Parse(typeof(MicronPinType), xml_pin.Attributes["type"].Value.Trim());
                pin.InputType = (MicronPinInputType)Enum.Parse(typeof(MicronPinInputType), xml_pin.Attributes["input_type"].Value.Trim());
                pin.LargeSink = (OptionSwitch)Enum.Parse(typeof(OptionSwitch), xml_pin.Attributes["large_sink"].Value.Trim());
                pin.PullHighR = (PullHighR)Enum.Parse(typeof(PullHighR), xml_pin.Attributes["pullhighr"].Value.Trim());
            }
            return true;
        }

        #endregion
    }
}
