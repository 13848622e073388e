using System;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// A pin of the chip: port and foot. Its name ("PA0" ... "PH15") is how projects store it and
    /// how the converter's PinId names it; two pins are equal when port and foot are.
    /// </summary>
    public class ChipPin
    {
        public ChipPin(MicronPort port, int feet)
        {
            Port = port;
            Feet = feet;
        }

        public MicronPort Port { get; }

        public int Feet { get; }

        /// <summary>
        /// Reads a pin name such as "PB3"; throws ArgumentException for any other text.
        /// </summary>
        public static ChipPin Create(string name)
        {
            Match match = Regex.Match(name ?? string.Empty, @"^P(?<PORT>[A-H])(?<FEET>\d+)$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ArgumentException("pin name parsing error: " + name);
            }
            MicronPort port = MicronPort.PA + (char.ToUpper(match.Groups["PORT"].Value[0]) - 'A');
            return new ChipPin(port, int.Parse(match.Groups["FEET"].Value));
        }

        /// <summary>
        /// The port's letter is taken from its number (PA is 0), as several port names share a
        /// number.
        /// </summary>
        public override string ToString()
        {
            int index = Port - MicronPort.PA;
            if (index < 0 || index > 7)
            {
                return Port.ToString() + Feet;
            }
            return "P" + (char)('A' + index) + Feet;
        }

        public override bool Equals(object obj)
        {
            return obj is ChipPin other && other.Port == Port && other.Feet == Feet;
        }

        public override int GetHashCode()
        {
            return ((int)Port << 8) ^ Feet;
        }
    }
}
