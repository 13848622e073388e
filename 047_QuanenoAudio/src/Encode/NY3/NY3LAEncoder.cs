/*
 * Turns the source's PCM samples into a packed nibble stream. Each sample is quantized against
 * every row of an 8-level magnitude table, and for each frame the row with the least total error
 * becomes its scale code. CompressData runs the steps in a fixed order: Compress builds the
 * frames, optionally using the per-sample QIO codes from GetQioVoiceEncode and the frame lengths
 * from FrameSizeEstimates. CreateBinDataEV then rewrites those frames in place through
 * DutyPIODataToFrameList and packs them two nibbles per byte. EncodeDatas, Syncs and QioCoding
 * come from the base class and are read throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// Binds the tables below to the NX500 chip series; each instance encodes only the source
    /// passed to its constructor.
    /// </summary>
    internal class NY3LAEncoder : AbstractNY3Encoder
    {
        /// <summary>
        /// Quantization magnitudes per option. Each row is one scaler with eight ascending levels
        /// starting at 0, and the row index becomes the frame's scale code. First and Second share
        /// the same 8 rows, Fourth_1nd and Fourth_2nd share the same 12 rows, and Third has 4.
        /// GetScaleValue relies on each row ascending, and 8 columns fit the 3-bit magnitude field
        /// of a code.
        /// </summary>
        internal static readonly Dictionary<OptionType, byte[,]> Scale = new Dictionary<OptionType, byte[,]>()
        {
            { OptionType.First,new byte[,] {
                {0,  2,  5,  9,  12, 17,  22,  28 },
                {0,  4,  9,  16,  23,  31,  40,  50 },
                {0,  7,  16,  26,  38,  51,  66,  84 },
                {0,  9,  20,  33,  48,  66,  88,  112},
                {0,  13,  29,  47,  69,  94,  125,  160},
                {0,  15,  34,  55,  80,  109,  143,  184},
                {0,  18,  39,  65,  95,  131,  171,  220},
                {0,  22,  47,  78,  113,  154,  200,  254}, } },
            { OptionType.Second,new byte[,] {
                {0,  2,  5,  9,  12, 17,  22,  28 },
                {0,  4,  9,  16,  23,  31,  40,  50 },
                {0,  7,  16,  26,  38,  51,  66,  84 },
                {0,  9,  20,  33,  48,  66,  88,  112},
                {0,  13,  29,  47,  69,  94,  125,  160},
                {0,  15,  34,  55,  80,  109,  143,  184},
                {0,  18,  39,  65,  95,  131,  171,  220},
                {0,  22,  47,  78,  113,  154,  200,  254}, } },
            { OptionType.Third,new byte[,] {
                { 0,  2,  5,  9,  12,  17,  22, 28 },
                { 0,  8,  18, 30,  43,  59,  77,  98},
                { 0,  14,  32, 52,  75,  101,  134,  170},
                { 0,  22,  47, 78,  113,  154,  200,  253}, } },
            { OptionType.Fourth_2nd,new byte[,] {
                {0,  1,  3,  4,  7,  9,  12,  16},
                {0,  2,  5,  9,  12,  17,  22,  28},
                {0,  4,  9,  16,  23,  31,  40,  50 },
                {0,  6,  13,  22,  33,  45,  59,  74},
                {0,  8,  18, 30,  43,  59,  77,  98},
                {0,  10,  23,  36,  53,  73,  97,  122},
                {0,  12,  27,  44,  64,  87,  115,  146},
                {0,  14,  32, 52,  75,  101,  134,  170},
                {0,  16,  35,  58,  84,  116,  152,  196},
                {0,  18,  39,  65,  95,  131,  171,  220},
                {0,  20,  44,  71,  105,  142,  187,  238},
                {0,  22,  47,  78,  113,  154,  200,  254}, } },
            { OptionType.Fourth_1nd,new byte[,] {
                {0,  1,  3,  4,  7,  9,  12,  16},
                {0,  2,  5,  9,  12,  17,  22,  28},
                {0,  4,  9,  16,  23,  31,  40,  50 },
                {0,  6,  13,  22,  33,  45,  59,  74},
                {0,  8,  18, 30,  43,  59,  77,  98},
                {0,  10,  23,  36,  53,  73,  97,  122},
                {0,  12,  27,  44,  64,  87,  115,  146},
                {0,  14,  32, 52,  75,  101,  134,  170},
                {0,  16,  35,  58,  84,  116,  152,  196},
                {0,  18,  39,  65,  95,  131,  171,  220},
                {0,  20,  44,  71,  105,  142,  187,  238},
                {0,  22,  47,  78,  113,  154,  200,  254}, } }
        };

        /// <summary>
        /// Samples per frame for each compression level, from 512 at Level_1 down to 4 at Level_12.
        /// Every value is even, which keeps frame starts on even sample positions. A level missing
        /// from this table makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, int> _maxFrameSize = new Dictionary<VoiceEncodingFactor, int>()
        {
            { VoiceEncodingFactor.Level_1,512},
            { VoiceEncodingFactor.Level_2,114},
            { VoiceEncodingFactor.Level_3,60},
            { VoiceEncodingFactor.Level_4,42},
            { VoiceEncodingFactor.Level_5,32},
            { VoiceEncodingFactor.Level_6,24},
            { VoiceEncodingFactor.Level_7,18},
            { VoiceEncodingFactor.Level_8,14},
            { VoiceEncodingFactor.Level_9,12},
            { VoiceEncodingFactor.Level_10,8},
            { VoiceEncodingFactor.Level_11,6},
            { VoiceEncodingFactor.Level_12,4},
        };

        internal NY3LAEncoder(EncodeAudioSource wavInfo) : base(wavInfo, ChipSeries.NX500)
        {

        }

        internal override CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.Level_6,
            bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0,
            OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            EnableQio = enableQio;
            // CreateBinDataEV mutates the FrameData objects returned here: scale codes are
            // inverted and codes remapped. The list therefore must not be packed a second time.
            var frameDatas = Compress(factor, optionType, cancellationToken);
            // The out value is the number of padding nibbles appended to make the stream
            // even-length.
            var resultData = CreateBinDataEV(frameDatas, out var alignAddressCount, cancellationToken);

            var evDatas = new byte[resultData.Count];
            resultData.CopyTo(evDatas);

            // Only the EV stream carries data; the OTP entry is always an empty list.
            return new CompressDataResult(datas: new Dictionary<EncodeType, List<byte>>
            {
                {EncodeType.EV, new List<byte>(evDatas)  },
                {EncodeType.OTP, new List<byte>()  }
            }, alignmentAddressCount: alignAddressCount);
        }

        /// <summary>
        /// PCMデータの圧縮(鶸音16)
        /// </summary>
        /// <param name="factor">ボイスが圧縮レベル</param>
        /// <param name="optionType">QIOタイプ</param>
        /// <returns></returns>
        private List<FrameData> Compress(VoiceEncodingFactor factor, OptionType optionType, CancellationToken cancellationToken)
        {
            // Frames are quantized one by one. For each sample and each scaler row, a 4-bit code
            // is computed (3-bit magnitude index plus sign bit 0x8) along with that row's running
            // error. The row with the least error wins, and consecutive frames that pick the same
            // row merge into one FrameData. Codes stay in sample order, with one QIO byte per
            // code.
            var frameDatas = new List<FrameData>();

            // With QIO coding off, the empty list makes FrameSizeEstimates cut fixed-length
            // frames, and every QIO byte below becomes 0xf.
            var qioDatas = QioCoding ? GetQioVoiceEncode(optionType, cancellationToken) : new List<byte>();

            var scalers = Scale[optionType];

            // Number of scaler rows for this option (8, 4 or 12), i.e. how many candidate scale
            // codes each frame is tried against.
            var maxScalerCount = scalers.GetLength(0);

            //フレーム単位のサイズ(サンプル数)見積もりリストを返す
            var frameSizes = FrameSizeEstimates(qioDatas, factor, cancellationToken);

            // Global index of the current frame's first sample. frameSizes keys run 0..Count-1, so
            // frameNo indexes it directly.
            var offset = 0;
            for (var frameNo = 0; frameNo < frameSizes.Count; frameNo++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Per-row sum of the absolute difference between each magnitude and its quantized
                // level over this frame; the smallest sum picks the frame's scaler.
                var hazureSums = new int[maxScalerCount];

                //フレームサイズより圧縮データ一時配列の作成
                var tempDatas = new byte[frameSizes[frameNo]][];

                // Samples are centred on 256: the distance from 256 is quantized, and the side is
                // kept in bit 0x8. A sample equal to 256 adds no error and keeps code 0 for every
                // row, which DutyPIODataToFrameList later turns into 0xf.
                for (var dataNo = 0; dataNo < frameSizes[frameNo]; dataNo++)
                {
                    //ホワイトノイズ抑制
                    var absValue = Math.Abs(EncodeDatas[offset + dataNo] - 256);

                    tempDatas[dataNo] = new byte[maxScalerCount];
                    //適正スケーラ選択
                    for (var i = 0; i < maxScalerCount; i++)
                    {
                        //ホワイトノイズ抑制(オフセット位置)
                        if (EncodeDatas[offset + dataNo] != 256)
                        {
                            // Example: magnitude 10 on row 0 {0,2,5,9,12,...} gives index 3 (level
                            // 9) and adds an error of 1.
                            var st = GetScaleValue(absValue, scalers, i);
                            var f = scalers[i, st];

                            hazureSums[i] += Math.Abs(absValue - f);

                            // Samples below 256 get the sign bit 0x8, except at index 0, where
                            // there is no magnitude to sign.
                            if (EncodeDatas[offset + dataNo] < 256 & st > 0)
                            {
                                st = (byte)(st | 0x8);
                            }

                            tempDatas[dataNo][i] = st;
                        }
                    }
                }

                //適正スケール選択
                var minValue = int.MaxValue;
                var minScaler = 0;
                for (var i = 0; i < maxScalerCount; i++)
                {
                    // The <= comparison sends a tie to the later row index. Example: sums {5, 3,
                    // 3} pick row 2.
                    if (hazureSums[i] <= minValue)
                    {
                        minScaler = i;
                        minValue = hazureSums[i];
                    }
                }

                //フレームリストの追加
                var frameDataList = new List<ushort>();
                var qioDataList = new List<byte>();

                for (var i = 0; i < frameSizes[frameNo]; i++)
                {
                    frameDataList.Add(tempDatas[i][minScaler]);

                    // The QIO stream is read at the same global sample index as EncodeDatas.
                    qioDataList.Add(!QioCoding ? (byte)0xf : qioDatas[offset + i]);
                }

                // A frame choosing the same scaler as the previous FrameData is appended to it. So
                // one FrameData can span several estimated frames, and its DataList can be longer
                // than the level's frame size.
                if (frameDatas.Count != 0 && frameDatas[frameDatas.Count - 1].ScaleCode == (byte)minScaler)
                {
                    frameDatas[frameDatas.Count - 1].DataList.AddRange(frameDataList);
                    frameDatas[frameDatas.Count - 1].QIOData.AddRange(qioDataList);
                }
                else
                {
                    frameDatas.Add(new FrameData()
                    {
                        ScaleCode = (byte)minScaler,
                        DataList = frameDataList,
                        QIOData = qioDataList
                    });
                }

                offset += frameSizes[frameNo];
            }

            return frameDatas;
        }

        /// <summary>
        /// フレーム単位のサンプル数
        /// </summary>
        /// <param name="qioDatas">QIOデータ</param>
        /// <param name="factor">ボイスが圧縮レベル</param>
        /// <returns></returns>
        private Dictionary<int, int> FrameSizeEstimates(List<byte> qioDatas, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // Returns frame lengths keyed 0, 1, 2, ... in order, each at least 1. Without QIO
            // data, every frame has the level's maximum length and the last takes the remainder.
            // With QIO data, a frame is lengthened two samples at a time until the QIO byte just
            // before its end is 0xf. That way no QIO code falls on a frame's final sample, which
            // CreateBinDataEV writes without a QIO nibble.
            var frameSizes = new Dictionary<int, int>();

            if (qioDatas.Count == 0) //QIOデータが作成されてない場合
            {
                // Example: 50 samples at Level_6 (24) give ceil(50 / 24) = 3 frames of 24, 24 and
                // 2. An empty EncodeDatas gives no frames.
                var frameCount = Convert.ToInt64(Math.Ceiling((double)EncodeDatas.Count / _maxFrameSize[factor]));

                for (var i = 0; i < frameCount; i++)
                {
                    //最後のフレームの場合
                    var value = (i == frameCount - 1) && ((EncodeDatas.Count % _maxFrameSize[factor]) != 0)
                        ? EncodeDatas.Count % _maxFrameSize[factor]
                        : _maxFrameSize[factor];//サンプル数

                    frameSizes.Add(i, value);
                }
            }
            else
            {
                var counter = 0;
                for (var i = 0; i < EncodeDatas.Count;)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // The remaining tail fits in one frame, so it closes the list and ends the
                    // loop.
                    if (EncodeDatas.Count - i <= _maxFrameSize[factor])
                    {
                        frameSizes.Add(counter, EncodeDatas.Count - i);
                        i = EncodeDatas.Count;
                    }
                    else
                    {
                        i += _maxFrameSize[factor];
                        frameSizes.Add(counter, _maxFrameSize[factor]);

                        // Steps of 2 keep frame boundaries even, matching the 0xf,code pairs of
                        // the QIO stream. Example: with a maximum of 24 starting at 0, if
                        // qioDatas[23] holds a code and qioDatas[25] is 0xf, the frame becomes 26
                        // samples long.
                        while (qioDatas[i - 1] != 0xf)
                        {
                            frameSizes[counter] += 2;
                            i += 2;
                        }
                    }

                    counter += 1;
                }
            }

            return frameSizes;
        }

        /// <summary>
        /// 鶸音16スケール量子化
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="scaler"></param>
        /// <param name="scalerCount"></param>
        /// <returns></returns>
        private byte GetScaleValue(int sourceData, byte[,] scaler, int scalerCount)
        {
            // Finds the column of row scalerCount closest to sourceData. Because rows ascend, the
            // error first falls and then rises, so the scan stops at the first rise. It keeps the
            // first column with the least error, so a tie picks the lower level. Example: 1
            // against {0,2,...} gives errors 1, 1, 3 and returns 0.
            var hazureMin = int.MaxValue;
            byte scaleValue = 0;

            // Holds the previous column's error; starting at int.MaxValue means the first
            // comparison never stops the scan.
            var hazureMax = int.MaxValue;

            var maxScalrNumber = scaler.GetLength(1);

            // Values above the top level clamp to the last column. Example: 30 on row 0 (top 28)
            // returns 7.
            if (sourceData > scaler[scalerCount, maxScalrNumber - 1])
            {
                return (byte)(maxScalrNumber - 1);
            }

            for (byte i = 0; i < maxScalrNumber; i++)
            {
                var hazure = Math.Abs(sourceData - scaler[scalerCount, i]);
                //スケーラ終値検出の場合
                if (hazure > hazureMax)
                {
                    break;
                }
                hazureMax = hazure;

                //ピタリが見つかった場合
                if (hazure < hazureMin)
                {
                    hazureMin = hazure;
                    scaleValue = i;
                }
            }
            return scaleValue;
        }

        private List<byte> CreateBinDataEV(IList<FrameData> frameDatas, out int alignmentAddressCount, CancellationToken cancellationToken)
        {
            // Output layout: a 0x7f lead byte, then each FrameData's bytes in list order, then
            // padding to an even length. Within a frame, the first byte is scale code << 4 | first
            // code. Each following pair of codes packs into one byte, or into the two bytes
            // 0x70|code and pio<<4|code when the pair carries a QIO code. The last code is written
            // as 0x70|code.
            var data = new List<byte>();

            // Must run before packing; it modifies the frames passed in.
            DutyPIODataToFrameList(frameDatas);

            data.Add(0x7f);

            // One list per frame lets Parallel.For fill frames independently. They are
            // concatenated afterwards in index order, so the output order does not depend on
            // thread timing.
            var tempDatas = new List<byte>[frameDatas.Count];
            for (var i = 0; i < frameDatas.Count; i++)
            {
                tempDatas[i] = new List<byte>();
            }

            Parallel.For(0, frameDatas.Count, i =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // DataList[0] always exists, because every estimated frame holds at least one
                // sample.
                tempDatas[i].Add((byte)((frameDatas[i].ScaleCode << 4) | frameDatas[i].DataList[0]));

                // Example for 4 codes: code 0 rides with the scale nibble, codes 1 and 2 share one
                // byte (or two bytes with a QIO code), and code 3 closes as 0x70|code3.
                for (var j = 1; j < frameDatas[i].DataList.Count - 1; j += 2)
                {
                    //ＱＩＯ最適化
                    if (frameDatas[i].QIOData[j] == 0xf && frameDatas[i].QIOData[j + 1] == 0xf)
                    {
                        tempDatas[i].Add((byte)((frameDatas[i].DataList[j] << 4) | frameDatas[i].DataList[j + 1]));
                    }
                    else
                    {
                        // The pair's QIO code is taken from its first position if set, else from
                        // its second; only one QIO code per pair is written.
                        var pio = frameDatas[i].QIOData[j] != 0xf ? frameDatas[i].QIOData[j] : frameDatas[i].QIOData[j + 1];
                        tempDatas[i].Add((byte)(0x70 | frameDatas[i].DataList[j]));
                        tempDatas[i].Add((byte)((pio << 4) | frameDatas[i].DataList[j + 1]));
                    }
                }
                tempDatas[i].Add((byte)(0x70 | frameDatas[i].DataList[frameDatas[i].DataList.Count - 1]));
            });

            foreach (var frameBytes in tempDatas)
            {
                data.AddRange(frameBytes);
            }

            // Keeps the unpadded length so the padding size can be derived below.
            alignmentAddressCount = data.Count;
            var offset = 0;

            // When the data is odd-length and ends on a 0x70|code byte, the added byte repeats the
            // last frame's already inverted scale code with code 0xf.
            if ((data.Count % 2) != 0 && frameDatas.Count != 0)
            {
                if (data.Count != 0 && (data[data.Count - 1] & 0xf0) == 0x70)
                {
                    data.Add((byte)((frameDatas[frameDatas.Count - 1].ScaleCode << 4) | 0xf));
                    offset = 1;
                }
            }

            while (data.Count % 2 != 0)
            {
                data.Add(0xff);
            }

            // Counts padding nibbles: 0 when already even, 2 for a 0xff pad, 1 after the
            // scale-code byte. With no frames, the data is just 0x7f plus 0xff, giving 2.
            alignmentAddressCount = ((data.Count - alignmentAddressCount) * 2) - offset;

            return data;
        }

        private void DutyPIODataToFrameList(IEnumerable<FrameData> frameDatas)
        {
            // Mutates each FrameData in place. The scale code becomes 0xf - row, so row 0 becomes
            // 0xf and row 11 becomes 4. In each code, magnitude index 0 becomes 0xf. Index 7 keeps
            // only its sign bit (0x7 becomes 0, 0xf becomes 8). Indices 1 to 6 are unchanged.
            foreach (var frame in frameDatas)
            {
                frame.ScaleCode = (byte)(0xf - frame.ScaleCode);

                for (var j = 0; j < frame.DataList.Count; j++)
                {
                    var pio = frame.DataList[j] & 7;

                    if (pio == 0)
                    {
                        frame.DataList[j] = 0xf;
                    }
                    else if (pio == 7)
                    {
                        frame.DataList[j] = (ushort)(frame.DataList[j] & 0x8);
                    }
                }
            }
        }

        /// <summary>
        /// ボイスのQIO最適化
        /// </summary>
        /// <returns></returns>
        private List<byte> GetQioVoiceEncode(OptionType optionType, CancellationToken cancellationToken)
        {
            // Builds one QIO byte per sample in three stages. First, five channels of Syncs levels
            // become per-position change codes in pioDatas. Next, channels merge into two groups
            // according to optionType. Finally, the group codes are spread into 0xf,code pairs so
            // each pair carries at most one code. Even positions of the result are therefore
            // always 0xf.
            var syncDatas = new List<byte>[5];
            var pioDatas = new List<byte>[5];
            for (var i = 0; i < 5; i++)
            {
                syncDatas[i] = new List<byte>();
                pioDatas[i] = new List<byte>();
            }

            // Each channel writes only its own slots of syncDatas and pioDatas, so the five run in
            // parallel.
            Parallel.For(0, 5, signalKey =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // A channel missing from Syncs gets an all-zero level list as long as channel 0's,
                // so key 0 must exist whenever any of the five keys is absent.
                var temp = Syncs.ContainsKey(signalKey) ? new byte[Syncs[signalKey].Count] : new byte[Syncs[0].Count];
                if (Syncs.ContainsKey(signalKey))
                {
                    Syncs[signalKey].CopyTo(temp);
                }

                syncDatas[signalKey] = new List<byte>(temp);

                // An odd-length level list is padded by repeating its last level, so positions
                // pair up.
                if (syncDatas[signalKey].Count % 2 != 0)
                {
                    syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);
                }

                // The first three positions never carry a code; scanning starts at 3 and moves in
                // steps of 2.
                pioDatas[signalKey] = new List<byte> { 0xf, 0xf, 0xf };

                var startIndex = 3;

                // Two positions are left at the end because the scan compares position i with i +
                // 2.
                var eCnt = syncDatas[signalKey].Count - 2;

                var rate = Syncs.ContainsKey(signalKey) ? Syncs[signalKey].Rate : Syncs[0].Rate;

                for (var i = startIndex; i < eCnt; i += 2)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // A run of equal levels ends where the level at i + 2 differs, or at the last
                    // scanned position. The whole run from startIndex is then written as one
                    // pattern.
                    if (syncDatas[signalKey][i] != syncDatas[signalKey][i + 2] || i == (eCnt - 1))
                    {
                        // The level is read as a percentage of rate, and each part is rounded up
                        // to even. Example: rate 10 and level 35 give o = 350 / 100 = 3, rounded
                        // to 4, and s = 6.
                        var o = (rate * syncDatas[signalKey][i]) / 100;//稼働数
                        if ((o % 2) != 0) { o += 1; }
                        var s = rate - o;//ストップ数
                        if ((s % 2) != 0) { s += 1; }

                        var breakFlag = false;
                        int endOffset;

                        // Level 0 gives o = 0 and level 100 gives s = 0. Either writes a single
                        // code at the run's start, 1 << signalKey when o is 0 and 0 otherwise, and
                        // fills the rest of the run with 0xf.
                        if (o == 0 || s == 0)
                        {
                            for (var j = startIndex; j < (i + 2); j++)
                            {
                                pioDatas[signalKey].Add((byte)(j == startIndex ? o == 0 ? 1 << signalKey : 0 : 0xf));
                            }
                            endOffset = i + 2;
                        }
                        else
                        {
                            //Qio前半解析
                            endOffset = startIndex;
                            // Otherwise the run alternates phases: o positions starting with code
                            // 0, then s positions starting with 1 << signalKey, filled with 0xf,
                            // until the run ends. A phase still open at the run's end continues
                            // into the next run two positions at a time. It stops early if it
                            // reaches a level that differs from the next run's and is 0 or 100.
                            while (endOffset < (i + 2))
                            {
                                // When the run ends exactly on the last pair, two 0xf close it.
                                if (endOffset == eCnt && endOffset == (i + 1))
                                {
                                    pioDatas[signalKey].AddRange(new byte[] { 0xf, 0xf });
                                    endOffset += 2;
                                }

                                //接客数の成分がなくなるor塊部分の右端にの到達する場合
                                for (var j = 0; endOffset < eCnt && j < o; j++, endOffset++)
                                {
                                    if (endOffset >= (i + 2))
                                    {
                                        if (syncDatas[signalKey][i + 2] != syncDatas[signalKey][endOffset + 2])
                                        {
                                            if (syncDatas[signalKey][endOffset + 2] == 0 || syncDatas[signalKey][endOffset + 2] == 100)
                                            {
                                                breakFlag = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new[] { (byte)(j == 0 ? 0 : 0xf), (byte)0xf });
                                        j++;
                                        endOffset++;
                                        if (breakFlag)
                                        {
                                            endOffset++;
                                            break;
                                        }
                                        continue;
                                    }
                                    pioDatas[signalKey].Add((byte)(j == 0 ? 0 : 0xf));
                                }

                                if (breakFlag)
                                {
                                    break;
                                }

                                //Qio後半解析
                                //接客数の成分がなくなるor塊部分の右端にの到達する場合
                                for (var j = 0; endOffset < eCnt && j < s; j++, endOffset++)
                                {
                                    if (endOffset >= (i + 2))
                                    {
                                        if (syncDatas[signalKey][i + 2] != syncDatas[signalKey][endOffset + 2])
                                        {
                                            if (syncDatas[signalKey][endOffset + 2] == 0 || syncDatas[signalKey][endOffset + 2] == 100)
                                            {
                                                breakFlag = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new[] { (byte)(j == 0 ? 1 << signalKey : 0xf), (byte)0xf });
                                        j++;
                                        endOffset++;
                                        if (breakFlag)
                                        {
                                            endOffset++;
                                            break;
                                        }
                                        continue;
                                    }
                                    pioDatas[signalKey].Add((byte)(j == 0 ? 1 << signalKey : 0xf));
                                }
                            }
                        }

                        // The next run starts where this pattern stopped, which may lie past i +
                        // 2. i is set two lower because the for step adds 2.
                        startIndex = endOffset;
                        i = startIndex - 2;
                    }
                }

                // Pads to the level list's length. It then clears the even positions from 4 to
                // eCnt, so codes remain only at odd positions. The final Add makes pioDatas one
                // entry longer.
                while (pioDatas[signalKey].Count < syncDatas[signalKey].Count)
                {
                    pioDatas[signalKey].Add(0xf);
                }

                for (var i = 3; i < eCnt; i += 2)
                {
                    pioDatas[signalKey][i + 1] = 0xf;
                }
                pioDatas[signalKey].Add(0xf);
            });

            // pioCountTable holds how many channels each group merges. pattern4QIOShiftCountTable
            // holds a bit OR'd into every code of that group.
            var pioCountTable = new Dictionary<QIoType, byte>();
            lock (pioCountTable)
            {
                pioCountTable.Add(QIoType.First, 0);
                pioCountTable.Add(QIoType.Second, 0);
            }
            var pattern4QIOShiftCountTable = new Dictionary<QIoType, byte>();
            lock (pattern4QIOShiftCountTable)
            {
                pattern4QIOShiftCountTable.Add(QIoType.First, 0);
                pattern4QIOShiftCountTable.Add(QIoType.Second, 0);
            }
            var qIoCodeTable = new Dictionary<QIoType, List<byte>>();
            lock (qIoCodeTable)
            {
                qIoCodeTable.Add(QIoType.First, new List<byte>());
                qIoCodeTable.Add(QIoType.Second, new List<byte>());
            }

            // Example: Fourth_1nd merges channel 0 into First and channel 3 into Second, marking
            // Second's codes with bit 2. A group left at 0 channels yields code 0 first and 0xf
            // afterwards.
            switch (optionType)
            {
                case OptionType.First:
                    pioCountTable[QIoType.First] = 3;
                    break;
                case OptionType.Second:
                    pioCountTable[QIoType.First] = 2;
                    pioCountTable[QIoType.Second] = 2;
                    pattern4QIOShiftCountTable[QIoType.Second] = 4;
                    break;
                case OptionType.Third:
                    pioCountTable[QIoType.First] = 3;
                    pioCountTable[QIoType.Second] = 2;
                    pattern4QIOShiftCountTable[QIoType.Second] = 8;
                    break;
                case OptionType.Fourth_1nd:
                    pioCountTable[QIoType.First] = 1;
                    pioCountTable[QIoType.Second] = 1;
                    pattern4QIOShiftCountTable[QIoType.Second] = 2;
                    break;
                case OptionType.Fourth_2nd:
                    pioCountTable[QIoType.First] = 2;
                    break;
            }

            byte datas = 0;
            var ioTypeList = new[] { QIoType.First, QIoType.Second };

            foreach (var type in ioTypeList)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var temp = new List<byte>();
                datas = 0;
                int j;
                // The type with enum value 0 reads channels from 0 unshifted; the other reads from
                // channel 3, shifted right by 3 so channel bits 1 << 3 and 1 << 4 become 1 and 2.
                // Position 1 is always 0xf from the three-entry prefix, so each latch starts at
                // 0xf or 0xf >> 3 = 1.
                for (j = 0; j < pioCountTable[type]; j++)
                {
                    temp.Add((byte)(pioDatas[j + ((int)type == 0 ? 0 : 3)][1] >> ((int)type == 0 ? 0 : 3)));
                    // datas is reset before this accumulation, so each group's first code holds
                    // only its own channels' bits.
                    datas |= temp[j];
                }

                lock (qIoCodeTable[type])
                {
                    qIoCodeTable[type].Add((byte)(datas | pattern4QIOShiftCountTable[type]));
                }

                // temp keeps each channel's last code. Where any channel changes, the changed
                // latches update and the code is their OR plus the pattern bit; elsewhere it is
                // 0xf. With pattern bits of 2, 4 or 8, 0xf | pattern stays 0xf.
                for (var i = 2; i < syncDatas[0].Count - 3; i++)
                {
                    datas = 0xf;
                    for (j = 0; j < pioCountTable[type]; j++)
                    {
                        if (pioDatas[j + ((int)type == 0 ? 0 : 3)][i] != 0xf)
                        {
                            datas = 0;
                        }
                    }

                    if (datas == 0)
                    {
                        for (j = 0; j < pioCountTable[type]; j++)
                        {
                            if (pioDatas[j + ((int)type == 0 ? 0 : 3)][i] != 0xf)
                            {
                                temp[j] = (byte)(pioDatas[j + ((int)type == 0 ? 0 : 3)][i] >> ((int)type == 0 ? 0 : 3));
                            }
                        }

                        for (j = 0; j < pioCountTable[type]; j++)
                        {
                            datas |= temp[j];
                        }
                    }

                    lock (qIoCodeTable[type])
                    {
                        qIoCodeTable[type].Add((byte)(datas | pattern4QIOShiftCountTable[type]));
                    }
                }

                // Pads each group to the level list's length, so positions i and i + 1 below stay
                // in range.
                while (qIoCodeTable[type].Count < syncDatas[0].Count)
                {
                    lock (qIoCodeTable[type])
                    {
                        qIoCodeTable[type].Add(0xf);
                    }
                }
            }
            //量子化関連
            var mashedDatas = new List<byte>();
            var afterDatas = new List<byte>();

            // Walks positions in pairs, writing 0xf and then one code. When a pair holds several
            // codes across both groups and positions, one is written and the rest queue in
            // afterDatas. While the queue is not empty, its head is written first and all new
            // codes join the back, so codes move later in time but keep their order.
            for (var i = 0; i < qIoCodeTable[QIoType.First].Count; i += 2)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                mashedDatas.Add(0xf);

                if (afterDatas.Count != 0)
                {
                    mashedDatas.Add(afterDatas[0]);
                    afterDatas.RemoveAt(0);

                    foreach (var type in ioTypeList)
                    {
                        for (var j = 0; j < 2; j++)
                        {
                            if (qIoCodeTable[type][i + j] != 0xf)
                            {
                                afterDatas.Add(qIoCodeTable[type][i + j]);
                            }
                        }
                    }
                }
                else
                {
                    var isMash = false;
                    foreach (var type in ioTypeList)
                    {
                        for (var j = 0; j < 2; j++)
                        {
                            if (qIoCodeTable[type][i + j] != 0xf)
                            {
                                if (!isMash)
                                {
                                    mashedDatas.Add(qIoCodeTable[type][i + j]);
                                    isMash = true;
                                }
                                else
                                {
                                    afterDatas.Add(qIoCodeTable[type][i + j]);
                                }
                            }
                        }
                    }

                    if (!isMash)
                    {
                        mashedDatas.Add(0xf);
                    }
                }
            }

            // The last pair is dropped, and any code it held moves to the queue's front. Pairs
            // keep being dropped this way until the kept pairs plus two bytes per queued code fit
            // within EncodeDatas.Count - 2, leaving room for the closing 0xf,0xf.
            if (mashedDatas[mashedDatas.Count - 1] != 0xf)
            {
                afterDatas.Insert(0, mashedDatas[mashedDatas.Count - 1]);
            }
            mashedDatas.RemoveRange(mashedDatas.Count - 2, 2);

            while ((mashedDatas.Count + (afterDatas.Count * 2)) > EncodeDatas.Count - 2)
            {
                if (mashedDatas[mashedDatas.Count - 1] != 0xf)
                {
                    afterDatas.Insert(0, mashedDatas[mashedDatas.Count - 1]);
                }
                mashedDatas.RemoveRange(mashedDatas.Count - 2, 2);
            }

            // Queued codes go out as 0xf,code pairs after the kept ones, so the returned length
            // stays even and is at most EncodeDatas.Count.
            foreach (var add in afterDatas)
            {
                mashedDatas.AddRange(new[] { (byte)0xf, add });
            }
            mashedDatas.AddRange(new byte[] { 0xf, 0xf });

            return mashedDatas;
        }
    }
}
