/*
 * Turns the EncodeDatas samples, which are centred on 256, into 4-bit codes and serialises them
 * twice, once as EV bytes and once as OTP nibbles. Compress cuts the samples into frames and
 * picks, for each frame, the Scale row whose levels fit its magnitudes with the least total error.
 * It then merges neighbouring frames that pick the same row. When QioCoding is set,
 * GetQioVoiceEncode first builds one key per sample from Syncs, with 15 as the idle value, and
 * both the frame boundaries and the pair escapes follow those keys. The EV and OTP passes each
 * rewrite the shared frame codes in place, so EV must be built first. The static table counts are
 * set in Compress before GetScaleValue reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Util;
using static Quaneno.Audio.Encode.NY3.AbstractNY3Encoder;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// DELTA step Compress
    /// </summary>
    internal class NY3ABEncoder : AbstractNY3Encoder
    {
        /// <summary>
        /// Row and column counts of Scale (14 and 8). Compress stores them and GetScaleValue reads
        /// them; being static, they are shared by every instance.
        /// </summary>
        private static int _maxScalerCount;
        private static int _maxScalrNumber;
        /// <summary>
        /// Largest frame length in samples for each factor. For example, Two gives 24, so 100
        /// samples without keys become frames of 24, 24, 24, 24 and 4. A factor not listed here
        /// makes the indexer in FrameSizeEstimates throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, int> _maxFrameSize = new Dictionary<VoiceEncodingFactor, int>
        {
            {  VoiceEncodingFactor.FourTeen , 512 },
            {  VoiceEncodingFactor.Thirteen , 114 },
            {  VoiceEncodingFactor.Twelve , 60 },
            {  VoiceEncodingFactor.Eleven , 42 },
            {  VoiceEncodingFactor.One , 32 },
            {  VoiceEncodingFactor.Two , 24 },
            {  VoiceEncodingFactor.Three , 18 },
            {  VoiceEncodingFactor.Four , 14 },
            {  VoiceEncodingFactor.Five , 12 },
            {  VoiceEncodingFactor.Six , 8 },
            {  VoiceEncodingFactor.Seven , 6 },
            {  VoiceEncodingFactor.Eight , 4 }
        };
        /// <summary>
        /// Quantizer table. Each row is one scale code (0 to 13) and holds eight ascending
        /// magnitude levels. A sample's 3-bit level is the column whose value is nearest its
        /// distance from 256. A frame's ScaleCode is the row giving the least summed error.
        /// </summary>
        internal static readonly byte[,] Scale =
        {
            { 0, 1, 2, 3, 4, 6, 8, 11 },
            { 0, 1, 3, 6, 9, 13, 18, 24 },
            { 0, 2, 5, 10, 16, 23, 32, 44 },
            { 0, 3, 7, 14, 21, 30, 42, 56 },
            { 0, 4, 9, 17, 28, 46, 58, 84 },
            { 0, 5, 12, 22, 36, 54, 76, 100 },
            { 0, 6, 15, 25, 48, 67, 92, 124 },
            { 0, 8, 19, 34, 52, 80, 116, 150},
            { 0, 10, 20, 38, 61, 88, 132, 176},
            { 0, 12, 26, 50, 73, 108, 140, 194 },
            { 0, 16, 29, 64, 96, 128, 170, 225 },
            { 0, 27, 40, 70, 112, 155, 206, 247 },
            { 0, 104, 120, 136,165,188,212,239 },
            { 0, 145, 160, 182,200,218,232,255 }
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wavInfo">WavInfo</param>
        public NY3ABEncoder(EncodeAudioSource wavInfo) : base(wavInfo, ChipSeries.NX1A08) { }


        /// <summary>
        /// Compress data(OTP, EV)
        /// </summary>
        /// <param name="factor">compress level</param>
        /// <param name="isNewScaler">using newScaler (no use)</param>
        /// <param name="qIoType">First or Second (no use)</param>
        /// <param name="iPaddedMuteCnt">muteCount(no use)</param>
        /// <param name="optionType">option type </param>
        /// <param name="enableQio">using qio</param>
        /// <returns>compress result data</returns>
        internal override CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.Two, bool isNewScaler = false,
            QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true,
            IProgressHandler handler = null, CancellationToken cancellationToken = new CancellationToken())
        {

            EnableQio = enableQio;
            // EV is built before OTP because CreateBinDataEV rewrites the codes in place and
            // ModifyDataToOtp then changes that rewritten form. Swapping the two calls would give
            // different bytes.
            List<FrameData> frameDatas = Compress(factor, cancellationToken);
            List<byte> evData = CreateBinDataEV(frameDatas, out int alignmentAddressCount, cancellationToken);
            // Copying to an array and back into a new List gives the result its own lists,
            // separate from the ones built by the helpers.
            byte[] evDataValue = new byte[evData.Count];
            evData.CopyTo(evDataValue);
            List<byte> otpData = CreateBinDataOtp(frameDatas, cancellationToken);
            byte[] otpDataValue = new byte[otpData.Count];
            otpData.CopyTo(otpDataValue);
            Dictionary<EncodeType, List<byte>> result = new Dictionary<EncodeType, List<byte>>
            {
                {EncodeType.EV, new List<byte>(evDataValue)},
                {EncodeType.OTP,new List<byte>(otpDataValue)}
            };
            // The alignment count comes from the EV pass only.
            return new CompressDataResult(result, alignmentAddressCount);
        }

        /// <summary>
        /// create EV Data
        /// </summary>
        /// <param name="frameDatas">frameData list</param>
        /// <param name="alignmentAddressCount">alignment address count</param>
        /// <param name="cancellationToken">cancel token</param>
        /// <returns>frame data list</returns>
        private List<byte> CreateBinDataEV(IList<FrameData> frameDatas, out int alignmentAddressCount, CancellationToken cancellationToken)
        {
            List<byte> createEvData = new List<byte>();
            // Rewrites every code in place by its 3-bit level: level 0 becomes 15 and level 7
            // keeps only its sign bit. For example, 8 becomes 15, 15 becomes 8 and 7 becomes 0.
            DutyPIODataToFrameList(frameDatas);
            // Header byte written before all frames.
            createEvData.Add(0x7F);
            // Each frame writes into its own list, and the lists are joined in frame order
            // afterwards, so the parallel loop cannot reorder the output.
            List<byte>[] tempDatas = new List<byte>[frameDatas.Count];
            for (int i = 0; i < frameDatas.Count; i++) tempDatas[i] = new List<byte>();
            Parallel.For(0, frameDatas.Count, j =>
            {
                // Thrown inside Parallel.For, so the caller sees it wrapped in an
                // AggregateException.
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                // The first byte packs the scale code in the high nibble and the first code in the
                // low nibble; for example, scale 3 with code 12 gives 0x3C.
                tempDatas[j].Add((byte)((frameDatas[j].ScaleCode << 4) | (frameDatas[j].DataList[0])));
                // Codes after the first are taken in pairs (k, k+1), stopping before the last
                // index. The last code is written separately below.
                for (int k = 1; k < frameDatas[j].DataList.Count - 1; k += 2)
                {
                    // When both keys are idle (15), the pair fits in one byte, high nibble first.
                    if (frameDatas[j].QIOData[k] == (byte)15 &&
                        frameDatas[j].QIOData[k + 1] == (byte)15)
                        tempDatas[j].Add((byte)((frameDatas[j].DataList[k] << 4) | (frameDatas[j].DataList[k + 1])));
                    else
                    {
                        // Otherwise the pair takes two bytes: 0x70 with code k, then the non-idle
                        // key (k's preferred) in the high nibble ahead of code k+1.
                        byte dumpDumyData = frameDatas[j].QIOData[k] != (byte)15
                            ? frameDatas[j].QIOData[k]
                            : frameDatas[j].QIOData[k + 1];
                        // OR with 14 leaves 14 or 15 according to the key's low bit: key 0 gives
                        // 0xE and key 1 gives 0xF.
                        dumpDumyData = (byte)(dumpDumyData | (byte)14);
                        tempDatas[j].Add((byte)(112 | (byte)frameDatas[j].DataList[k]));
                        tempDatas[j].Add((byte)((dumpDumyData << 4) | (frameDatas[j].DataList[k + 1])));
                    }
                }
                // The frame ends with 0x70 plus its last code. With four codes, the pair loop
                // covers indices 1 and 2 and this line writes index 3.
                tempDatas[j].Add((byte)(112 | (frameDatas[j].DataList[frameDatas[j].DataList.Count - 1])));
            });
            foreach (var data in tempDatas)
            {
                createEvData.AddRange(data);
            }

            // Length before padding, kept so the padding size can be derived below.
            alignmentAddressCount = createEvData.Count;
            int pcnt = 0;
            // If the data does not end on an 8-byte boundary and its last byte has high nibble 7,
            // one byte is added before the 0xFF fill: the last frame's scale code with low nibble
            // 0xF.
            if (createEvData.Count % 8 != 0 && frameDatas.Count != 0 && createEvData.Count != 0 &&
                (createEvData[createEvData.Count - 1] & 0xF0) == 0x70)
            {
                createEvData.Add((byte)((frameDatas[frameDatas.Count - 1].ScaleCode << 4) | 0x0F));
                pcnt = 1;
            }
            while (createEvData.Count % 8 != 0) createEvData.Add(0xFF);
            // Counts the added bytes as nibbles, minus one for the scale byte. For example, 13
            // bytes ending in 0x75 gain that byte and two 0xFF to reach 16, giving 3 × 2 − 1 = 5.
            // With no frames, the lone header is padded with seven 0xFF, giving 14.
            alignmentAddressCount = (createEvData.Count - alignmentAddressCount) * 2 - pcnt;
            return createEvData;
        }

        /// <summary>
        /// create OTP data
        /// </summary>
        /// <param name="frameDatas">frameData list</param>
        /// <param name="cancellationToken">cancel token</param>
        /// <returns>frame data list</returns>
        private List<byte> CreateBinDataOtp(IList<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            List<byte> createOtpData = new List<byte>();
            // This runs after CreateBinDataEV, so a code of 15 here means level 0. Turning it into
            // 7 leaves no code equal to 15.
            ModifyDataToOtp(frameDatas);
            // Each entry in this list is one 4-bit value; these two header values are packed into
            // 0x7F at the end.
            createOtpData.Add(0x07);
            createOtpData.Add(0x0F);
            List<byte>[] tempDatas = new List<byte>[frameDatas.Count];
            for (int i = 0; i < frameDatas.Count; i++) tempDatas[i] = new List<byte>();
            Parallel.For(0, frameDatas.Count, j =>
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // The scale code goes through ScaleConverter as one or two nibbles; for example, 3
                // becomes 0x5 and 9 becomes 0xA, 0x3.
                tempDatas[j].AddRange(ScaleConverter(frameDatas[j].ScaleCode));
                tempDatas[j].Add((byte)(frameDatas[j].DataList[0]));
                for (int k = 1; k < frameDatas[j].DataList.Count - 1; k += 2)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    // An idle pair is written as two plain nibbles.
                    if (frameDatas[j].QIOData[k] == (byte)15 &&
                        frameDatas[j].QIOData[k + 1] == (byte)15)
                    {
                        tempDatas[j].Add((byte)frameDatas[j].DataList[k]);
                        tempDatas[j].Add((byte)frameDatas[j].DataList[k + 1]);
                    }
                    else
                    {
                        byte dumpDumyData = frameDatas[j].QIOData[k] != (byte)15
                            ? frameDatas[j].QIOData[k]
                            : frameDatas[j].QIOData[k + 1];
                        // A non-idle pair is written as code k, a 0xF separator, the key folded to
                        // 14 or 15 and converted to 0x1 or 0x3, then code k+1.
                        dumpDumyData = (byte)(dumpDumyData | 0b1110);
                        tempDatas[j].Add((byte)frameDatas[j].DataList[k]);
                        tempDatas[j].Add(0x0F);
                        tempDatas[j].AddRange(ScaleConverter(dumpDumyData));
                        tempDatas[j].Add((byte)(frameDatas[j].DataList[k + 1]));
                    }
                }
                // Each frame closes with its last code and a 0xF.
                tempDatas[j].Add((byte)frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]);
                tempDatas[j].Add(0x0F);
            });
            foreach (var data in tempDatas)
            {
                createOtpData.AddRange(data);
            }

            // A closing 0xF, then more 0xF until the count is even, so every nibble has a partner
            // when packed.
            createOtpData.Add(0x0F);

            while (createOtpData.Count % 2 != 0) createOtpData.Add(0x0F);
            List<byte> outData = new List<byte>();

            // Packs nibble pairs high first; for example, 0x07 and 0x0F become 0x7F. The masks
            // keep only each entry's low four bits.
            for (int i = 0; i < createOtpData.Count; i += 2)
            {
                outData.Add((byte)(((createOtpData[i] << 4) & 0xF0) | (createOtpData[i + 1] & 0x0F)));
            }
            
            return outData;
        }

        /// <summary>
        /// Compress processing
        /// </summary>
        /// <param name="factor">compress factor</param>
        /// <param name="cancellationToken">cancel token</param>
        /// <returns>frame data list</returns>
        private List<FrameData> Compress(VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            List<FrameData> frameDatas = new List<FrameData>();
            // Per-sample keys are built only when QioCoding is set. The empty list otherwise makes
            // FrameSizeEstimates use fixed frames and makes every key below 15.
            var signalBKeys = QioCoding
                ? GetQioVoiceEncode(cancellationToken)
                : new List<byte>();

            _maxScalerCount = Scale.GetLength(0);
            _maxScalrNumber = Scale.GetLength(1);
            // Keys run 0, 1, 2, … in frame order, so the loop reads them like an array. count is
            // the index of the current frame's first sample in EncodeDatas.
            Dictionary<int, int> frameSizeEstimates = FrameSizeEstimates(signalBKeys, factor, cancellationToken);
            int count = 0;
            //projection for frame
            for (var i = 0; i < frameSizeEstimates.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // Summed absolute quantization error of this frame under each Scale row.
                int[] scalerCountOfList = new int[_maxScalerCount];
                byte[][] scaleLists = new byte[frameSizeEstimates[i]][];
                //Scalar Count, increase in order 
                for (int j = 0; j < frameSizeEstimates[i]; j++)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    // Distance from the centre 256; the sign is kept separately as bit 3 below.
                    int data = Math.Abs(EncodeDatas[count + j] - 256);
                    scaleLists[j] = new byte[_maxScalerCount];
                    //get 1frame, each Sample Value
                    for (int k = 0; k < _maxScalerCount; k++)
                    {
                        if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        //not Last data
                        if (EncodeDatas[count + j] != 256)
                        {
                            //Extracts the scale value with the smallest error according to the sample value
                            byte scaleNo = GetScaleValue(data, Scale, k);
                            byte value = Scale[k, scaleNo];
                            scalerCountOfList[k] += Math.Abs(data - value);
                            // Samples above 256 set bit 3. Under row 0, 260 gives level 4 and code
                            // 12, while 250 gives level 5 (value 6) and code 5. A sample equal to
                            // 256 skips this block, so its code stays 0 and adds no error.
                            if (EncodeDatas[count + j] >= 256) scaleNo |= (byte)8;
                            scaleLists[j][k] = scaleNo;
                        }
                    }
                }
                //Extract the scale with the smallest error rate
                int tempValue = int.MaxValue;
                int index = 0;

                for (int j = 0; j < _maxScalerCount; j++)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                    // Because the test is <=, a tie goes to the higher row.
                    if (scalerCountOfList[j] <= tempValue)
                    {
                        index = j;
                        tempValue = scalerCountOfList[j];
                    }
                }

                List<ushort> tempDatas = new List<ushort>();
                List<byte> qioDataValue = new List<byte>();

                for (int j = 0; j < frameSizeEstimates[i]; j++)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    //The extracted scale value is applied sequentially
                    var data = scaleLists[j][index];
                    tempDatas.Add(data);

                    // Keys line up with samples by absolute position count + j.
                    qioDataValue.Add((byte)(!QioCoding ? 15 : signalBKeys[count + j]));
                }

                //Create,merge Scaler Count information.
                if (frameDatas.Count != 0 && frameDatas[frameDatas.Count - 1].ScaleCode == (byte)index)
                {
                    // A frame that picks the same row as the previous one is appended to it. As a
                    // result, consecutive FrameData entries always differ in ScaleCode, and one
                    // entry can span several estimated frames.
                    frameDatas[frameDatas.Count - 1].DataList.AddRange(tempDatas);
                    frameDatas[frameDatas.Count - 1].QIOData.AddRange(qioDataValue);
                }
                else
                    frameDatas.Add(
                        new FrameData
                        {
                            ScaleCode = (byte)index,
                            DataList = tempDatas,
                            QIOData = qioDataValue
                        }
                    );
                // Advances by the estimated size, not the merged entry's length, so count stays on
                // the next frame's first sample.
                count += frameSizeEstimates[i];
            }

            return frameDatas;
        }

        /// <summary>
        /// Extracting frame points
        /// </summary>
        /// <param name="qioDatas">qio datas</param>
        /// <param name="factor">compress factor</param>
        /// <param name="cancellationToken">cancle token</param>
        /// <returns>frame estimate</returns>
        private Dictionary<int, int> FrameSizeEstimates(IList<byte> qioDatas, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            int maxFrame = _maxFrameSize[factor];
            Dictionary<int, int> frameSizeEstimates = new Dictionary<int, int>();

            if (qioDatas.Count == 0)
            {
                // Without keys, frames are fixed: ceil(count / maxFrame) of them, with the last
                // taking the remainder. For example, 50 samples with maxFrame 24 give 24, 24 and
                // 2; no samples give no frames.
                long frames = Convert.ToInt64(Math.Ceiling((double)EncodeDatas.Count / maxFrame));

                for (int i = 0; i < frames; i++)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    int lastPoint = i == frames - 1 && (EncodeDatas.Count % maxFrame) != 0 ? (EncodeDatas.Count % maxFrame) : maxFrame;
                    frameSizeEstimates.Add(i, lastPoint);
                }
            }
            else
            {
                int count = 0;

                for (int i = 0; i < EncodeDatas.Count;)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    // With keys, a tail that fits in one frame becomes the last frame.
                    if (EncodeDatas.Count - i <= maxFrame)
                    {
                        frameSizeEstimates.Add(count, (EncodeDatas.Count - i));
                        i = EncodeDatas.Count;
                    }
                    else
                    {
                        i += maxFrame;
                        frameSizeEstimates.Add(count, maxFrame);

                        // Otherwise the frame is maxFrame long and then grows two samples at a
                        // time until the key just before its end is idle. For example, with
                        // maxFrame 24, a key of 0 at index 23 and 15 at index 25, the frame
                        // becomes 26 long.
                        while (qioDatas[i - 1] != 15)
                        {
                            frameSizeEstimates[count] += 2;
                            i += 2;
                        }
                    }
                    count++;
                }
            }

            return frameSizeEstimates;
        }

        /// <summary>
        /// Extract frame value using source data and Scale
        /// </summary>
        /// <param name="sourceData">source data</param>
        /// <param name="scaler">scale array</param>
        /// <param name="scalerCount">scaler count</param>
        /// <returns></returns>
        private byte GetScaleValue(int sourceData, byte[,] scaler, int scalerCount)
        {
            // Returns the column of row scalerCount whose level is nearest sourceData.
            int cntErr = int.MaxValue;
            byte retCnt = 0;
            int prevErr = int.MaxValue;

            // Values above the row's top level map straight to column 7; for example, 30 in row 0,
            // whose top level is 11.
            if (sourceData > scaler[scalerCount, _maxScalrNumber - 1])
            {
                return (byte)(_maxScalrNumber - 1);
            }

            for (byte i = 0; i < _maxScalrNumber; i++)
            {
                int tempErr = Math.Abs(sourceData - scaler[scalerCount, i]);
                // Levels ascend, so once the error grows the nearest level has been passed and the
                // scan stops. On a tie the earlier column wins. For example, 7 in row 1 gives
                // errors 7, 6, 4, 1, 2, stops at the 2 and returns column 3.
                if(tempErr > prevErr)
                {
                    break;
                }
                prevErr = tempErr;
                if (tempErr < cntErr)
                {
                    cntErr = tempErr;
                    retCnt = i;
                }
            }

            return retCnt;
        }

        /// <summary>
        /// Maps each code by its 3-bit level: level 0 becomes 15 whatever its sign, level 7 keeps
        /// only the sign bit (0 or 8) and other levels stay unchanged. Afterwards no code equals 7.
        /// </summary>
        private void DutyPIODataToFrameList(IEnumerable<FrameData> frameDatas)
        {
            foreach (var sList in frameDatas)
            {
                for (int i = 0; i < sList.DataList.Count; i++)
                {
                    //Pio is always idle(val == 0), except in case of off(val == 7)
                    int muteBit = sList.DataList[i] & 0x07;
                    if (muteBit == 0)
                    {
                        sList.DataList[i] = 15;
                    }
                    else if (muteBit == 7)
                    {
                        sList.DataList[i] &= (ushort)0x08;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces 15 (level 0 after DutyPIODataToFrameList) with 7, after which no code equals
        /// the 0xF separators that CreateBinDataOtp writes.
        /// </summary>
        private void ModifyDataToOtp(IEnumerable<FrameData> frameDatas)
        {
            foreach (var list in frameDatas)
            {
                for (int i = 0; i < list.DataList.Count; i++)
                {
                    if (list.DataList[i] == 15) list.DataList[i] = 7;
                }
            }
        }

        /// <summary>
        /// Builds one key per sample from Syncs. 15 is idle, 0 marks the start of an on segment and
        /// 1 (1 &lt;&lt; 0) marks the start of an off segment.
        /// </summary>
        private List<byte> GetQioVoiceEncode(CancellationToken cancellationToken)
        {
            List<byte>[] syncDatas = new List<byte>[1];
            List<byte>[] pioDatas = new List<byte>[1];

            for (int i = 0; i < 1; i++)
            {
                syncDatas[i] = new List<byte>();
                pioDatas[i] = new List<byte>();
            }

            // Runs once, with signalKey 0, so only Syncs entry 0 is used.
            Parallel.For(0, 1, signalKey =>
            {

                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);

                // If Syncs lacks the key, a zero-filled array of Syncs[0]'s length is used, and
                // the rate comes from Syncs[0].
                byte[] syncData = Syncs.ContainsKey(signalKey) ? new byte[Syncs[signalKey].Count] : new byte[Syncs[0].Count];
                if (Syncs.ContainsKey(signalKey)) Syncs[signalKey].CopyTo(syncData);
                syncDatas[signalKey] = new List<byte>(syncData);

                // An odd length is made even by repeating the last value, since the walk below
                // steps two entries at a time.
                if (syncDatas[signalKey].Count % 2 != 0) syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);

                // Positions 0 to 2 are idle. The walk starts at 3 and stops two entries before the
                // end.
                pioDatas[signalKey] = new List<byte> { 15, 15, 15 };
                int startPos = 3;
                int endPos = syncDatas[signalKey].Count - 2;
                int rate = Syncs.ContainsKey(signalKey)
                    ? Syncs[signalKey].Rate
                    : Syncs[0].Rate;

                for (int i = startPos; i < endPos; i += 2)
                {
                    if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    bool isLastFlag = false;
                    // A run of equal values ends where the value two entries ahead differs, or at
                    // the last step. That run is then laid out as segments.
                    if (syncDatas[signalKey][i] != syncDatas[signalKey][i + 2] || i == endPos - 1)
                    {
                        // Segment lengths are the value taken as a percentage of rate, each
                        // rounded up to even. With rate 20 and value 25, on is 5 → 6 and off is 15
                        // → 16, so the two can add up to more than rate.
                        int volOnSplitCount = rate * syncDatas[signalKey][i] / 100;

                        if (volOnSplitCount % 2 != 0) volOnSplitCount++;
                        int volOffSplitCount = rate - volOnSplitCount;
                        if (volOffSplitCount % 2 != 0) volOffSplitCount++;

                        int nextPos;
                        // When either length is 0 (value 0 or 100, or a value too small or too
                        // large for the rate), the run gets one marker at its start and is idle
                        // elsewhere. The marker is 1 if there is no on part and 0 if there is no
                        // off part.
                        if (volOnSplitCount == 0 || volOffSplitCount == 0)
                        {
                            for (int j = startPos; j < i + 2; j++)
                            {
                                pioDatas[signalKey].Add((byte)(j == startPos ? volOnSplitCount == 0 ? (1 << signalKey) : 0 : 15));
                            }

                            nextPos = i + 2;
                        }
                        else
                        {
                            // Otherwise on and off segments alternate from startPos, each opened
                            // by its marker and filled with 15, until the run is covered. A
                            // segment that crosses the run's end continues two entries at a time,
                            // but stops early once a value ahead differs from the next run's value
                            // and is 0 or 100.
                            int j = startPos;

                            while (j < i + 2)
                            {
                                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                if (j == endPos && j == i + 1)
                                {
                                    pioDatas[signalKey].AddRange(new byte[] { 15, 15 });
                                    j += 2;
                                }
                                for (int z = 0; j < endPos && z < volOnSplitCount; z++, j++)
                                {
                                    if (j >= i + 2)
                                    {
                                        if (syncDatas[signalKey][i + 2] != syncDatas[signalKey][j + 2])
                                        {
                                            if (syncDatas[signalKey][j + 2] == 0 || syncDatas[signalKey][j + 2] == 100)
                                            {
                                                isLastFlag = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new byte[] { (byte)(z == 0 ? 0 : 15), 15 });
                                        z++;
                                        j++;
                                        if (!isLastFlag) continue;
                                        j++;
                                        break;
                                    }

                                    pioDatas[signalKey].Add((byte)(z == 0 ? 0 : 15));
                                }
                                if (isLastFlag) break;
                                for (int z = 0; j < endPos && z < volOffSplitCount; z++, j++)
                                {
                                    if (j >= i + 2)
                                    {
                                        if (syncDatas[signalKey][i + 2] != syncDatas[signalKey][j + 2])
                                        {
                                            if (syncDatas[signalKey][j + 2] == 0 || syncDatas[signalKey][j + 2] == 100)
                                            {
                                                isLastFlag = true;
                                            }
                                        }
                                        pioDatas[signalKey].AddRange(new byte[] { (byte)(z == 0 ? (1 << signalKey) : 15), 15 });
                                        z++;
                                        j++;
                                        if (!isLastFlag) continue;
                                        j++;
                                        break;
                                    }

                                    pioDatas[signalKey].Add((byte)(z == 0 ? (1 << signalKey) : 15));
                                }
                            }

                            nextPos = j;
                        }
                        startPos = nextPos;
                        // The next run starts where the segments ended, which can be past this
                        // run's own end. i is set two back because the for step adds 2.
                        i = startPos - 2;
                    }
                }

                // Pads the keys to the sync length with idle values.
                while (pioDatas[signalKey].Count < syncDatas[signalKey].Count)
                    pioDatas[signalKey].Add(15);
                // Clears the even positions from 4 up to endPos, so from there on markers stay
                // only at odd positions.
                for (int i = 3; i < endPos; i += 2)
                {
                    pioDatas[signalKey][i + 1] = 15;
                }
                pioDatas[signalKey].Add(15);
            });
            // Drops the first entry, keeps count − 5 entries, then pads with 15 back to the even
            // sync length so the list splits into pairs.
            List<byte> temp = pioDatas[0].GetRange(1, syncDatas[0].Count - 5);
            while (temp.Count < syncDatas[0].Count) temp.Add(15);
            List<byte> resultPio = new List<byte>(), remind = new List<byte>();

            // Each input pair becomes an output pair (15, x). x is the oldest deferred marker if
            // any, else the pair's first marker, else 15. Further markers wait in remind, so each
            // output pair holds at most one marker, always in its second slot.
            for (int i = 0; i < temp.Count; i += 2)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                resultPio.Add(15);
                if (remind.Count != 0)
                {
                    resultPio.Add(remind[0]);
                    remind.RemoveAt(0);

                    for (int j = 0; j < 2; j++)
                    {
                        if (temp[i + j] != 15) remind.Add(temp[i + j]);
                    }
                }
                else
                {
                    bool addFinder = false;

                    for (int j = 0; j < 2; j++)
                    {
                        if (temp[i + j] != 15)
                        {
                            if (!addFinder)
                            {
                                resultPio.Add(temp[i + j]);
                                addFinder = true;
                            }
                            else
                                remind.Add(temp[i + j]);
                        }
                    }
                    if (!addFinder) resultPio.Add(15);
                }
            }

            // A marker in the last pair is saved to the front of remind before that pair is
            // dropped.
            if (resultPio[resultPio.Count - 1] != 15) remind.Insert(0, resultPio[resultPio.Count - 1]);
            resultPio.RemoveRange(resultPio.Count - 2, 2);

            // Drops trailing pairs, saving their markers, until the final list fits within
            // EncodeDatas.Count. That final list adds two entries per deferred marker plus a
            // closing (15, 15).
            while (resultPio.Count + (remind.Count * 2) > EncodeDatas.Count - 2)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                if (resultPio[resultPio.Count - 1] != 15) remind.Insert(0, resultPio[resultPio.Count - 1]);
                resultPio.RemoveRange(resultPio.Count - 2, 2);
            }

            // Deferred markers are appended one per pair as (15, m).
            foreach (byte m in remind)
            {
                resultPio.AddRange(new byte[] { 15, (byte)m });
            }

            resultPio.AddRange(new byte[] { 15, 15 });

            return resultPio;
        }

        /// <summary>
        /// Maps a 4-bit value to its OTP nibbles: 0 to 5 take one nibble, 6 to 13 take 0xA followed
        /// by value − 6, and 14 and 15 take 0x1 and 0x3. Any other value yields no nibbles.
        /// </summary>
        private IEnumerable<byte> ScaleConverter(byte value)
        {
            switch (value)
            {
                case (0): return new List<byte> { 0x0C };
                case (1): return new List<byte> { 0x0D };
                case (2): return new List<byte> { 0x04 };
                case (3): return new List<byte> { 0x05 };
                case (4): return new List<byte> { 0x06 };
                case (5): return new List<byte> { 0x07 };
                case (6): return new List<byte> { 0x0A, 0x00 };
                case (7): return new List<byte> { 0x0A, 0x01 };
                case (8): return new List<byte> { 0x0A, 0x02 };
                case (9): return new List<byte> { 0x0A, 0x03 };
                case (10): return new List<byte> { 0x0A, 0x04 };
                case (11): return new List<byte> { 0x0A, 0x05 };
                case (12): return new List<byte> { 0x0A, 0x06 };
                case (13): return new List<byte> { 0x0A, 0x07 };
                case (14): return new List<byte> { 0x01 };
                case (15): return new List<byte> { 0x03 };
                default: return new List<byte> { };
            }
        }
    }
}
