/*
 * Identifies a device pin either as a port plus a pin number or as one of the two supply pins, GND
 * and VDD. Port/number pins come only from Get. Get interns them in a locked dictionary keyed by
 * the port shifted left eight bits and OR'd with the number, so each pair yields one shared
 * instance. Get(string) accepts "gnd", "vdd", or a port name followed by an optional dot and
 * digits, then hands off to Get(port, feet). GND and VDD are bare instances with no port, so Port
 * and Feet throw for them.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode
{
    public class PinName
    {
        private readonly MicronPort port;
        /// <summary>
        /// Starts at -1, so GND and VDD, built by the parameterless constructor, keep -1 here.
        /// </summary>
        private readonly int feet = -1;

        private PinName(MicronPort port, int feet)
        {
            this.port = port;
            this.feet = feet;
        }

        private PinName() { }

        public MicronPort Port
        {
            get
            {
                // No == operator is overloaded, so this is a reference comparison: only the two
                // shared supply instances are refused.
                if (this == PinName.VDD || this == PinName.GND)
                {
                    throw new NotSupportedException("Port property is not accessable for GND/VDD pin");
                }
                return port;
            }
        }

        public int Feet
        {
            get
            {
                if (this == PinName.VDD || this == PinName.GND)
                {
                    throw new NotSupportedException("Feet property is not accessable for GND/VDD pin");
                }
                return feet;
            }
        }

        public override bool Equals(object obj)
        {
            var lhs = this;
            var rhs = obj as PinName;
            if (rhs == null)
                return false;
            // A supply pin equals only the same supply instance; any other pin must match on both
            // port and pin number.
            if (lhs == VDD || rhs == VDD)
                return (lhs == VDD && rhs == VDD);
            if (lhs == GND || rhs == GND)
                return (lhs == GND && rhs == GND);
            return (lhs.port == rhs.port && lhs.feet == rhs.feet);
        }

        public override int GetHashCode()
        {
            // GND and VDD hash alike because both have the default port and -1, but Equals still
            // tells them apart.
            return HashCodeHelper.GetHashCode((int)port, feet);
        }

        public static PinName GND = new PinName();
        public static PinName VDD = new PinName();

        static Dictionary<int, PinName> pins = new Dictionary<int, PinName>();

        public static PinName Get(MicronPort port, int feet)
        {
            if (port == MicronPort.UNKNOWN || feet == -1)
            {
                throw new ArgumentException("unknown port cannot be unknown");
            }
            PinName pin;
            // Example: with a port value of 2 and pin 5, id is (2 << 8) | 5 = 517.
            int id = ((int)port << 8) | feet;

            // The lock makes lookup and insert one step, so concurrent callers for the same id get
            // the same instance.
            lock (pins)
            {
                if (!pins.TryGetValue(id, out pin))
                {
                    pin = new PinName(port, feet);
                    pins.Add(id, pin);
                }
            }
            return pin;
        }

        public static PinName Get(string name)
        {
            if (0 == string.Compare("gnd", name, StringComparison.OrdinalIgnoreCase))
            {
                return PinName.GND;
            }
            if (0 == string.Compare("vdd", name, StringComparison.OrdinalIgnoreCase))
            {
                return PinName.VDD;
            }
            // Matches whole names such as "pa3" or "PB.12"; the port part is "p" plus exactly one
            // letter.
            var regex = new Regex(@"^(?<PORT>p[a-z])\.?(?<FEET>[0-9]+)$", RegexOptions.IgnoreCase);
            var match = regex.Match(name);
            if (!match.Success)
            {
                throw new ArgumentException("unknown pin name: " + name);
            }
            var portname = match.Groups["PORT"].Value.ToLower();
            var port = MicronPort.UNKNOWN;
            // The enum parse ignores case; a letter pair with no MicronPort member is rejected
            // here.
            if (!Enum.TryParse<MicronPort>(portname, true, out port))
            {
                throw new ArgumentException("unknown port: " + portname);
            }
            var feet = -1;
            int.TryParse(match.Groups["FEET"].Value, out feet);
            return Get(port, feet);
        }
    }
}
