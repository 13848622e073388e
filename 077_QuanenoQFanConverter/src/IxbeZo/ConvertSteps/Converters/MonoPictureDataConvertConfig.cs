/*
 * Settings for MonoPictureDataConverter: the pin count sets the bytes per column, Resolution sets
 * the column count, and the i-th pin takes the i-th row.
 */
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    class MonoPictureDataConvertConfig
    {
        public int TotalPinCount { get; set; }
        public int Resolution { get; set; }
        public IEnumerable<PinId> Pins { get { return this.pins; } }
        public RotationDirection Direction { get; set; }
        private List<PinId> pins = new List<PinId>();
        public void AddPins(IEnumerable<PinId> pins)
        {
            this.pins.AddRange(pins);
        }
    }
}
