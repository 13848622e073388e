using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters
{
    /// <summary>
    /// Encodes the masks of a circle stepping: for each mask, one byte per LED of the strings in
    /// pin order, Enable where the mask lights the LED.
    /// </summary>
    class Nx1CircleSteppingPatternConverter
    {
        public byte[] Convert(IEnumerable<SteppingMask> masks, LedStringPinMapping mapping)
        {
            List<byte> data = new List<byte>();
            foreach (SteppingMask mask in masks)
            {
                foreach (PinId pin in mapping.Pins)
                {
                    foreach (int led in mapping.GetLedIndexesOf(pin))
                    {
                        data.Add(mask.IsOn(led) ? Nx1FirmwareApi.Enable : Nx1FirmwareApi.Disable);
                    }
                }
            }
            return data.ToArray();
        }
    }
}
