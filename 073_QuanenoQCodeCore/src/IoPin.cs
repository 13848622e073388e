/*
 * Parses pin names from script text into port-and-number pairs and formats them back. Create tries
 * GND and VDD first, which return shared SpecialPin instances. It then tries three patterns:
 * letters followed by digits, letters dot digits, and a compound letters-digits_letters-digits
 * name dot digits. Pins compare equal by port and number alone, so a parsed pin matches a stored
 * one and can key a dictionary. SpecialPin keeps a fixed text that both ToString overloads return.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    public class IoPin
    {
        /// <summary>
        /// Returns false with a null pin on null input, when no pattern matches, when the
        /// uppercased letters are not a MicronPort name, or when the number does not fit an int.
        /// Create never returns NULL.
        /// </summary>
        public static bool Create(string text, out IoPin pin)
        {
            var s = text?.Trim();

            if (s == null)
            {
                pin = null;
                return false;
            }

            if (Regex.IsMatch(s, "^GND$", RegexOptions.IgnoreCase))
            {
                pin = GND;
                return true;
            }

            if (Regex.IsMatch(s, "^VDD$", RegexOptions.IgnoreCase))
            {
                pin = VDD;
                return true;
            }

            // For example " pb12 " trims to pb12, splits into pb and 12, and becomes port PB,
            // number 12, if MicronPort defines PB.
            var m = Regex.Match(s, @"^([A-Za-z]+)([0-9]+)$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                MicronPort port;
                int feet;
                if (Enum.TryParse(m.Groups[1].Value.ToUpper(), out port)
                    && int.TryParse(m.Groups[2].Value, out feet))
                {
                    pin = new IoPin(port, feet);
                    return true;
                }
            }

            m = Regex.Match(s, @"^([A-Za-z]+)\.([0-9]+)$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                MicronPort port;
                int feet;
                if (Enum.TryParse(m.Groups[1].Value.ToUpper(), out port)
                    && int.TryParse(m.Groups[2].Value, out feet))
                {
                    pin = new IoPin(port, feet);
                    return true;
                }
            }

            m = Regex.Match(s, @"^([A-Za-z]+[0-9]+_[A-Za-z]+[0-9]+)\.([0-9]+)$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                MicronPort port;
                int feet;
                if (Enum.TryParse(m.Groups[1].Value.ToUpper(), out port)
                    && int.TryParse(m.Groups[2].Value, out feet))
                {
                    pin = new IoPin(port, feet);
                    return true;
                }
            }
            pin = null;

            return false;
        }

        /// <summary>
        /// All three share port -1 and differ only by Feet, which keeps them unequal to each other
        /// and to any parsed pin, whose number is never negative.
        /// </summary>
        public static readonly SpecialPin GND = new SpecialPin("GND", (MicronPort)(-1), -1);
        public static readonly SpecialPin VDD = new SpecialPin("VDD", (MicronPort)(-1), -2);
        public static readonly SpecialPin NULL = new SpecialPin("-", (MicronPort)(-1), -3);

        public IoPin(MicronPort port, int feet)
        {
            Port = port;
            Feet = feet;
        }

        public MicronPort Port { get; private set; }

        public int Feet { get; private set; }
        
        public bool ConstSink { get; set; }

        public override string ToString()
        {
            // Produces the letters-digits form that the first Create pattern reads back.
            return string.Format("{0}{1}", Port, Feet);
        }

        public virtual string ToString(string format)
        {
            // F gives the dotted form of the second pattern. Any other format returns an empty
            // string.
            if (format == "F")
            {
                return string.Format("{0}.{1}", Port, Feet);
            }
            else
            {
                return string.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            // ConstSink is ignored, and a SpecialPin equals any IoPin with the same port and
            // number.
            var p = obj as IoPin;

            return p != null && Port == p.Port && Feet == p.Feet;
        }

        public override int GetHashCode()
        {
            // Port fills the upper 16 bits and Feet the lower: a port whose value is 2 with Feet 5
            // hashes to 131077.
            return (int)Port << 16 | Feet;
        }
    }

    public class SpecialPin : IoPin
    {
        private string Text { get; set; } = "";

        public SpecialPin(string text, MicronPort port, int feet)
            : base(port, feet)
        {
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }

        public override string ToString(string format)
        {
            return Text;
        }
    }
}
