/*
 * Describes one pin by port type, foot number and mode, and copies itself field by field so a
 * template can seed new pins.
 */
using System;

namespace Quaneno.Core
{
    public class AsicPin : ICloneable
    {
        internal AsicPin(AsicPortType portType = AsicPortType.OKY, int feet = 0, AsicPortModeType portModeType = AsicPortModeType.Input)
        {
            PortType = portType;
            Feet = feet;
            PortModeType = portModeType;
        }

        public AsicPortType PortType { get; internal set; }
        public int Feet { get; internal set; }
        public AsicPortModeType PortModeType { get; internal set; }

        public override string ToString()
        {
            // A foot of zero, the constructor default, prints only the port type, e.g. OKY; foot 3
            // prints OKY.3.
            if (Feet != 0)
            {
                return $"{PortType}.{Feet}";
            }
            else
            {
                return $"{PortType}";
            }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
