/*
 * Keeps the mask options for NY7MaskRom chips as seven chip-wide enum properties, plus per-pin
 * settings on the NY7MicronPin entries in Pins, and moves them to and from an XML element.
 * ConvertToXmlNode writes one child element per chip-wide option, then a pins element with one pin
 * child per entry in Pins. LoadFromXmlNode reads the same names back and matches each pin by port
 * and feet. ResetMaskOptions, called from the constructor, sets the defaults that a load then
 * overwrites field by field.
 */
using System;
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.Core
{
    /// <summary>
    /// Mask options for the VALRATRA family, the only family here that saves to and loads from XML.
    /// </summary>
    public class NY7MaskRom : MicronMaskRomBase, IXmlConvertable
    {
        internal NY7MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }

        public VddVoltage VDD { get; set; }

        public SystemClock SystemClock { get; set; }

        public IrCarry IrCarry { get; set; }

        public PullHighR PullHighR { get; set; }

        public IrFreq IrFrequency { get; set; }

        public PwmCurrent PwmCurrent { get; set; }

        public PushPullGain Gain { get; set; }

        /// <summary>
        /// Builds the element but does not attach it; the caller gets it back and must append it
        /// into doc itself. Enum values are written with ToString, and Enum.Parse in
        /// LoadFromXmlNode accepts that form back.
        /// </summary>
        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            XmlNode archNode = doc.CreateElement("mask_options");
            {
                XmlNode vddNode = doc.CreateElement("vdd");
                vddNode.InnerText = this.VDD.ToString();
                archNode.AppendChild(vddNode);
            }
            {
                XmlNode clockNode = doc.CreateElement("clock");
                clockNode.InnerText = this.SystemClock.ToString();
                archNode.AppendChild(clockNode);
            }
            {
                XmlNode carrierNode = doc.CreateElement("ir_carrier");
                carrierNode.InnerText = this.IrCarry.ToString();
                archNode.AppendChild(carrierNode);
            }
            {
                XmlNode freqIrNode = doc.CreateElement("ir_freq");
                freqIrNode.InnerText = this.IrFrequency.ToString();
                archNode.AppendChild(freqIrNode);
            }
            {
                XmlNode resistorPinNode = doc.CreateElement("pull_high_r");
                resistorPinNode.InnerText = this.PullHighR.ToString();
                archNode.AppendChild(resistorPinNode);
            }
            {
                XmlNode freqIrNode = doc.CreateElement("pwm");
                freqIrNode.InnerText = this.PwmCurrent.ToString();
                archNode.AppendChild(freqIrNode);
            }
            {
                XmlNode gainNode = doc.CreateElement("pp_gain");
                gainNode.InnerText = this.Gain.ToString();
                archNode.AppendChild(gainNode);
            }
            {
                // The pins element is appended before it is filled; because AppendChild links the
                // node, pin children added afterwards still end up under it. Each pin is saved as
                // attributes, with RegisterPH stored under the name sfr.
                XmlNode pinsNode = doc.CreateElement("pins");
                archNode.AppendChild(pinsNode);
                foreach (MicronPin mp in this.Pins)
                {
                    // The as cast expects every entry of Pins to be an NY7MicronPin.
                    NY7MicronPin myMp = mp as NY7MicronPin;
                    var pinNode = doc.CreateElement("pin");
                    pinNode.SetAttribute("port", myMp.Port.ToString());
                    pinNode.SetAttribute("feet", Convert.ToString(myMp.Feet));
                    pinNode.SetAttribute("type", myMp.Type.ToString());
                    pinNode.SetAttribute("pull_high", myMp.PullHigh.ToString());
                    pinNode.SetAttribute("sfr", myMp.RegisterPH.ToString());
                    pinNode.SetAttribute("large_sink", myMp.LargeSink.ToString());
                    pinNode.SetAttribute("const_sink", myMp.ConstantSink.ToString());
                    pinsNode.AppendChild(pinNode);
                }
            }
            return archNode;
        }

        /// <summary>
        /// Returns false and changes nothing when the node is not named mask_options. Otherwise it
        /// overwrites only the options whose element or pin entry is present, and returns true. A
        /// missing element keeps the current value, so loading a partial element over
        /// ResetMaskOptions defaults leaves those defaults in the absent fields.
        /// </summary>
        public bool LoadFromXmlNode(XmlNode node)
        {
            if (node.Name != "mask_options")
            {
                return false;
            }

            XmlNode childNode;
            childNode = node.SelectSingleNode("vdd");
            if (childNode != null)
            {
                // Trim removes surrounding whitespace before parsing. Enum.Parse matches names
                // case-sensitively and throws on a name that is not a member; options read before
                // that point have already been changed.
                this.VDD = (VddVoltage)Enum.Parse(typeof(VddVoltage), childNode.InnerText.Trim());
            }
            childNode = node.SelectSingleNode("clock");
            if (childNode != null)
            {
                this.SystemClock = (SystemClock)Enum.Parse(typeof(SystemClock), childNode.InnerText.Trim());
            }
            childNode = node.SelectSingleNode("ir_carrier");
            if (childNode != null)
            {
                this.IrCarry = (IrCarry)Enum.Parse(typeof(IrCarry), childNode.InnerText.Trim());
            }
            childNode = node.SelectSingleNode("ir_freq");
            if (childNode != null)
            {
                this.IrFrequency = (IrFreq)Enum.Parse(typeof(IrFreq), childNode.InnerText.Trim());
            }
            childNode = node.SelectSingleNode("pull_high_r");
            if (childNode != null)
            {
                this.PullHighR = (PullHighR)Enum.Parse(typeof(PullHighR), childNode.InnerText.Trim());
            }
            // Elements are looked up by name, so reading pp_gain before pwm, which is the reverse
            // of the order ConvertToXmlNode writes them, makes no difference.
            childNode = node.SelectSingleNode("pp_gain");
            if (childNode != null)
            {
                this.Gain = (PushPullGain)Enum.Parse(typeof(PushPullGain), childNode.InnerText.Trim());
            }
            childNode = node.SelectSingleNode("pwm");
            if (childNode != null)
            {
                this.PwmCurrent = (PwmCurrent)Enum.Parse(typeof(PwmCurrent), childNode.InnerText.Trim());
            }

            // Each pin element is matched to a pin through GetPin by its port and feet, and all
            // five attributes are read for it. Pins that are not listed keep their current values.
            foreach (XmlNode pinNode in node.SelectNodes("pins/pin"))
            {
                MicronPort port = (MicronPort)Enum.Parse(typeof(MicronPort), pinNode.Attributes["port"].Value.Trim());
                int feet = StringUtils.ParseInteger(pinNode.Attributes["feet"].Value.Trim(), 1024);

                NY7MicronPin pin = this.GetPin(port, feet) as NY7MicronPin;
                pin.Type = (MicronPinType)Enum.Parse(typeof(MicronPinType), pinNode.Attributes["type"].Value.Trim());
                pin.PullHigh = (OptionSwitch)Enum.Parse(typeof(OptionSwitch), pinNode.Attributes["pull_high"].Value.Trim());
                pin.RegisterPH = (OptionSwitch)Enum.Parse(typeof(OptionSwitch), pinNode.Attributes["sfr"].Value.Trim());
                pin.LargeSink = (OptionSwitch)Enum.Parse(typeof(OptionSwitch), pinNode.Attributes["large_sink"].Value.Trim());
                pin.ConstantSink = (OptionSwitch)Enum.Parse(typeof(OptionSwitch), pinNode.Attributes["const_sink"].Value.Trim());
            }
            return true;
        }

        /// <summary>
        /// Returns the base copy typed as NY7MaskRom. Unlike TELTENIXMaskRom.Clone, it copies
        /// nothing further, since this class holds no arrays.
        /// </summary>
        public override object Clone()
        {
            return (NY7MaskRom)base.Clone();
        }

        /// <summary>
        /// Sealed, so the constructor's call always reaches this body. It writes all seven
        /// chip-wide options. For each pin it replaces the UNKNOWN values left by the NY7MicronPin
        /// constructor with BIDIR, pull-high on, and the other three switches off.
        /// </summary>
        public sealed override void ResetMaskOptions()
        {
            this.VDD = VddVoltage.V3_0;
            this.IrCarry = IrCarry.LOW;
            this.IrFrequency = IrFreq.FREQ_37_04;
            this.PullHighR = PullHighR.WEAK;
            this.SystemClock = SystemClock.CLOCK_2MHZ;
            this.PwmCurrent = PwmCurrent.NORMAL;
            this.Gain = PushPullGain.GAIN_83;
            NY7MicronPin[] ny7Pins = this.Pins.Select(mp => mp as NY7MicronPin).ToArray();
            foreach (NY7MicronPin pin in ny7Pins)
            {
                pin.Type = MicronPinType.BIDIR;
                pin.PullHigh = OptionSwitch.ENABLE;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.ConstantSink = OptionSwitch.DISABLE;
                pin.RegisterPH = OptionSwitch.DISABLE;
            }
            return;
        }
    }
}
