/*
 * Encodes the scrolling-text format for a panel of LEDWidth by LEDLength pixels built from square
 * tiles of MatrixUnit pixels. It builds one visiting order of pixels within a tile from
 * MatrixFormat, turned by MatrixRotate, as pixel indices of the first tile. For each frame, each
 * visited pixel and each channel, it gathers that pixel from every tile, tile row by tile row,
 * optionally remapped by ReorderIndexs. It then packs those bytes into bit planes with
 * DataConvert. As in the POV encoder, the payload follows the header, format byte and information
 * block behind a four-byte length.
 */
using Quaneno.Action.Collection;
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.Signal;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Quaneno.Action.ScrollingTextEncoder;

namespace Quaneno.Action
{
    class ScrollingTextEncoder : AbstractLEDStripEncoder<ScrollingTextEncodingConfigure>
    {
        #region private class
        static class MatrixRotateConverter
        {
            /// <summary>
            /// The byte is one more than the number of clockwise quarter-turns applied, so Zero
            /// gives none and Two_Hundred_Seventy gives three.
            /// </summary>
            readonly static Dictionary<MatrixRotate, byte> COLLECTION = new Dictionary<MatrixRotate, byte>()
            {
                { MatrixRotate.Zero, 1},
                { MatrixRotate.Ninety, 2 },
                { MatrixRotate.One_Hundred_Eighty, 3 },
                { MatrixRotate.Two_Hundred_Seventy, 4 },
            };
            static MatrixRotate DEFAULT_VALUE => MatrixRotate.Zero;

            internal static byte Convert(MatrixRotate value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];

