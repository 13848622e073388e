using System;
using System.Collections.Generic;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters
{
    /// <summary>
    /// How a picture becomes LED string data: the strings (pins and the picture rows they
    /// light), the picture's size and orientation, and the LEDs' colour handling.
    /// </summary>
    class Nx1PictureDataConvertConfig
    {
        private readonly LedStringPinMapping mapping;

        public Nx1PictureDataConvertConfig(LedStringPinMapping mapping)
        {
            this.mapping = mapping;
        }

        public IEnumerable<PinId> Pins
        {
            get { return this.mapping.Pins; }
        }

        public IEnumerable<int> IndexesOfPin(PinId pin)
        {
            return this.mapping.GetLedIndexesOf(pin);
        }

        public int Resolution { get; set; }

        public RotationDirection Direction { get; set; }

        public bool IsRectangle { get; set; }

        public IColorLedValueMapping LedValueMapping { get; set; }

        public int BrightnessPercent { get; set; }

        public ColorLEDType LEDType { get; set; }
    }
}
