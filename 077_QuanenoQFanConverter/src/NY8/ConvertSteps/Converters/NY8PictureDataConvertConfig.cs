/*
 * Holds the settings NY8PictureDataConverter needs: the target body, rotation direction,
 * resolution, and the ordered output pins.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps.Converters
{
    class NY8PictureDataConvertConfig
    {
        public MaskRomId Body { get; set; }

        public RotationDirection Direction { get; set; }

        public int Resolution { get; set; }

        public void AddPins(IEnumerable<PinId> pins)
        {
            // Appends instead of replacing, so repeated calls add up; list order is the column
            // order the converter reads from the picture.
            this.pins.AddRange(pins);
        }

        public IEnumerable<PinId> Pins
        {
            get
            {
                return this.pins;
            }
        }

        private List<PinId> pins = new List<PinId>();
    }
}