            internal static MatrixRotate Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var kvp in COLLECTION)
                        if (kvp.Value == value)
                            return kvp.Key;
                }
                return DEFAULT_VALUE;
            }
        }
        #endregion

        internal override LEDStripEncodingResult Encode(LEDStripFile file, LEDStripEncodingConfigure iconfigure, IProgressHandler handler)
        {
            if (!iconfigure.AnalyzeConfigure())
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(ScrollingTextEncodingConfigure));
            if ((file.Signals.Count % 3) != 0) // 3 line(source)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0000, iconfigure.FilePath);

            var configure = GetFullConfigure(iconfigure);

            if (configure == null)
                throw new ArgumentException("set single string encoding configure not support this function.", nameof(ScrollingTextEncodingConfigure));

            // Example: a 16 by 8 panel needs 16*8*3 = 384 signals.
            if (file.Signals.Count != (configure.LEDWidth * configure.LEDLength * 3))// rgb
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0002, iconfigure.FilePath, additionReplacements: new Tuple<string, string>("LED_STRIP_FORMAT", "Scrolling-Text"));

            var signals = GenerateSignals(file, iconfigure.FileColorOrder, configure.LEDColorOrder);
            //result
            var result = new LEDStripEncodingResult(ActionEncodingResultCode.I0000, file);

            //header
            var datas = GenerateHeader();
            datas.Add(ActionEncodingLEDStripFormatConverter.Convert(iconfigure.Format));
            datas.AddRange(GenerateInformation(new List<SingleStringDataInformation>(), 0, configure));

            if (iconfigure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);

            // Number of tiles across and down; integer division drops any partial tile.
            var stripCount = configure.LEDWidth / configure.MatrixUnit; //X
            var stripLength = configure.LEDLength / configure.MatrixUnit; //Y
            var stripSourceCount = stripCount * stripLength;

            // matrix[i, j] is the panel pixel index of row i, column j in the first tile, with a
            // row stride of the full panel width. Example: MatrixUnit 8 and 2 tiles across give
            // matrix[1, 0] = 16.
            var matrix = new int[configure.MatrixUnit, configure.MatrixUnit];
            for (var i = 0; i < configure.MatrixUnit; i++)
            {
                for (var j = 0; j < configure.MatrixUnit; j++)
                    matrix[i, j] = i * configure.MatrixUnit * stripCount + j;
            }

            // Cell numbers (row*unit + col) in visiting order. Type3 and Type4 go row by row; the
            // others go column by column. With unit 2, Type1 gives 0, 2, 1, 3 and Type2 gives 0,
            // 2, 3, 1.
            var step1 = new List<int>();
            for (var i = 0; i < configure.MatrixUnit; i++)
            {
                var step1_OneTurn = new List<int>();
                for (var j = 0; j < configure.MatrixUnit; j++)
                {
                    if (configure.MatrixFormat == MatrixFormat.Type3 || configure.MatrixFormat == MatrixFormat.Type4)
                        step1_OneTurn.Add(i * configure.MatrixUnit + j);
                    else
                        step1_OneTurn.Add(j * configure.MatrixUnit + i);
                }

                // Type2 and Type4 snake: every odd line is reversed.
                if ((configure.MatrixFormat == MatrixFormat.Type2 || configure.MatrixFormat == MatrixFormat.Type4) &&
                    i % 2 == 1)
                    step1_OneTurn.Reverse();

                step1.AddRange(step1_OneTurn);
            }
            
            // Each call turns the matrix values a quarter clockwise, so cell numbers from step1
            // now pick rotated pixels.
            for (var i = 0; i < MatrixRotateConverter.Convert(configure.MatrixRotate) - 1; i++)
                RotateMatrix(matrix, configure.MatrixUnit);

            var sortSourceIndexs = new List<int>();
            // Pixel indices of the first tile, in the order they are emitted.
            foreach (var i in step1)
                sortSourceIndexs.Add(matrix[i / configure.MatrixUnit, i % configure.MatrixUnit]);

            var sourceCount = signals[0].Count;
            var multiHandler = new MultiTaskProgressProvider(sourceCount, new RangeProgressHandler(handler, 80, 100));
            var src = datas.Count;
            for (var s = 0; s < sourceCount; s++)
            {
                var wh = multiHandler.CreateWrapperHandlerForTask();
                // sources holds every signal's byte for frame s, so its index is the signal index.
                var sources = new List<byte>();
                foreach (var source in signals)
                    sources.Add(source[s]);

                foreach (var si in sortSourceIndexs)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        var datas2 = new List<byte>();
                        for (var y = 0; y < stripLength; y++)
                        {
                            for (var x = 0; x < stripCount; x++)
                            {
                                var X = y;
                                var Y = x;

                                if (configure.ReorderIndexs != null)
                                {
                                    // Output tile slot X*stripCount + Y takes the source tile
                                    // ReorderIndexs[slot], split back into row and column.
                                    // Example: stripCount 2 and source 3 give row 1, column 1.
                                    var sourceIndex = configure.ReorderIndexs[X * stripCount + Y];
                                    Y = sourceIndex % stripCount;
                                    X = (sourceIndex - Y) / stripCount;
                                }

                                // Adds the offset of tile (X, Y) to the first-tile pixel si. A
                                // tile row spans MatrixUnit panel rows of stripCount*MatrixUnit
                                // pixels, and a tile column adds MatrixUnit; then *3 + i picks the
                                // channel.
                                var r = (si + (X * stripCount * configure.MatrixUnit + Y) * configure.MatrixUnit) * 3 + i;
                                datas2.Add(sources[r]);
                            }
                        }
                        // Each pixel and channel adds one bit-plane block holding one bit per
                        // tile.
                        datas.AddRange(DataConvert(datas2));
                    }
                }
                wh.ProgressChange(100);
            }

            // Same length prefix as the POV encoder, covering only the bytes after src.
            datas.InsertRange(src, BitConverter.GetBytes(datas.Count - src));

            result.Data = datas;
            result.UncompressedSizeInByte = datas.Count;

            // A cancellation seen after encoding discards the built data.
            if (iconfigure.Token.IsCancellationRequested)
                return new LEDStripEncodingResult(ActionEncodingResultCode.E0001, file);
            else
                return result;
        }
        
        /// <summary>
        /// Rotates in place ring by ring, moving four cells at a time. For unit 2, a b / c d
        /// becomes c a / d b.
        /// </summary>
        private static void RotateMatrix(int[,] matrix, int unit)
        {
            for (int x = 0; x < unit / 2; x++)
            {
                int xMin = x;
                int xMax = unit - 1 - x;
                for (int y = xMin; y < xMax; y++)
                {
                    int temp = y - xMin;
                    int rememberValue = matrix[xMin, y];
                    matrix[xMin, y] = matrix[xMax - temp, xMin];
                    matrix[xMax - temp, xMin] = matrix[xMax, xMax - temp];
                    matrix[xMax, xMax - temp] = matrix[y, xMax];
                    matrix[y, xMax] = rememberValue;
                }
            }
        }

        /// <summary>
        /// For each bit from 0 up to 7, packs that bit of every input byte into 64-bit words, with
        /// byte k at bit k % 64. Plane i fills ceil bytes starting at ceil*i. Example: 10 bytes
        /// give ceil 2, so each plane keeps the low 2 bytes of its word and the result is 16 bytes.
        /// </summary>
        private static byte[] DataConvert(List<byte> data)
        {
            var bitCount = 64;
            var ceil = data.Count / 8 + (data.Count % 8 == 0 ? 0 : 1);
            var rowCount = data.Count / bitCount + (data.Count % bitCount == 0 ? 0 : 1);
            var result = new byte[ceil * 8];
            for (var i = 0; i < 8; i++)
            {
                var remainCeil = ceil;
                for (int j = 0; j < rowCount; j++)
                {
                    ulong bits = 0;
                    for (var k = j * bitCount; k < data.Count && k < (j + 1) * bitCount; k++)
                        bits |= (((ulong)data[k] >> i) & 1) << (k % bitCount);

                    // remainCeil limits the last word of a plane to the bytes it still owns, so
                    // planes do not overlap.
                    Buffer.BlockCopy(BitConverter.GetBytes(bits), 0, result, ceil * i + j * 8, remainCeil > 8 ? 8 : remainCeil);
                    remainCeil -= 8;
                }
            }
            return result;
        }

        internal override List<byte> GenerateInformation(List<SingleStringDataInformation> signals, byte controlCodeUnit, ScrollingTextEncodingConfigure configure)
        {
            var result = new List<byte>();
            result.Add((byte)(configure.LEDWidth - 1));
            result.Add((byte)(configure.LEDLength - 1));
            result.Add(configure.MatrixUnit);

            // The block is width - 1, length - 1 and MatrixUnit, one byte each, prefixed by its
            // length as a UInt16 (3).
            result.InsertRange(0, BitConverter.GetBytes((UInt16)result.Count));

            return result;
        }
    }
}
