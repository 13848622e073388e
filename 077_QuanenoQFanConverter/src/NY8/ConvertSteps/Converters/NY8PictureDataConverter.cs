/*
 * Converts a mono picture into an array of bit masks, one per row, for the NY8 bodies. Each entry
 * starts as 0x3FFF (all bits set means all LEDs off). For each lit cell, the bit assigned to that
 * column's pin on the chosen body is flipped. Rotation direction decides whether rows are read
 * forward or in reverse.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps.Converters
{
    class NY8PictureDataConverter
    {
        public int[] Convert(MonoPicture picture, NY8PictureDataConvertConfig config)
        {
            // The loop runs over picture.Resolution rows while the array has config.Resolution
            // entries, so the picture's resolution must not exceed the configured one.
            int[] sram = new int[config.Resolution];
            PinId[] pins = config.Pins.ToArray();
            Dictionary<PinId, int> pinIndexes = this.getPinIndexes(config);

            // 初始值(全1表示全熄灭)
            int index = 0;
            for (int destIndex = picture.Resolution - 1, i = index; i <= destIndex; ++i)
            {
                sram[i] = 0x3FFF;
                for (int j = 0; j < pins.Length; j++)
                {
                    PinId pin = pins[j];

                    // Column j of the picture belongs to the j-th configured pin.
                    // Counter-clockwise reads rows in reverse: with resolution 4, row 0 reads
                    // picture row 3. Example for NY8A053A: a lit PB2 flips bit 2, so 0x3FFF
                    // becomes 0x3FFB. A pin missing from the body's table throws
                    // KeyNotFoundException.
                    if (config.Direction == RotationDirection.CLOCKWISE ? picture[i, j].IsLight : picture[destIndex - i, j].IsLight)
                        sram[i] = sram[i] ^ (1 << pinIndexes[pin]);
                }
            }

            return sram;
        }

        /// <summary>
        /// Only NY8A053A and NY8A054 have tables; any other body throws ArgumentException.
        /// </summary>
        private Dictionary<PinId, int> getPinIndexes(NY8PictureDataConvertConfig config)
        {
            if (config.Body == MaskRomId.NY8A053A)
                return NY8PictureDataConverter.pinIndexesOf8A053;
            if (config.Body == MaskRomId.NY8A054)
                return NY8PictureDataConverter.pinIndexesOf8A054;

            throw new ArgumentException("not supported body");
        }

        /// <summary>
        /// On this body, port B pins take bits 0 to 7 and port A pins take bits 8 to 11.
        /// </summary>
        static Dictionary<PinId, int> pinIndexesOf8A053 { get; set; } = new Dictionary<PinId, int>()
        {
            { PinId.PA0, 8 },
            { PinId.PA1, 9 },
            { PinId.PA2, 10 },
            { PinId.PA3, 11 },
            { PinId.PB0, 0 },
            { PinId.PB1, 1 },
            { PinId.PB2, 2 },
            { PinId.PB3, 3 },
            { PinId.PB4, 4 },
            { PinId.PB5, 5 },
            { PinId.PB6, 6 },
            { PinId.PB7, 7 },
        };

        /// <summary>
        /// On this body, port A pins take bits 0 to 7 and port B pins take bits 8 to 13.
        /// </summary>
        static Dictionary<PinId, int> pinIndexesOf8A054 { get; set; } = new Dictionary<PinId, int>()
        {
            { PinId.PA0, 0 },
            { PinId.PA1, 1 },
            { PinId.PA2, 2 },
            { PinId.PA3, 3 },
            { PinId.PA4, 4 },
            { PinId.PA5, 5 },
            { PinId.PA6, 6 },
            { PinId.PA7, 7 },
            { PinId.PB0, 8 },
            { PinId.PB1, 9 },
            { PinId.PB2, 10 },
            { PinId.PB3, 11 },
            { PinId.PB4, 12 },
            { PinId.PB5, 13 },
        };
    }
}
