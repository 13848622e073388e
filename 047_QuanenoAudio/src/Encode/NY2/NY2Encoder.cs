/*
 * Turns 16-bit signed samples into a packed stream of 4-bit codes, grouped into frames that each
 * carry one scale code. The scale for each frame is picked from a fixed table by a squared-error
 * search, and optional event values derived from two sync tracks can be woven in. Encode drives
 * the whole path: GetQioVoiceEncode builds the events, ConvertTo8BitSource reduces the samples,
 * Compress or CompressQio groups them into frames, and CreateBinData serializes the frames and
 * pads the byte count to a multiple of 16. EncodeScaleValue and DecodeScaleValue are the shared
 * quantize/dequantize pair behind every error estimate. The cancellation token is the only
 * instance state, and every long loop checks it.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.Audio.Encode.NY2
{
    // https://ja.wikipedia.org/wiki/ADPCM
    internal class NY2Encoder
    {
        /// <summary>
        /// Checked in every long loop; once cancellation is requested, the next check throws
        /// FaultException with CANCEL_ENCODING. Inside Parallel.For bodies, the library delivers
        /// that exception wrapped in an AggregateException.
        /// </summary>
        protected CancellationToken CancellationToken { get; }

        public NY2Encoder(CancellationToken cancellationToken)
        {
            CancellationToken = cancellationToken;
        }

        /// <summary>
        /// Eleven quantizer tables of fifteen rows each, indexed 0–10; that index is what frames
        /// store as ScaleCode until ModifyScale shifts it. In every table the codes run 0–6 and
        /// then 15 down to 8, so no row ever yields 7. Position 7 always holds code 15, which
        /// decodes to 128 and is the row DecodeScaleValue falls back to.
        /// </summary>
        private static readonly Scale[] _scaleTable = new Scale[]
        {
            // 100 %
            new Scale
            {
                // The arguments are (code, decoded value, min, max), so this row turns any input
                // from 114 to 116 into code 0, and code 0 decodes back to 115.
                new ScaleData(0,115,114,116),
                new ScaleData(1,118,117,119),
                new ScaleData(2,120,120,121),
                new ScaleData(3,122,122,123),
                new ScaleData(4,124,124,125),
                new ScaleData(5,126,126,126),
                new ScaleData(6,127,127,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,129,129,129),
                new ScaleData(13,130,130,130),
                new ScaleData(12,132,131,132),
                new ScaleData(11,134,133,134),
                new ScaleData(10,136,135,136),
                new ScaleData(9,138,137,139),
                new ScaleData(8,141,140,142),
            },
            // 97 %
            new Scale
            {
                new ScaleData(0,105,103,107),
                new ScaleData(1,110,108,112),
                new ScaleData(2,115,113,117),
                new ScaleData(3,119,118,121),
                new ScaleData(4,123,122,124),
                new ScaleData(5,125,125,126),
                new ScaleData(6,127,127,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,129,129,129),
                new ScaleData(13,131,130,131),
                new ScaleData(12,133,132,134),
                new ScaleData(11,137,135,138),
                new ScaleData(10,141,139,143),
                new ScaleData(9,146,144,148),
                new ScaleData(8,151,149,153),
            },
            // 94 %
            new Scale
            {
                new ScaleData(0,95,91,100),
                new ScaleData(1,104,101,108),
                new ScaleData(2,111,109,114),
                new ScaleData(3,116,115,118),
                new ScaleData(4,120,119,122),
                new ScaleData(5,124,123,125),
                new ScaleData(6,126,126,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,130,129,130),
                new ScaleData(13,132,131,133),
                new ScaleData(12,136,134,137),
                new ScaleData(11,140,138,141),
                new ScaleData(10,145,142,147),
                new ScaleData(9,152,148,155),
                new ScaleData(8,161,156,165),
            },
            // 90 %
            new Scale
            {
                new ScaleData(0,82,78,87),
                new ScaleData(1,92,88,96),
                new ScaleData(2,100,97,104),
                new ScaleData(3,108,105,112),
                new ScaleData(4,116,113,119),
                new ScaleData(5,122,120,124),
                new ScaleData(6,126,125,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,130,129,131),
                new ScaleData(13,134,132,136),
                new ScaleData(12,140,137,143),
                new ScaleData(11,148,144,151),
                new ScaleData(10,156,152,159),
                new ScaleData(9,164,160,168),
                new ScaleData(8,174,169,178),
            },
            // 85 %
            new Scale
            {
                new ScaleData(0,70,64,76),
                new ScaleData(1,82,77,88),
                new ScaleData(2,94,89,99),
                new ScaleData(3,104,100,109),
                new ScaleData(4,113,110,117),
                new ScaleData(5,120,118,123),
                new ScaleData(6,125,124,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,131,129,132),
                new ScaleData(13,136,133,138),
                new ScaleData(12,143,139,146),
                new ScaleData(11,152,147,156),
                new ScaleData(10,162,157,167),
                new ScaleData(9,174,168,179),
                new ScaleData(8,186,180,192),
            },
            // 80 %
            new Scale
            {
                new ScaleData(0,57,49,66),
                new ScaleData(1,74,67,82),
                new ScaleData(2,89,83,95),
                new ScaleData(3,101,96,107),
                new ScaleData(4,112,108,116),
                new ScaleData(5,120,117,123),
                new ScaleData(6,125,124,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,131,129,132),
                new ScaleData(13,136,133,139),
                new ScaleData(12,144,140,148),
                new ScaleData(11,155,149,160),
                new ScaleData(10,167,161,173),
                new ScaleData(9,182,174,189),
                new ScaleData(8,199,190,207),
            },
            // 72 %
            new Scale
            {
                new ScaleData(0,44,34,55),
                new ScaleData(1,65,56,74),
                new ScaleData(2,83,75,91),
                new ScaleData(3,98,92,104),
                new ScaleData(4,109,105,114),
                new ScaleData(5,118,115,122),
                new ScaleData(6,125,123,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,131,129,133),
                new ScaleData(13,138,134,141),
                new ScaleData(12,147,142,151),
                new ScaleData(11,158,152,164),
                new ScaleData(10,173,165,181),
                new ScaleData(9,191,182,200),
                new ScaleData(8,212,201,222),
            },
            // 64 %
            new Scale
            {
                new ScaleData(0,31,19,43),
                new ScaleData(1,55,44,66),
                new ScaleData(2,76,67,86),
                new ScaleData(3,93,87,101),
                new ScaleData(4,107,102,112),
                new ScaleData(5,117,113,121),
                new ScaleData(6,124,122,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,132,129,134),
                new ScaleData(13,139,135,143),
                new ScaleData(12,149,144,154),
                new ScaleData(11,162,155,169),
                new ScaleData(10,180,170,189),
                new ScaleData(9,201,190,212),
                new ScaleData(8,225,213,237),
            },
            // 58 %
            new Scale
            {
                new ScaleData(0,14,1,28),
                new ScaleData(1,42,31,54),
                new ScaleData(2,65,55,75),
                new ScaleData(3,84,76,93),
                new ScaleData(4,100,94,107),
                new ScaleData(5,113,108,118),
                new ScaleData(6,123,119,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,133,129,137),
                new ScaleData(13,143,138,148),
                new ScaleData(12,156,149,162),
                new ScaleData(11,172,163,180),
                new ScaleData(10,191,181,201),
                new ScaleData(9,214,202,225),
                new ScaleData(8,242,226,253),
            },
            // 53 %
            new Scale
            {
                new ScaleData(0,14,9,20),
                new ScaleData(1,26,21,32),
                new ScaleData(2,38,33,44),
                new ScaleData(3,50,45,56),
                new ScaleData(4,62,57,68),
                new ScaleData(5,74,69,80),
                new ScaleData(6,104,81,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,152,129,175),
                new ScaleData(13,182,176,187),
                new ScaleData(12,194,188,199),
                new ScaleData(11,206,200,211),
                new ScaleData(10,218,212,223),
                new ScaleData(9,230,224,235),
                new ScaleData(8,242,236,247),
            },
            // 50 %
            new Scale
            {
                new ScaleData(0,5,2,9),
                new ScaleData(1,13,10,17),
                new ScaleData(2,21,18,25),
                new ScaleData(3,29,26,33),
                new ScaleData(4,37,34,41),
                new ScaleData(5,45,42,49),
                new ScaleData(6,88,50,127),
                new ScaleData(15,128,128,128),
                new ScaleData(14,168,129,206),
                new ScaleData(13,211,207,214),
                new ScaleData(12,219,215,222),
                new ScaleData(11,227,223,230),
                new ScaleData(10,235,231,238),
                new ScaleData(9,243,239,246),
                new ScaleData(8,251,247,254),
            },
        };

        /// <summary>
        /// Limit on a scale's running squared-error sum within one frame or probe; once the sum
        /// exceeds it, that scale stops competing, so a smaller limit drops scales after fewer
        /// samples. A factor missing from the dictionary makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<VoiceEncodingFactor, int> _thresholds = new Dictionary<VoiceEncodingFactor, int>
        {
            { VoiceEncodingFactor.Factor1, 940 },
            { VoiceEncodingFactor.Factor2, 780 },
            { VoiceEncodingFactor.Factor3, 640 },
            { VoiceEncodingFactor.Factor4, 520 },
            { VoiceEncodingFactor.Factor5, 420 },
            { VoiceEncodingFactor.Factor6, 330 },
            { VoiceEncodingFactor.Factor7, 250 },
            { VoiceEncodingFactor.Factor8, 180 },
            { VoiceEncodingFactor.Factor9, 120 },
            { VoiceEncodingFactor.Factor10, 70 },
            { VoiceEncodingFactor.Factor11, 30 },
            { VoiceEncodingFactor.Factor12, 8 },
        };

        /// <summary>
        /// One quantizer row: an inclusive input range plus the code emitted for it and the value
        /// that code decodes to.
        /// </summary>
        internal class ScaleData
        {
            internal ScaleData(byte encodeValue, byte decodeValue, byte minValue, byte maxValue)
            {
                EncodeValue = encodeValue;
                DecodeValue = decodeValue;
                MaxValue = maxValue;
                MinValue = minValue;
            }

            internal byte MaxValue { get; }
            internal byte MinValue { get; }
            internal byte EncodeValue { get; }
            internal byte DecodeValue { get; }

            internal bool IsLevel(byte value)
            {
                // Inclusive at both ends, so a row whose min equals its max, like the 128 rows,
                // matches exactly one value.
                return MaxValue >= value && MinValue <= value;
            }
        }

        /// <summary>
        /// A table of rows whose overall bounds are computed on first read: MinValue is the lowest
        /// row minimum and MaxValue the highest row maximum. EncodeScaleValue uses these bounds to
        /// send out-of-range inputs straight to code 0 or 8; for table 0 they are 114 and 142.
        /// </summary>
        internal class Scale : List<ScaleData>
        {
            /// <summary>
            /// Set once and never cleared, so rows added after the first bounds read would not be
            /// reflected; the static tables are filled in their initializers before any read.
            /// </summary>
            private bool isSetValue = false;

            private byte _maxValue = 0;
            private byte _minValue = 0;

            internal byte MaxValue
            {
                get
                {
                    SetValue();
                    return _maxValue;
                }
            }

            internal byte MinValue
            {
                get
                {
                    SetValue();
                    return _minValue;
                }
            }

            private void SetValue()
            {
                if (isSetValue)
                {
                    return;
                }

                // Starting from the opposite extremes lets the first row replace both bounds; an
                // empty scale would keep max 0 and min 255.
                _maxValue = byte.MinValue;
                _minValue = byte.MaxValue;
                foreach (ScaleData scaleData in this)
                {
                    if (scaleData.MaxValue > _maxValue)
                    {
                        _maxValue = scaleData.MaxValue;
                    }
                    if (scaleData.MinValue < _minValue)
                    {
                        _minValue = scaleData.MinValue;
                    }
                }

                isSetValue = true;
            }
        }

        /// <summary>
        /// Sample 0 becomes the start value, coded with table 0, and the last sample becomes the
        /// end value, coded with the last frame's table; the samples in between go into frames.
        /// Both ends and the last frame are indexed directly, so the input needs at least one
        /// sample and must yield at least one frame. The same bytes are returned under EV and OTP,
        /// together with the padding count from CreateBinData.
        /// </summary>
        internal CompressDataResult Encode(EncodeAudioSource source, VoiceEncodingFactor factor, bool enableQio = true)
        {
            // Events are built only for FileType.NXP sources with enableQio set; an empty list
            // selects the plain Compress path below.
            var qioDatas = source.FileType == FileType.NXP && enableQio ? GetQioVoiceEncode(source.Syncs, source.SampleDatas.Length) : new List<byte>();
            byte[] sourceDatas = ConvertTo8BitSource(source.SampleDatas);
            IList<FrameData> frameDatas = qioDatas.Count == 0 ? Compress(sourceDatas, factor) : CompressQio(sourceDatas, qioDatas, factor);
            int alignmentAddressCount;
            // Arguments are evaluated before the call, so the end value is coded with the last
            // frame's table index before ModifyScale, inside CreateBinData, shifts the frame
            // codes.
            List<byte> eventData = CreateBinData(EncodeScaleValue(0, sourceDatas[0]), EncodeScaleValue(frameDatas[frameDatas.Count - 1].ScaleCode, sourceDatas[sourceDatas.Length - 1]), frameDatas, out alignmentAddressCount);
            byte[] encodeData = new byte[eventData.Count];
            eventData.CopyTo(encodeData);
            // Each key gets its own List copy of encodeData, so a consumer changing one list
            // leaves the other untouched.
            return new CompressDataResult(
                new Dictionary<EncodeType, List<byte>>
                {
                    { EncodeType.EV, new List<byte>(encodeData) },
                    { EncodeType.OTP, new List<byte>(encodeData) },
                },
                alignmentAddressCount);
        }

        // 圧縮
        private List<FrameData> Compress(byte[] sourceDatas, VoiceEncodingFactor factor)
        {
            // Greedy frame builder over samples 1..Length-2, taken two at a time. For each pair,
            // every eligible scale encodes both samples, adds their squared errors to its running
            // sum and keeps its codes in temps. A frame closes when every scale has exceeded the
            // threshold, in which case the pair that caused it is undone and starts the next
            // frame. A frame also closes after the final pair. Either way, the scale with the
            // lowest sum supplies the frame's codes.
            var results = new List<FrameData>();
            int threshold = _thresholds[factor];
            // Running squared-error sum per scale for the current frame; errorSum, isOvers and
            // temps are all reset together whenever a frame is emitted.
            var errorSum = new long[_scaleTable.Length];
            var isOvers = new bool[_scaleTable.Length];
            // temps[s] holds the codes scale s produced for the current frame; only the winning
            // scale's list moves into results.
            List<ushort>[] temps = ClearDataList();

            // Length is even, so the pairs are (1,2), (3,4) and so on, ending at (Length-3,
            // Length-2). For example, 6 samples give pairs (1,2) and (3,4), with sample 5 left for
            // the end value; with only 2 samples the loop never runs and no frame is produced.
            for (int index = 1; index < (sourceDatas.Length - 1); index += 2)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var processingErrorSum = new long[_scaleTable.Length];
                var processingCount = new int[_scaleTable.Length];
                // If every scale is already over the threshold but no list has reached 4 codes,
                // all scales are computed anyway. Otherwise no scale would add codes, and the
                // split below, which needs 4 codes, could never fire. The extra int.MinValue
                // element keeps Max from throwing on an empty sequence.
                bool isNeedSplit = isOvers.All(overThreshold => overThreshold) && temps.Select(dataList => dataList.Count).Concat(new[] { int.MinValue }).Max() < 4;
                for (int calcCount = 0; calcCount < 2; calcCount++)
                {
                    for (byte scaleIndex = 0; scaleIndex < _scaleTable.Length; scaleIndex++)
                    {
                        if (!isOvers[scaleIndex] || isNeedSplit)
                        {
                            byte encodeValue = EncodeScaleValue(scaleIndex, sourceDatas[index + calcCount]);
                            byte decodeValue = DecodeScaleValue(scaleIndex, encodeValue);
                            int error = Math.Abs(sourceDatas[index + calcCount] - decodeValue);
                            // The error goes into this step's total, so the step can be undone, as
                            // well as into the frame's running total.
                            processingErrorSum[scaleIndex] += (long)Math.Pow(error, 2);
                            errorSum[scaleIndex] += (long)Math.Pow(error, 2);
                            temps[scaleIndex].Add(encodeValue);
                            processingCount[scaleIndex]++;
                        }
                    }
                }

                for (byte scaleIndex = 0; scaleIndex < _scaleTable.Length; scaleIndex++)
                {
                    if (errorSum[scaleIndex] > threshold)
                    {
                        isOvers[scaleIndex] = true;
                    }
                }

                // Splits only once some list holds at least 4 codes, and the current pair is then
                // undone. Trace: the first pair leaves 2 codes with every scale over the
                // threshold; the next pair is forced to run for all scales, giving 4 codes; the
                // split then removes that pair again and emits a 2-code frame.
                isNeedSplit = isOvers.All(overThreshold => overThreshold) && !(temps.Select(dataList => dataList.Count).Concat(new[] { int.MinValue }).Max() < 4);
                if (isNeedSplit)
                {
                    // Steps back so that the loop's += 2 revisits this same pair as the first pair
                    // of the next frame.
                    index -= 2;
                    for (byte scaleIndex = 0; scaleIndex < _scaleTable.Length; scaleIndex++)
                    {
                        errorSum[scaleIndex] -= processingErrorSum[scaleIndex];
                        for (int x = 0; x < processingCount[scaleIndex]; x++)
                        {
                            temps[scaleIndex].RemoveAt(temps[scaleIndex].Count - 1);
                        }
                    }

                    // Every scale is over the threshold here, so this picks the least bad one by
                    // total squared error.
                    byte scaleCode = SearchMinErrorSum(errorSum);
                    SetFrame(results, scaleCode, temps);

                    temps = ClearDataList();
                    errorSum = new long[_scaleTable.Length];
                    isOvers = new bool[_scaleTable.Length];
                }
                else if (index == sourceDatas.Length - 3)
                {
                    // Final pair: the last sample is not coded into the frame, because Encode
                    // writes it as the end value. Its error is still added for the scales under
                    // the threshold, so the choice of scale accounts for it.
                    for (byte scaleIndex = 0; scaleIndex < _scaleTable.Length; scaleIndex++)
                    {
                        if (!isOvers[scaleIndex])
                        {
                            byte lastSourceData = sourceDatas[index + 2];
                            byte scaleCode = EncodeScaleValue(scaleIndex, lastSourceData);
                            byte scaleDecodeValue = DecodeScaleValue(scaleIndex, scaleCode);
                            int scaleError = Math.Abs(lastSourceData - scaleDecodeValue);

                            errorSum[scaleIndex] += (long)Math.Pow(scaleError, 2);
                        }
                    }

                    byte minErrorSumIndex = SearchMinErrorSum(errorSum);
                    SetFrame(results, minErrorSumIndex, temps);

                    temps = ClearDataList();
                    errorSum = new long[_scaleTable.Length];
                    isOvers = new bool[_scaleTable.Length];
                }
            }

            return results;
        }

        /// <summary>
        /// Adding 32768 and masking (+ binds tighter than &amp;) maps each sample to 0..65535. The
        /// high byte is the result, raised by one when bit 7 of the low byte is set, unless it is
        /// already 255, where the byte would overflow. Examples: 0 → 0x8000 → 128; 128 → 0x8080 →
        /// 129; 32767 → 0xFFFF → 255; -32768 → 0.
        /// </summary>
        private static byte[] ConvertTo8BitSource(IEnumerable<short> sampleData)
        {
            var _8BitSourceDatas = new List<byte>();
            foreach (var source in sampleData.Select(sample => sample + 32768 & 65535))
            {
                var zigZegSource = source >> 8 & 255;
                // 下位バイトの最上位ビットが立っていれば切り上げる（255は除く）
                var encodeSource = (byte)((source & 128) == 128 && zigZegSource != 255 ? zigZegSource + 1 : zigZegSource);
                _8BitSourceDatas.Add(encodeSource);
            }

            // An odd count gets its last value repeated so the count is even, which the pairwise
            // loops and the start/pairs/end layout rely on.
            if (_8BitSourceDatas.Count % 2 != 0)
            {
                _8BitSourceDatas.Add(_8BitSourceDatas[_8BitSourceDatas.Count - 1]);
            }

            return _8BitSourceDatas.ToArray();
        }

        /// <summary>
        /// Values below the table's lowest bound give code 0 and values above its highest bound
        /// give 8; table 6 widens both bounds by one. Otherwise, the first row whose inclusive
        /// range holds the value supplies the code, and a value that falls in a gap between rows
        /// gives 15. Examples for table 0 (bounds 114..142): 100 → 0, 200 → 8, 135 → 10, 128 → 15.
        /// </summary>
        private static byte EncodeScaleValue(byte index, byte dataValue)
        {
            if (dataValue < _scaleTable[index].MinValue - (index == 6 ? 1 : 0))
            {
                return 0;
            }
            if (dataValue > _scaleTable[index].MaxValue + (index == 6 ? 1 : 0))
            {
                return 8;
            }
            foreach (ScaleData scaleData in _scaleTable[index].Where(scaleData => scaleData.IsLevel(dataValue)))
            {
                return scaleData.EncodeValue;
            }
            return 15;
        }

        /// <summary>
        /// Linear search for the row with a matching code; an unmatched code keeps position 7,
        /// which decodes to 128 in every table. Example: in table 0, code 10 is row 12 and decodes
        /// to 136, so input 135 has a round-trip error of 1.
        /// </summary>
        private static byte DecodeScaleValue(byte index, byte dataValue)
        {
            int scaleIndex = 7;
            for (int x = 0; x < _scaleTable[index].Count; x++)
            {
                if (dataValue == _scaleTable[index][x].EncodeValue)
                {
                    scaleIndex = x;
                    break;
                }
            }
            return _scaleTable[index][scaleIndex].DecodeValue;
        }

        /// <summary>
        /// The strict comparison keeps the lowest index on ties; an empty list yields 0.
        /// </summary>
        private static byte SearchMinErrorSum(IList<long> errorSums)
        {
            byte scaleIndex = 0;
            long errorSum = long.MaxValue;
            for (byte x = 0; x < errorSums.Count; x++)
            {
                if (errorSums[x] < errorSum)
                {
                    errorSum = errorSums[x];
                    scaleIndex = x;
                }
            }
            return scaleIndex;
        }

        /// <summary>
        /// One fresh empty list per table, so a list handed to a frame is never written to by later
        /// candidates.
        /// </summary>
        private static List<ushort>[] ClearDataList()
        {
            var temps = new List<ushort>[_scaleTable.Length];
            for (int x = 0; x < temps.Length; x++)
            {
                temps[x] = new List<ushort>();
            }

            return temps;
        }

        /// <summary>
        /// Consecutive frames with the same scale are merged, with the winner's codes appended to
        /// the previous frame. A new frame takes the list object itself rather than a copy, which
        /// is why Compress replaces temps with ClearDataList right after each call.
        /// </summary>
        private static void SetFrame(List<FrameData> frameDatas, byte scale, List<ushort>[] dataLists)
        {
            if (frameDatas.Count > 0 && frameDatas[frameDatas.Count - 1].ScaleCode == scale)
            {
                frameDatas[frameDatas.Count - 1].DataList.AddRange(dataLists[scale]);
            }
            else
            {
                frameDatas.Add(new FrameData
                {
                    DataList = dataLists[scale],
                    ScaleCode = scale,
                    HaveQIO = false,
                });
            }
        }

        // バイナリデータ化
        private List<byte> CreateBinData(byte startValue, byte endValue, IList<FrameData> frameDatas, out int alignmentAddressCount)
        {
            // The layout below treats a low nibble of 7 as a boundary marker, and no table code is
            // 7. Shifting table indexes 0–10 to 0–6 and 8–11 keeps scale nibbles from being read
            // as markers too.
            ModifyScale(frameDatas);
            alignmentAddressCount = 0;

            List<byte> binDatas = CreateBinData(startValue, endValue, frameDatas);
            // 16Byteにアラインメントする
            alignmentAddressCount = binDatas.Count % 16 != 0 ? (16 - binDatas.Count % 16) * 2 : 0;
            // Padding works by splitting frames: a byte holding two codes is replaced by a frame
            // end (first code, 7) and a new header (second code, same scale). That is a net gain
            // of one byte, so one split is needed per missing byte.
            if (binDatas.Count % 16 != 0)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var modifyAddress = new List<int>();
                int previousAddress = 0;
                // Each byte with low nibble 7, plus the final byte, counts as a boundary; address
                // 0 is the start byte, which ends in 7. Eligible points run from two past the
                // previous boundary, skipping the header that follows it, up to the next boundary,
                // so only gaps of at least 3 bytes contribute. Collection stops once enough points
                // are gathered.
                for (int address = 1; address < binDatas.Count; address++)
                {
                    if ((binDatas[address] & 0xF) == 7 || address == binDatas.Count - 1)
                    {
                        if (address - previousAddress >= 3)
                        {
                            for (int modifyAddressIfNoSetIndex = previousAddress + 2; modifyAddressIfNoSetIndex < address; modifyAddressIfNoSetIndex++)
                            {
                                if (modifyAddress.Count < 16 - binDatas.Count % 16)
                                {
                                    modifyAddress.Add(modifyAddressIfNoSetIndex);
                                }
                            }
                        }
                        previousAddress = address;
                    }
                    if (modifyAddress.Count >= 16 - binDatas.Count % 16)
                    {
                        break;
                    }
                }
                // Each insert shifts the later bytes, so points are applied from last to first to
                // keep the remaining addresses valid.
                modifyAddress.Reverse();
                foreach (int address in modifyAddress)
                {
                    // Walks back from two before the point to the nearest byte ending in 7; the
                    // low nibble of the byte after it becomes the new header's scale.
                    int searchIndex = address - 2;
                    while ((binDatas[searchIndex] & 0xF) != 7)
                    {
                        searchIndex--;
                    }

                    int modifyData = binDatas[searchIndex + 1] & 0x0F;
                    // The original byte ends up two places later and is removed just below.
                    // Example: byte 0x5A with scale nibble 3 becomes 0xA7 followed by 0x53.
                    binDatas.InsertRange(
                        address,
                        new byte[] {
                            (byte)(((binDatas[address] & 0xF) << 4) | 0x07),
                            (byte)((binDatas[address] & 0xF0) | modifyData)
                        }
                        );
                    binDatas.RemoveAt(address + 2);
                }
            }

            // If too few eligible points were found, the size is still unaligned and the encode
            // fails with VOICE_ENCODING_ERROR.
            if (binDatas.Count % 16 != 0)
            {
                throw new FaultException<EncodingResultCode>(EncodingResultCode.VOICE_ENCODING_ERROR);
            }
            return binDatas;
        }

        private List<byte> CreateBinData(byte startValue, byte endValue, IList<FrameData> frameDatas)
        {
            // The start byte carries the start value in its high nibble and 7 in its low nibble.
            // Each frame then writes a header (first code, scale), one byte per following pair
            // (second code high, first code low), and a closing byte: (last code, 7), or (end
            // value, last code) for the final frame. Example: a non-final frame with scale 2 and
            // codes 1,4,6,9 gives 0x12, 0x64, 0x97.
            var binDatas = new List<byte>
            {
                (byte)((startValue << 4) | 0x7)
            };
            var tempDatas = new List<byte>[frameDatas.Count];
            for (int x = 0; x < frameDatas.Count; x++)
            {
                tempDatas[x] = new List<byte>();
            }
            // Frames are serialized in parallel, each into its own tempDatas slot, and then
            // concatenated in frame order, so no list is written from two threads.
            Parallel.For(0, frameDatas.Count, j =>
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    tempDatas[j].Add((byte)((frameDatas[j].DataList[0] << 4) | frameDatas[j].ScaleCode));
                    for (int index = 1; index < frameDatas[j].DataList.Count - 1; index += 2)
                    {
                        // A pair whose second position carries an event (any value but 0x0F) takes
                        // two bytes instead of one: (first code, 7) and then (second code, event +
                        // 12).
                        if (frameDatas[j].HaveQIO && frameDatas[j].QIOData[index + 1] != 0xF)
                        {
                            int qioData = frameDatas[j].QIOData[index + 1] + 12;

                            tempDatas[j].Add((byte)((frameDatas[j].DataList[index] << 4) | 7));
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[index + 1] << 4) | qioData));
                            continue;
                        }

                        tempDatas[j].Add((byte)((frameDatas[j].DataList[index + 1] << 4) | frameDatas[j].DataList[index]));
                    }
                    if (j == frameDatas.Count - 1)
                    {
                        // The final frame gets no closing end-value byte when its last event slot
                        // holds an event.
                        if (!frameDatas[j].HaveQIO || frameDatas[j].QIOData[frameDatas[j].QIOData.Count - 1] == 0xF)
                        {
                            tempDatas[j].Add((byte)((endValue << 4) | frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]));
                        }
                    }
                    else
                    {
                        tempDatas[j].Add((byte)((frameDatas[j].DataList[frameDatas[j].DataList.Count - 1] << 4) | 7));
                    }
                });

            foreach (List<byte> tempData in tempDatas)
            {
                binDatas.AddRange(tempData);
            }

            return binDatas;
        }

        /// <summary>
        /// Works in place, so running it twice on the same frames would shift the codes a second
        /// time.
        /// </summary>
        private static void ModifyScale(IList<FrameData> frameDatas)
        {
            foreach (FrameData frameData in frameDatas)
            {
                if (frameData.ScaleCode >= 7)
                {
                    frameData.ScaleCode++;
                }
            }
        }

        // 圧縮(QIO)
        private IList<FrameData> CompressQio(byte[] sourceDatas, List<byte> qioDatas, VoiceEncodingFactor factor)
        {
            // Frame boundaries here avoid event positions. CountFrameSizeS2B chooses a scale for a
            // run starting at index and moves index to the run's end. Every sample in that run is
            // then coded with the chosen scale, with its event value copied alongside. Unlike
            // Compress, frames are never merged, and the sample at Length-1 is coded too.
            var results = new List<FrameData>();
            int threshold = _thresholds[factor];
            // Receives, through the ref parameter, where the last probe run stopped; this method
            // only passes it along.
            int preCount = 0;

            for (int index = 1; index < sourceDatas.Length;)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                int startCount = index;

                byte decideFrameSize = CountFrameSizeS2B(ref preCount, ref index, sourceDatas, qioDatas, threshold);

                // Keeps the coding loop below within the sample array.
                if (index > sourceDatas.Length)
                {
                    index = sourceDatas.Length;
                }

                results.Add(
                    new FrameData
                    {
                        ScaleCode = decideFrameSize,
                        DataList = new List<ushort>(),
                        QIOData = new List<byte>(),
                        HaveQIO = false,
                    });

                for (int encodeIndex = startCount; encodeIndex < index; encodeIndex++)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    results[results.Count - 1].DataList.Add(EncodeScaleValue(decideFrameSize, sourceDatas[encodeIndex]));
                    results[results.Count - 1].QIOData.Add(qioDatas[encodeIndex]);
                    // HaveQIO records whether any sample in the frame carries an event, which
                    // selects the two-byte pair layout in CreateBinData.
                    if (!results[results.Count - 1].HaveQIO && qioDatas[encodeIndex] != 0xF)
                    {
                        results[results.Count - 1].HaveQIO = true;
                    }
                }
            }

            // When the final frame has an odd code count and no event on its last sample, its last
            // code is dropped, because Encode already writes that sample as the end value. A frame
            // emptied this way is removed.
            if (results.Count > 0 && results[results.Count - 1].DataList.Count % 2 != 0 && results[results.Count - 1].QIOData[results[results.Count - 1].QIOData.Count - 1] == 0xF)
            {
                results[results.Count - 1].DataList.RemoveAt(results[results.Count - 1].DataList.Count - 1);
                if (results[results.Count - 1].DataList.Count == 0)
                {
                    results.RemoveAt(results.Count - 1);
                }
            }

            return results;
        }

        /// <summary>
        /// Calls PreCountFrameSizeS2B repeatedly while each probe picks the same scale as the
        /// first; the first differing probe ends the run where that probe began. If the end lands
        /// on an event, it moves back two at a time to a position with 0x0F. If that walks back to
        /// the start, it moves forward from the original end instead. After any such move,
        /// FindeeMin recomputes the scale over the final range.
        /// </summary>
        private byte CountFrameSizeS2B(ref int previousStartCount, ref int startCount, byte[] sourceDatas, List<byte> qioDatas, int threshold)
        {
            byte frameSize = 0;
            bool isMatch = false;
            bool flagQIO = false;

            int initCount = startCount;
            int count = startCount;
            while (count < sourceDatas.Length)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                byte decideFrameSize = PreCountFrameSizeS2B(out previousStartCount, count, sourceDatas, threshold);
                if (!isMatch)
                {
                    frameSize = decideFrameSize;
                    isMatch = true;
                }
                if (frameSize != decideFrameSize)
                {
                    break;
                }
                // The probe reports where it stopped, so the next probe starts there; the end is
                // clamped to the array length.
                count = previousStartCount;

                if (count > sourceDatas.Length)
                {
                    count = sourceDatas.Length;
                }

            }

            int preCount = count;
            while (preCount > initCount && qioDatas[preCount] != 0xF)
            {
                preCount -= 2;
                flagQIO = true;
            }
            if (flagQIO)
            {
                if (preCount <= initCount)
                {
                    preCount = count;
                    while (preCount < sourceDatas.Length && qioDatas[preCount] != 0xF)
                    {
                        preCount += 2;
                    }
                }
                frameSize = FindeeMin(initCount, preCount, sourceDatas);
            }

            // startCount is advanced only when the chosen end lies past the run's start.
            if (preCount > initCount)
            {
                startCount = preCount;
            }

            return frameSize;
        }

        /// <summary>
        /// Each pass adds the next pair's squared error to every scale still under the threshold
        /// and notes the lowest sum among them. While any scale stays under the threshold, the pair
        /// is consumed and that best scale is remembered. The pass that pushes every scale over
        /// does not consume its pair. If the very first pair does so, FindeeMin scores that pair
        /// alone and it is consumed anyway, so a probe always advances while input remains.
        /// </summary>
        private byte PreCountFrameSizeS2B(out int previousStartCount, int startCount, byte[] sourceDatas, int threshold)
        {
            byte scaleCode = 0xFF;
            byte previousScaleCode = 0xFF;
            bool thresholdModify = true;
            byte frameSize = 0;
            long count = 0;
            long[] errorSum = new long[_scaleTable.Length];
            bool[] isOvers = new bool[_scaleTable.Length];

            while (startCount < sourceDatas.Length && thresholdModify)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                thresholdModify = false;
                long previousMinErrorSum = long.MaxValue;
                for (byte frameTestIndex = 0; frameTestIndex < _scaleTable.Length; frameTestIndex++)
                {
                    if (!isOvers[frameTestIndex])
                    {
                        // Stops at the array end, so an odd tail contributes a single sample.
                        for (int x = startCount; x < startCount + 2 && x != sourceDatas.Length; x++)
                        {
                            errorSum[frameTestIndex] += (long)Math.Pow(Math.Abs(sourceDatas[x] - DecodeScaleValue(frameTestIndex, EncodeScaleValue(frameTestIndex, sourceDatas[x]))), 2);
                        }
                        if (errorSum[frameTestIndex] < previousMinErrorSum)
                        {
                            previousMinErrorSum = errorSum[frameTestIndex];
                            scaleCode = frameTestIndex;
                        }
                    }

                    if (errorSum[frameTestIndex] > threshold)
                    {
                        isOvers[frameTestIndex] = true;
                    }
                }
                for (byte scaleIndex = 0; scaleIndex < _scaleTable.Length; scaleIndex++)
                {
                    if (!isOvers[scaleIndex])
                    {
                        previousScaleCode = scaleCode;
                        if (startCount < sourceDatas.Length)
                        {
                            startCount += 2;
                        }
                        thresholdModify = true;
                        count += 2;
                        break;
                    }
                }
            }

            // count stays 0 only when the first pass already put every scale over the threshold,
            // or when the start was at the end of the input.
            if (count == 0)
            {
                if (startCount < sourceDatas.Length)
                {
                    frameSize = FindeeMin(startCount, startCount + 2, sourceDatas);
                    startCount += 2;
                }
            }
            else
            {
                frameSize = previousScaleCode;
            }

            previousStartCount = startCount;

            return frameSize;
        }

        /// <summary>
        /// Exhaustive search: each table's squared round-trip error is summed over [start, end),
        /// cut at the array end, and the smallest total wins, lowest index on ties. An empty range
        /// returns 0, because every total is then 0.
        /// </summary>
        private static byte FindeeMin(int startCount, int endCount, byte[] sourceDatas)
        {
            byte scaleCode = 0;
            long minError = long.MaxValue;
            for (byte scaleTestIndex = 0; scaleTestIndex < _scaleTable.Length; scaleTestIndex++)
            {
                long error = 0;
                for (int count = startCount; count < endCount && count != sourceDatas.Length; count++)
                {
                    error += (long)Math.Pow(Math.Abs(sourceDatas[count] - DecodeScaleValue(scaleTestIndex, EncodeScaleValue(scaleTestIndex, sourceDatas[count]))), 2);
                }

                if (error < minError)
                {
                    minError = error;
                    scaleCode = scaleTestIndex;
                }
            }

            return scaleCode;
        }

        /// <summary>
        /// Builds one event value per position from sync tracks 0 and 1, where 0x0F means no event.
        /// Each track is turned into a list that marks the first position of each on run with 0 and
        /// each off run with 1 &lt;&lt; key. The two lists are merged by OR-ing each channel's
        /// latest value, and the pairs from index 5 are then folded so that their events sit on odd
        /// positions.
        /// </summary>
        private List<byte> GetQioVoiceEncode(IDictionary<int, TelrevanSync> syncs, int sampleCount)
        {
            var syncDatas = new List<byte>[2];
            var pioDatas = new List<byte>[2];

            for (int x = 0; x < 2; x++)
            {
                syncDatas[x] = new List<byte>();
                pioDatas[x] = new List<byte>();
            }

            Parallel.For(0, 2, signalKey =>
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // A missing key gets a zero-filled track of channel 0's length, and channel 0's
                // Rate below, so key 0 must be present.
                var signalData = syncs.ContainsKey(signalKey) ? new byte[syncs[signalKey].Count] : new byte[syncs[0].Count];
                if (syncs.ContainsKey(signalKey))
                {
                    syncs[signalKey].CopyTo(signalData);
                }
                syncDatas[signalKey] = new List<byte>(signalData);

                if (syncDatas[signalKey].Count % 2 != 0)
                {
                    syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);
                }

                // The first three positions never carry events.
                pioDatas[signalKey] = new List<byte> { 0x0F, 0x0F, 0x0F };

                int startAddress = 3;
                int end = syncDatas[signalKey].Count - 2;
                int baseRate = syncs.ContainsKey(signalKey) ? syncs[signalKey].Rate : syncs[0].Rate;
                // Steps through odd positions from 3; a segment ends where the value two positions
                // later differs, or at the last pair.
                for (int syncIndex = startAddress; syncIndex < end; syncIndex += 2)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    if (syncDatas[signalKey][syncIndex] != syncDatas[signalKey][syncIndex + 2] || syncIndex == (end - 1))
                    {
                        // The on and off lengths split the rate by the sync value as a percentage,
                        // each rounded up to an even number. Example: rate 10 and value 35 give
                        // 10*35/100 = 3, rounded to 4 on, and 10-4 = 6 off.
                        int syncOnBlock = baseRate * syncDatas[signalKey][syncIndex] / 100;
                        if (syncOnBlock % 2 != 0)
                        {
                            syncOnBlock += 1;
                        }

                        int syncOffBlock = baseRate - syncOnBlock;
                        if (syncOffBlock % 2 != 0)
                        {
                            syncOffBlock += 1;
                        }

                        bool isSameSync = false;

                        // When either part has zero length, the segment gets a single event at its
                        // first position (1 << key when on is zero, else 0) and 0x0F for the rest.
                        if ((syncOnBlock == 0) || (syncOffBlock == 0))
                        {
                            for (int qioBlockIndex = startAddress; qioBlockIndex < (syncIndex + 2); qioBlockIndex++)
                            {
                                pioDatas[signalKey].Add((byte)(qioBlockIndex == startAddress ? (syncOnBlock == 0 ? 1 << signalKey : 0) : 0x0F));
                            }
                            startAddress = syncIndex + 2;
                        }
                        else
                        {
                            // Otherwise, on and off runs alternate until the segment is covered.
                            // Past the segment end, positions are written two at a time, and
                            // writing stops early if the next segment differs and its value is 0
                            // or 100.
                            for (; startAddress < (syncIndex + 2);)
                            {
                                if (CancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                // When the segment ends exactly at the last odd position, two
                                // empty entries are written and the position moves past them.
                                if (startAddress == end && startAddress == (syncIndex + 1))
                                {
                                    pioDatas[signalKey].AddRange(new byte[] { 0x0F, 0x0F });
                                    startAddress += 2;
                                }

                                for (int onBlock = 0; startAddress < end && onBlock < syncOnBlock; onBlock++, startAddress++)
                                {
                                    if (CancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (startAddress >= (syncIndex + 2))
                                    {
                                        if (syncDatas[signalKey][syncIndex + 2] != syncDatas[signalKey][startAddress + 2])
                                        {
                                            if (syncDatas[signalKey][startAddress + 2] == 0 || syncDatas[signalKey][startAddress + 2] == 100)
                                            {
                                                isSameSync = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new byte[] { (byte)(onBlock == 0 ? 0x0 : 0x0F), 0x0F });
                                        onBlock++;
                                        startAddress++;

                                        if (isSameSync)
                                        {
                                            startAddress++;
                                            break;
                                        }
                                        continue;
                                    }
                                    pioDatas[signalKey].Add((byte)(onBlock == 0 ? 0x0 : 0x0F));
                                }

                                if (isSameSync)
                                {
                                    break;
                                }

                                for (int offBlock = 0; startAddress < end && offBlock < syncOffBlock; offBlock++, startAddress++)
                                {
                                    if (CancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (startAddress >= (syncIndex + 2))
                                    {
                                        if (syncDatas[signalKey][syncIndex + 2] != syncDatas[signalKey][startAddress + 2])
                                        {
                                            if (syncDatas[signalKey][startAddress + 2] == 0 || syncDatas[signalKey][startAddress + 2] == 100)
                                            {
                                                isSameSync = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new byte[] { (byte)(offBlock == 0 ? 1 << signalKey : 0x0F), 0x0F });
                                        offBlock++;
                                        startAddress++;

                                        if (isSameSync)
                                        {
                                            startAddress++;
                                            break;
                                        }
                                        continue;
                                    }

                                    pioDatas[signalKey].Add((byte)(offBlock == 0 ? 1 << signalKey : 0x0F));
                                }
                            }
                        }
                        // Resumes the scan where writing stopped; the loop's += 2 then lands on
                        // startAddress.
                        syncIndex = startAddress - 2;
                    }
                }

                // Pads the list to the track length, then clears every even position from 4 on so
                // events remain only on odd positions, and appends one trailing 0x0F.
                while (pioDatas[signalKey].Count < syncDatas[signalKey].Count)
                {
                    pioDatas[signalKey].Add(0x0F);
                }

                for (int syncIndex = 3; syncIndex < end; syncIndex += 2)
                {
                    pioDatas[signalKey][syncIndex + 1] = 0x0F;
                }
                pioDatas[signalKey].Add(0x0F);
            });

            List<byte> qioDatas = new List<byte>();

            qioDatas.AddRange(new byte[] { 0x0F, 0x0F, 0x0F });

            byte qio = 0;
            var toQio = new List<byte>();
            // toQio keeps each channel's latest event value, so a merged entry combines a new
            // event with the other channel's last state. Example: channel 0 marks 1 while channel
            // 1 last marked 2, giving 3.
            for (int ch = 0; ch < 2; ch++)
            {
                toQio.Add(pioDatas[ch][3]);
                qio |= toQio[ch];
            }
            qioDatas.Add(qio);

            for (int x = 2; x < syncDatas[0].Count; x++)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // A position where neither channel has an event is written as 0x0F.
                qio = 0x0F;
                for (int ch = 0; ch < 2; ch++)
                {
                    if (pioDatas[ch][x] != 0x0F)
                    {
                        qio = 0x0;
                    }
                }
                if (qio == 0x0)
                {
                    for (int ch = 0; ch < 2; ch++)
                    {
                        if (pioDatas[ch][x] != 0x0F)
                        {
                            toQio[ch] = pioDatas[ch][x];
                        }
                    }
                    for (int ch = 0; ch < 2; ch++)
                    {
                        qio |= toQio[ch];
                    }
                }
                qioDatas.Add(qio);
            }

            // Makes sure the merged list is at least as long as channel 0's track.
            while (qioDatas.Count < syncDatas[0].Count)
            {
                qioDatas.Add(0x0F);
            }

            // From index 5, each pair (x, x+1) becomes one value at x followed by 0x0F: two events
            // are OR-ed, a single event is kept, and no event gives 0x0F. Examples: (0x01, 0x02) →
            // (0x03, 0x0F); (0x0F, 0x02) → (0x02, 0x0F).
            var absorbQioDatas = new List<byte>();
            absorbQioDatas.AddRange(qioDatas.GetRange(0, 5));
            for (int x = 5; x < qioDatas.Count; x += 2)
            {
                if (CancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                qio = 0x0F;
                if (qioDatas[x] != 0xF)
                {
                    qio = qioDatas[x];
                }
                if ((x + 1) < qioDatas.Count && qioDatas[x + 1] != 0xF)
                {
                    if (qio != 0xF)
                    {
                        qio |= qioDatas[x + 1];
                    }
                    else
                    {
                        qio = qioDatas[x + 1];
                    }
                }
                absorbQioDatas.AddRange(new byte[] { qio, 0x0F });
            }

            return absorbQioDatas;
        }
    }
}
