/*
 * Turns a color picture into the bit stream written to SPI flash. Convert walks the picture row by
 * row, and for each pin in config.Pins it visits every column slot assigned to that pin. Each dot
 * adds 24 one-bit bytes in the LED type's color order, and each pin's bits are kept in a separate
 * list. reorderingValues then interleaves those lists one bit per pin in PinId order and packs the
 * bits into bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters {
    /// <summary>
    /// convert computer-shown data to the data we need to write to spi-flash.
    /// </summary>
    class Nx1PictureDataConverter {
        public byte[] Convert(IPicture pic, Nx1PictureDataConvertConfig config) {
            ColorPicture cpic = pic as ColorPicture;
            // Every pin gets this many slots per row, so all the per-pin lists end up the same
            // length, which reorderingValues needs. Slots beyond a pin's own indexes are sent as
            // black.
            int maxColumn = config.Pins.Max(pin => config.IndexesOfPin(pin).Count());
            var bitsoflines = new List<byte>();
            var dataOfPins = new SortedDictionary<PinId, List<byte>>();
            IEnumerable<int> rows = Enumerable.Range(0, config.Resolution);
            // Row order is reversed for counter-clockwise rotation and reversed again for a
            // rectangle, so with both set the rows run in their normal order.
            if (config.Direction == RotationDirection.COUNTER_CLOCKWISE) {
                rows = rows.Reverse();
            }
            if (config.IsRectangle) {
                rows = rows.Reverse();
            }
            foreach (int row in rows) {
                //每個Pin要透過12-bit訊號定義一個Line上Pin與點的對應關係
                foreach (PinId pin in config.Pins) {
                    //取得此pin的所有index (column)
                    var indexs = config.IndexesOfPin(pin);
                    //bits存放一個Frame上,每個pin所要led emit的訊號
                    if (!dataOfPins.ContainsKey(pin)) {
                        dataOfPins[pin] = new List<byte>();
                    }
                    List<byte> bits = dataOfPins[pin];                  
                    for (int resCount = 0; resCount < maxColumn; resCount++) {
                        //the led must emit 0.
                        int r = 0, g = 0, b = 0;
                        if (resCount < indexs.Count()) {//for not full column
                            ColorPictureDot dot = getDot(cpic, row, indexs.ElementAt(resCount));
                            Tuple<int, int, int> rgb = getRgbValues(dot, config);
                            r = rgb.Item1;
                            g = rgb.Item2;
                            b = rgb.Item3;
                        }
                        bits.AddRange(arrangeLEDData(config.LEDType, convertToBitArray(r), convertToBitArray(g), convertToBitArray(b)));
                    }
                }
            }//end of rows.
            bitsoflines.AddRange(this.reorderingValues(dataOfPins));
            return bitsoflines.ToArray();
        }

        /// <summary>
        /// This method reordering the information on differential pins.
        /// </summary>
        /// <param name="collection">bits of info of different pins.</param>
        private byte[] reorderingValues(SortedDictionary<PinId, List<byte>> collection) {
            // Takes one bit from each pin in key order per round and fills each byte from its
            // lowest bit up. lineCount counts the bits since the last word start. When a round
            // ends fewer than 8 bits and fewer than pinCount bits short of a 32-bit boundary, the
            // partial byte is flushed so the next round starts a new word. With 3 pins, 10 rounds
            // fill 30 bits, and the last 2 bits of that word stay zero.
            List<byte> bitsOfLines = new List<byte>();
            int pinCount = collection.Keys.Count();
            // Every list must have this length, because the loop stops only after a round whose
            // last read index is colCount - 1.
            int colCount = collection.Max(kvp => kvp.Value.Count);
            int bitCount = 0; //bit position in the current byte.
            int pinIndex = 0;
            byte currentByte = 0;
            var indexOfPin = new Dictionary<PinId, int>();
            int lineCount = 0;
            foreach (var psr in collection.Keys) { indexOfPin[psr] = 0; }
            PinId pinId;
            int temp;
            do {
                pinId = collection.Keys.ElementAt(pinIndex);
                temp = indexOfPin[pinId]++;
                byte data = collection[pinId][temp];
                currentByte |= (byte)(data << bitCount);
                bitCount++;
                lineCount++;
                if (bitCount == 8) {
                    bitsOfLines.Add(currentByte);
                    currentByte = 0;
                    bitCount = 0;
                }
                pinIndex++;
                if (pinIndex == pinCount) {
                    pinIndex = 0;
                    int gap = 32 - lineCount % 32;
                    if (gap < 8 && gap > 0 && gap < pinCount) {
                        bitsOfLines.Add(currentByte);
                        bitCount = 0;
                        currentByte = 0;
                        lineCount = 0;
                    }
                }
            } while (pinIndex != 0 || temp != colCount - 1);
            // The bits of an unfinished last byte are kept, with its unused high bits zero.
            if (bitCount > 0) {
                bitsOfLines.Add(currentByte);
            }
            return bitsOfLines.ToArray();
        }

        /// <summary>
        /// x is the row and y the column index; a dot of another type comes back as null.
        /// </summary>
        private ColorPictureDot getDot(IPicture picture, int x, int y) {
            ColorPictureDot d = picture[x, y] as ColorPictureDot;
            return d;
        }

        /// <summary>
        /// Returns the low 8 bits of value, most significant first, one bit per byte; 5 gives
        /// 0,0,0,0,0,1,0,1.
        /// </summary>
        private IEnumerable<byte> convertToBitArray(int value) {
            byte[] bits = new byte[8];
            for (int i = 7; i >= 0; i--) {
                bits[i] = (byte)(value & 0x1);
                value = value >> 1;
            }
            return bits;
        }

        private int valueScaling(int source, int percent) {
            return (int)((float)source * percent / 100);
        }

        /// <summary>
        /// Brightness is applied with integer division before the LED mapping, so 255 at 50 percent
        /// becomes 127.
        /// </summary>
        private Tuple<int, int, int> getRgbValues(ColorPictureDot dot, Nx1PictureDataConvertConfig config) {
            Tuple<int, int, int> rgb = config.LedValueMapping.Convert(dot.R * config.BrightnessPercent / 100,
                    dot.G * config.BrightnessPercent / 100,
                    dot.B * config.BrightnessPercent / 100);
            return new Tuple<int, int, int>(rgb.Item1, rgb.Item2, rgb.Item3);
        }

        /// <summary>
        /// An unlisted LED type falls back to green, red, blue order.
        /// </summary>
        private IEnumerable<byte> arrangeLEDData(ColorLEDType type, IEnumerable<byte> r, IEnumerable<byte> g, IEnumerable<byte> b) {
            switch (type) {
                case ColorLEDType.R_G_B: return r.Concat(g).Concat(b);
                case ColorLEDType.R_B_G: return r.Concat(b).Concat(g);
                case ColorLEDType.G_R_B: return g.Concat(r).Concat(b);
                case ColorLEDType.G_B_R: return g.Concat(b).Concat(r);
                case ColorLEDType.B_R_G: return b.Concat(r).Concat(g);
                case ColorLEDType.B_G_R: return b.Concat(g).Concat(r);
                default: return g.Concat(r).Concat(b);
            }
        }
    }
}
