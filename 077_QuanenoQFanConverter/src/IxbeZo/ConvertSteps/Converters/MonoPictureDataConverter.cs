/*
 * Packs a one-bit picture into bytes, with totalByteCount bytes for each column. For each column j
 * and configured pin i, a lit dot sets one bit in that column's bytes. The bit number is the pin's
 * OutputPaternFromat value modulo 8. A and B pins go to byte 0, C and D to byte 1, and E and F to
 * byte 2. When the rotation is not clockwise, column Resolution-1-j is read instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    class MonoPictureDataConverter
    {
        public int[] Convert(MonoPicture picture, MonoPictureDataConvertConfig config)
        {
            // Computes ceil((TotalPinCount - 1) / 8), e.g. 17 pins give 2 and 9 pins give 1. Pins
            // in E or F write byte 2, so they need at least 3.
            int totalByteCount = ( config.TotalPinCount - 1 ) / 8;
            if ((config.TotalPinCount - 1) % 8 > 0)
            {
                totalByteCount++;
            }
            // The buffer is sized from config.Resolution but the loop runs over picture.Resolution
            // columns, so the picture's resolution must not exceed the config's.
            int[] paternBuffer = new int[config.Resolution * totalByteCount];
            var pins = config.Pins.ToArray();
            int imageBegin = 0;
            var offset = imageBegin + 0;
            // offset is always 0, so j runs from 0 to picture.Resolution - 1, and x is the last
            // column index used for mirroring.
            for (int x = picture.Resolution - 1, j = offset; j <= x ; j++)
            {
                for (int i = 0; i < pins.Length; i++)
                {
                    PinId pin = pins[i];
                    bool dot;
                    if (config.Direction == RotationDirection.CLOCKWISE)
                    {
                        dot = (picture[j, i] == MonoPictureDot.LIGHT);
                    }
                    else
                    {
                        dot = (picture[x - j, i] == MonoPictureDot.LIGHT);
                    }

                    if (dot)
                    {
                        // Pins outside A to F set no bit. As an example, PC1 maps to 9, which
                        // becomes bit 1 of byte 1.
                        if (pin == PinId.PA0 || pin == PinId.PA1 || pin == PinId.PA2 || pin == PinId.PA3 || pin == PinId.PB0 || pin == PinId.PB1 || pin == PinId.PB2 || pin == PinId.PB3)
                        {
                            // PA`s address 0, start at 0 mean PORT
                            paternBuffer[totalByteCount * j + 0] |= 1 << OutputPaternFromat[pin] % 8;
                        }
                        else if (pin == PinId.PC0 || pin == PinId.PC1 || pin == PinId.PC2 || pin == PinId.PC3 || pin == PinId.PD0 || pin == PinId.PD1 || pin == PinId.PD2 || pin == PinId.PD3)
                        {
                            // PC`s address 1
                            paternBuffer[totalByteCount * j + 1] |= 1 << OutputPaternFromat[pin] % 8;
                        }
                        else if (pin == PinId.PE0 || pin == PinId.PE1 || pin == PinId.PE2 || pin == PinId.PE3 || pin == PinId.PF0 || pin == PinId.PF1 || pin == PinId.PF2 || pin == PinId.PF3)
                        {
                            // PE`s address 2
                            paternBuffer[totalByteCount * j + 2] |= 1 << OutputPaternFromat[pin] % 8;
                        }
                    }
                }
            }
            return paternBuffer;
        }
        ///  PA0 |  PA1 |  PA2 |  PA3 |  PB0 |  PB1 |  PB2 |  PB3 |  PC0 |  PC1 |  PC2 |  PC3 |  PD0 |  PD1 |  PD2 |  PD3 |  PE0 |  PE1 |  PE2 |  PE3 |  PF0 |  PF1 |  PF2 |  PF3
        ///   0  |  1   |  2   |  3   |  4   |  5   |  6   |  7   |  8   |  9   |  10  |  11  |  12  |  13  |  14  |  15  |  16  |  17  |  18  |  19  |  20  |  21  |  22  |  23
        private static Dictionary<PinId, int> OutputPaternFromat = new Dictionary<PinId, int>
        {
            { PinId.PA0, 0 }, { PinId.PA1, 1 }, { PinId.PA2, 2 }, { PinId.PA3, 3 }, 
            { PinId.PB0, 4 }, { PinId.PB1, 5 }, { PinId.PB2, 6 }, { PinId.PB3, 7 },
            { PinId.PC0, 8 }, { PinId.PC1, 9 }, { PinId.PC2, 10}, { PinId.PC3, 11},
            { PinId.PD0, 12}, { PinId.PD1, 13}, { PinId.PD2, 14}, { PinId.PD3, 15},
            { PinId.PE0, 16}, { PinId.PE1, 17}, { PinId.PE2, 18}, { PinId.PE3, 19},
            { PinId.PF0, 20}, { PinId.PF1, 21}, { PinId.PF2, 22}, { PinId.PF3, 23},
        };
        private MonoPictureDot getDot(IPicture picture, int x, int y)
        {
            return picture[x, y] as MonoPictureDot;
        }
    }
}
