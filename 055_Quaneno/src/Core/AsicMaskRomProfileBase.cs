/*
 * Stores a chip family and a template pin, and builds pins by copying that template and
 * overwriting its three settings.
 */
using System.Collections.Generic;

namespace Quaneno.Core
{
    internal class AsicMaskRomProfileBase : IMaskRomProfile
    {
        private readonly AsicPin _asicPin;
        public readonly List<AsicPin> Pins = new List<AsicPin>();

        internal AsicMaskRomProfileBase(ChipFamily family, AsicPin asicPin)
        {
            Family = family;
            _asicPin = asicPin;
        }

        public ChipFamily Family { get;}
        public bool Supports(HardwareFunction function)
        {
            // No function is reported as supported.
            return false;
        }
        internal void AddPin(AsicPin pin)
        {
            Pins.Add(pin);
        }
        internal AsicPin CreatePin(AsicPortType portType, int feet, AsicPortModeType asicPortModeType)
        {
            // The template is copied, not changed, so each created pin is independent; a null
            // template gives null and the next line throws.
            var pin = (AsicPin) _asicPin?.Clone();
            if (pin == null) throw new System.InvalidOperationException("No template pin is set.");
            pin.PortType = portType;
            pin.Feet = feet;
            pin.PortModeType = asicPortModeType;
            return pin;
        }
    }
}
