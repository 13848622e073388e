/*
 * Turns a color picture into a flat int array, one fixed-size block for each column t, added in t
 * order. For each column it reads one dot per configured LED, taking columns in reverse unless the
 * rotation is clockwise. It then sets the bits of that LED's R, G and B pins in the block, one bit
 * per array element position, 8 bits per element.
 */
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters
{
    class ColorPictureDataConverter
    {
        public int[] Convert(ColorPicture picture, ColorPictureDataConvertConfig config)
        {
            var count = config.Pins.Count();
            var PortCount = config.PortCount;
            List<int> data = new List<int>();
            for (int t = 0; t < picture.Resolution; t++)
            {
                // The block size is half the port count rounded up, e.g. 5 ports give 3.
                // IXBEZO_RGB27 doubles it to get a second half.
                var buffSize = (PortCount + 1) / 2;
                if (config.ColorScheme == ColorScheme.IXBEZO_RGB27)
                {
                    buffSize *= 2;
                }
                int[] buff = new int[buffSize];
                List<ColorPictureDot> dots = new List<ColorPictureDot>();
                // x walks the configured LEDs; getDot reads picture[column, x], so the LED is the
                // second index.
                for (int x = 0; x < count; x++)
                {
                    ColorPictureDot dot;
                    if (config.Direction == RotationDirection.CLOCKWISE)
                    {
                        dot = getDot(picture, t, x);
                    }
                    else
                    {
                        // Reads the mirrored column, e.g. Resolution 100 with t 0 reads column 99.
                        dot = getDot(picture, picture.Resolution - t - 1, x);
                    }
                    dots.Add(dot);
                }
                fillData(buff, dots, config);
                data.AddRange(buff);
            }
            return data.ToArray();
        }
        private ColorPictureDot getDot(IPicture picture, int x, int y)
        {
            return picture[x, y] as ColorPictureDot;
        }
        /// <summary>
        /// Pairs dots and LEDs by position, so the LED list must have at least as many entries as
        /// there are dots.
        /// </summary>
        private void fillData(int[] buffer, List<ColorPictureDot> dots, ColorPictureDataConvertConfig config)
        {
            var pins = config.Pins;
            var scheme = config.ColorScheme;
            for (int i = 0; i < dots.Count; i++)
            {
                ColorPictureDot dot = dots[i];
                RGBLed led = pins.ElementAt(i);
                setBufferBit(buffer, led.R, dot.R, scheme);
                setBufferBit(buffer, led.G, dot.G, scheme);
                setBufferBit(buffer, led.B, dot.B, scheme);
            }
        }
        /// <summary>
        /// A zero channel sets nothing. The first &gt;= test that passes picks the pin's group,
        /// which requires PinId values to rise from P_Fill_Space through PF. Offsets start at 4, 8,
        /// 12, 16, 20, 24 and 28; lower pins use their own enum value. E.g. PB1 gives offset 13,
        /// which is element 1, bit 5.
        /// </summary>
        private void setBufferBit(int[] buffer, PinId pin, int value, ColorScheme scheme)
        {
            if (value == 0)
            {
                return;
            }
            int offset = -1;
            if (pin >= PinId.PF0)
            {
                //F下标递增
                offset = 28 + (pin - PinId.PF0);
            }
            else if (pin >= PinId.PE0)
            {
                //E下标递增
                offset = 24 + (pin - PinId.PE0);
            }
            else if (pin >= PinId.PD0)
            {
                //D下标递增
                offset = 20 + (pin - PinId.PD0);
            }
            else if (pin >= PinId.PC0)
            {
                //C下标递增
                offset = 16 + (pin - PinId.PC0);
            }
            else if (pin >= PinId.PB0)
            {
                //B下标递增
                offset = 12 + (pin - PinId.PB0);
            }
            else if (pin >= PinId.PA0)
            {
                //A下标递增
                offset = 8 + (pin - PinId.PA0);
            }
            else if (pin >= PinId.P_Fill_Space_0)
            {
                //FS下标递增
                offset = 4 + (pin - PinId.P_Fill_Space_0);
            }
            else
            {
                //P下标递增
                offset = (int)pin;
            }
            // For IXBEZO_RGB27, any nonzero value sets the bit in the second half, and values
            // above 128 also set it in the first half, so 128 and 255 differ. E.g. offset 13 in a
            // 6-element block sets element 4 bit 5, and for 255 also element 1 bit 5. Any scheme
            // other than the two checked leaves the block unchanged.
            if (scheme == ColorScheme.IXBEZO_RGB27)
            {
                //后半部分为 1
                buffer[buffer.Length / 2 + offset / 8] |= 1 << offset % 8;
                //value == 128 保持只为1
                if (value > 128)
                {
                    //值为255时
                    //前半部分为 1
                    buffer[offset / 8] |= 1 << offset % 8;
                }
            }
            else if (scheme == ColorScheme.IXBEZO_RGB8)
            {
                //value != 0 后半部分为 1
                buffer[offset / 8] |= 1 << offset % 8;
            }
        }
    }
}
