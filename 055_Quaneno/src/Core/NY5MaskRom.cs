/*
 * Holds the NY5 chip-wide options, including a system clock limited to 1 or 2 MHz, and the per-pin
 * settings, and converts them to and from a mask_options XML element. The constructor resets
 * everything after the base class has cloned the profile pins, and Clone copies the options by
 * value with fresh pins. Saving writes clock, vdd, ir_carrier, ir_freq, prf, pull_high_r,
 * pwm_current and one pin element per pin; loading reads the same names in that order and updates
 * the pins found by port and feet.
 */
using System.Linq;
using System.Xml;
using Quaneno.Util;

namespace Quaneno.Core
{
    public class NY5MaskRom : MicronMaskRomBase, IXmlConvertable
    {
        #region Constructor

        internal NY5MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) :
            base(id, series, profile)
        {
            ResetMaskOptions();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter accepts CLOCK_1MHZ and CLOCK_2MHZ; any other value, UNKNOWN included, throws
        /// ArgumentOutOfRangeException and keeps the previous clock.
        /// </summary>
        public SystemClock SystemClock
        {
            get => systemClock;

            set
            {
                switch (value)
                {
                    case Quaneno.Core.SystemClock.CLOCK_1MHZ:
                    case Quaneno.Core.SystemClock.CLOCK_2MHZ:
                        systemClock = value;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException(System.Convert.ToString("NY5 only support 1/2MHz System Clock"));
                }
            }
        }

        public PwmCurrent PwmCurrent { get; set; }

        public VddVoltage Vdd { get; set; }

        /// <summary>
        /// The pull-high resistor strength is chip-wide here, while NY4 keeps one per pin.
        /// </summary>
        public PullHighR PullHighR { get; set; }

        public IrCarry IrCarry { get; set; }

        public OptionSwitch PauseResume { get; set; }

        public IrFreq IrFreq { get; set; }

        /// <summary>
        /// Starts at UNKNOWN, a value the setter would reject; the constructor's reset replaces it
        /// with CLOCK_1MHZ.
        /// </summary>
        private SystemClock systemClock = Quaneno.Core.SystemClock.UNKNOWN;

        #endregion

        #region RBase Abstract Members

        public sealed override void ResetMaskOptions()
        {
            IrCarry = IrCarry.LOW;
            IrFreq = IrFreq.FREQ_37_04;
            PauseResume = OptionSwitch.DISABLE;
            PullHighR = PullHighR.WEAK;
            PwmCurrent = PwmCurrent.NORMAL;
            // Written to the field rather than the property; CLOCK_1MHZ would pass the setter
            // anyway.
            systemClock = Quaneno.Core.SystemClock.CLOCK_1MHZ;
            Vdd = VddVoltage.V3_0;

            // Each pin must be an NY5MicronPin; otherwise the as-cast gives null and the first
            // assignment throws.
            foreach (var pin in Pins.Select(p => p as NY5MicronPin))
            {
                pin.InputType = MicronPinInputType.PULL_HIGH;
                pin.LargeSink = OptionSwitch.DISABLE;
                pin.OutputInitial = OutputInitial.LOW;
                pin.Type = MicronPinType.BIDIR;
            }
        }

        #endregion

        #region IXmlConvertable Members

        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            var mask_options = doc.CreateElement("mask_options");

            var clock = doc.CreateElement("clock");
            // Saved from the field, so the text written is whatever reset, the setter or a load
            // stored last.
            clock.InnerText = systemClock.ToString();
            mask_options.AppendChild(clock);

            var vdd = doc.CreateElement("vdd");
            vdd.InnerText = Vdd.ToString();
            mask_options.AppendChild(vdd);

            var ir_carry = doc.CreateElement("ir_carrier");
            ir_carry.InnerText = IrCarry.ToString();
            mask_options.AppendChild(ir_carry);

            var ir_freq = doc.CreateElement("ir_freq");
            ir_freq.InnerText = IrFreq.ToString();
            mask_options.AppendChild(ir_freq);

            // The element named prf carries PauseResume.
            var prf = doc.CreateElement("prf");
            prf.InnerText = PauseResume.ToString();
            mask_options.AppendChild(prf);

            var pull_high_r = doc.CreateElement("pull_high_r");
            pull_high_r.InnerText = PullHighR.ToString();
            mask_options.AppendChild(pull_high_r);

            var pwm_current = doc.CreateElement("pwm_current");
            pwm_current.InnerText = PwmCurrent.ToString();
            mask_options.AppendChild(pwm_current);

            var pins = doc.CreateElement("pins");
            mask_options.AppendChild(pins);

            // The explicit cast in the foreach throws InvalidCastException on a pin that is not an
            // NY5MicronPin.
            foreach (NY5MicronPin pin in Pins)
            {
                var xmlPin = doc.CreateElement("pin");
                xmlPin.SetAttribute("port", pin.Port.ToString());
                xmlPin.SetAttribute("feet", System.Convert.ToString(pin.Feet));
                xmlPin.SetAttribute("type", pin.Type.ToString());
                xmlPin.SetAttribute("input_type", pin.InputType.ToString());
                xmlPin.SetAttribute("output_initial", pin.OutputInitial.ToString());
                xmlPin.SetAttribute("large_sink", pin.LargeSink.ToString());
                pins.AppendChild(xmlPin);
            }

            return mask_options;
        }

        public bool LoadFromXmlNode(XmlNode node)
        {
            // A wrong root returns false with nothing changed; a missing later element returns
            // false after the earlier options have already been assigned.
            if (node.Name != "mask_options")
            {
                return false;
            }

            var clock = node.SelectSingleNode("clock");
            if (clock == null)
            {
                return false;
            }
            // Enum.Parse throws ArgumentException for text that names no SystemClock member; every
            // parse below behaves the same way for its own enum.
            systemClock = (SystemClock)System.Enum.Parse(typeof(SystemClock), clock.InnerText.Trim());

            var vdd = node.SelectSingleNode("vdd");
            if (vdd == null)
            {
                return false;
            }
            Vdd = (VddVoltage)System.Enum.Parse(typeof(VddVoltage), vdd.InnerText.Trim());

            var ir_carry = node.SelectSingleNode("ir_carrier");
            if (ir_carry == null)
            {
                return false;
            }
            IrCarry = (IrCarry)System.Enum.Parse(typeof(IrCarry), ir_carry.InnerText.Trim());

            var ir_freq = node.SelectSingleNode("ir_freq");
            if (ir_freq == null)
            {
                return false;
            }
            IrFreq = (IrFreq)System.Enum.Parse(typeof(IrFreq), ir_freq.InnerText.Trim());

            var prf = node.SelectSingleNode("prf");
            if (prf == null)
            {
                return false;
            }
            PauseResume = (OptionSwitch)System.Enum.Parse(typeof(OptionSwitch), prf.InnerText.Trim());


            var pull_high_r = node.SelectSingleNode("pull_high_r");
            if (pull_high_r == null)
            {
                return false;
            }
            PullHighR = (PullHighR)System.Enum.Parse(typeof(PullHighR), pull_high_r.InnerText.Trim());


            var pwm_current = node.SelectSingleNode("pwm_current");
            if (pwm_current == null)
            {
                return false;
            }
            PwmCurrent = (PwmCurrent)System.Enum.Parse(typeof(PwmCurrent), pwm_current.InnerText.Trim());


            // Pins absent from the XML keep their current settings, and having no pin elements at
            // all still returns true.
            var nodes = node.SelectNodes("pins/pin");
            foreach (XmlNode xml_pin in nodes)
            {
                // A missing attribute gives a null XmlAttribute, and reading Value then throws
                // NullReferenceException.
                var port = (MicronPort)System.Enum.Parse(typeof(MicronPort), xml_pin.Attributes["port"].Value.Trim());
                var feet = StringUtils.ParseInteger(xml_pin.Attributes["feet"].Value.Trim(), 1024);
                // GetPin gives null for an unknown port and feet, and the assignment below then
                // throws NullReferenceException.
                var pin = GetPin(port, feet) as NY5MicronPin;
                pin.Type = (MicronPinType)System.Enum.Parse(typeof(MicronPinType), xml_pin.Attributes["type"].Value.Trim());
                pin.InputType = (MicronPinInputType)System.Enum.Parse(typeof(MicronPinInputType), xml_pin.Attributes["input_type"].Value.Trim());
                pin.OutputInitial = (OutputInitial)System.Enum.Parse(typeof(OutputInitial), xml_pin.Attributes["output_initial"].Value.Trim());
                pin.LargeSink = (OptionSwitch)System.Enum.Parse(typeof(OptionSwitch), xml_pin.Attributes["large_sink"].Value.Trim());
            }

            return true;
        }

        #endregion

        public override object Clone()
        {
            // MemberwiseClone in the base keeps the runtime type, so the cast holds and
            // systemClock is copied along with the other fields.
            return (NY5MaskRom)base.Clone();
        }
    }
}
