/*
 * Encodes the samples in EncodeDatas into two binary layouts, EV and OTP, for the BB chip series.
 * Compress asks FrameSizeEstimates for frame lengths, then turns each slice into a FrameData
 * entry: either column indexes into the best of the twelve Scale rows, or, for the Copy factor
 * only, raw PCM bytes. A new slice is merged into the previous entry when both have the same kind
 * and scale code. CreateBinDataEV and CreateBinDataOtp then pack the same FrameData list, and each
 * first rewrites the values in place, so they must run in that order. When QioCoding is set,
 * GetQioVoiceEncode builds a per-sample QIO code list from Syncs; that list moves frame boundaries
 * and is woven into both outputs.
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
    /// NY3の作成エンコードクラス
    /// </summary>
    internal class NY3BBEncoder : AbstractNY3Encoder
    {
        /// <summary>
        /// 最大スケーラー数
        /// </summary>
        private const int _maxScalerCount = 12;

        /// <summary>
        /// スケーラーの数字最大値
        /// </summary>
        private const int _maxScalrNumber = 8;

        /// <summary>
        /// スケーラー
        /// </summary>
        internal static readonly byte[,] Scale = {
            { 0, 1, 3, 4, 7, 9, 12, 16 },
            { 0, 2, 5, 9, 12, 17, 22, 28 },
            { 0, 4, 9, 16, 23, 31, 40, 50 },
            { 0, 6, 13, 22, 33, 45, 59, 74 },
            { 0, 8, 18, 30, 43, 59, 77, 98 },
            { 0, 10, 23, 36, 53, 73, 97, 122 },
            { 0, 12, 27, 44, 64, 87, 115, 146 },
            { 0, 14, 32, 52, 75, 101, 134, 170 },
            { 0, 16, 35, 58, 84, 116, 152, 196 },
            { 0, 18, 39, 65, 95, 131, 171, 220 },
            { 0, 20, 44, 71, 105, 142, 187, 238 },
            { 0, 22, 47, 78, 113, 154, 200, 254 }
        };

        /// <summary>
        /// 圧縮率ごとのフレームサイズ
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, int> _maxFrameSize =
            new Dictionary<VoiceEncodingFactor, int> {
                {VoiceEncodingFactor.Four_0nd, 512},
                {VoiceEncodingFactor.Third_4th, 114},
                {VoiceEncodingFactor.Third_3rd, 60},
                {VoiceEncodingFactor.Third_2nd, 42},
                {VoiceEncodingFactor.Third_1nd, 32},
                {VoiceEncodingFactor.Fourth_6th, 24},
                {VoiceEncodingFactor.Fourth_4th, 18},
                {VoiceEncodingFactor.Fourth_3rd, 14},
                {VoiceEncodingFactor.Fourth_2nd, 12},
                {VoiceEncodingFactor.Fourth_1nd, 8},
                {VoiceEncodingFactor.Fourth_0nd, 6},
                {VoiceEncodingFactor.Anything, 4},
                {VoiceEncodingFactor.Copy, 4}
            };

        /// <summary>
        /// NY3BBEncoderクラスのコンストラクタ
        /// </summary>
        /// <param name="wavInfo">対象音声</param>
        public NY3BBEncoder(EncodeAudioSource wavInfo) :
                base(wavInfo, ChipSeries.BB)
        {
        }

        /// <summary>
        /// データ圧縮
        /// </summary>
        /// <param name="factor">音声圧縮率</param>
        /// <param name="isNewScaler">新スケーラーフラグ</param>
        /// <returns>エンコード変換音声データ</returns>
        internal override CompressDataResult CompressData(
            VoiceEncodingFactor factor = VoiceEncodingFactor.Fourth_6th,
            bool isNewScaler = false,
            QIoType qIoType = QIoType.First,
            int iPaddedMuteCnt = 0,
            OptionType optionType = OptionType.Fourth_1nd,
            bool enableQio = true,
            IProgressHandler handler = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The steps run in a fixed order. Compress builds the shared FrameData list,
            // CreateBinDataEV remaps the scale values in place through ModifyDataToEv, and
            // CreateBinDataOtp then rewrites those already remapped values through
            // ModifyDataToOtp. Swapping the two Create calls would change both outputs.
            EnableQio = enableQio;

            // 圧縮
            var frameDatas = Compress(factor, cancellationToken);

            //Ev用変換データの作成
            int alignmentAddressCount;
            // alignmentAddressCount comes back as the number of nibbles appended after the
            // unpadded EV stream, minus one when a fill byte was added.
            var evBinData = CreateBinDataEV(frameDatas, out alignmentAddressCount, cancellationToken);
            // The EV and OTP byte lists are copied into arrays and then into new lists, so the
            // result holds lists separate from the ones the packers built.
            var evDatas = new byte[evBinData.Count];
            evBinData.CopyTo(evDatas);

            //Otp用変換データの作成
            var otpBinData = CreateBinDataOtp(frameDatas, cancellationToken);
            var otpDatas = new byte[otpBinData.Count];
            otpBinData.CopyTo(otpDatas);

            var resultDic = new Dictionary<EncodeType, List<byte>>();
            resultDic.Add(EncodeType.EV, new List<byte>(evDatas));
            resultDic.Add(EncodeType.OTP, new List<byte>(otpDatas));
            return new CompressDataResult(resultDic, alignmentAddressCount);
        }

        /// <summary>
        /// スケール値を変換する
        /// </summary>
        /// <param name="value">変換元の値</param>
        /// <returns>変換後の値</returns>
        private IEnumerable<byte> ScaleConverter(byte value)
        {
            // Maps a 4-bit code to the nibbles the OTP stream writes for it. Codes 0 to 5 and 12
            // to 15 become one nibble, codes 6 to 11 become the prefix nibble 10 followed by the
            // code minus 6, and anything above 15 gives an empty sequence, so nothing is written.
            // For example 8 gives {10, 2} and 13 gives {2}. CreateBinDataOtp passes scale codes 0
            // to 11, and QIO codes ORed with 0x0C, which fall in 12 to 15.
            switch (value) {
                case 0:
                    return new List<byte> { 12 };
                case 1:
                    return new List<byte> { 13 };
                case 2:
                    return new List<byte> { 4 };
                case 3:
                    return new List<byte> { 5 };
                case 4:
                    return new List<byte> { 6 };
                case 5:
                    return new List<byte> { 7 };
                case 6:
                    return new List<byte> { 10, 0 };
                case 7:
                    return new List<byte> { 10, 1 };
                case 8:
                    return new List<byte> { 10, 2 };
                case 9:
                    return new List<byte> { 10, 3 };
                case 10:
                    return new List<byte> { 10, 4 };
                case 11:
                    return new List<byte> { 10, 5 };
                case 12:
                    return new List<byte> { 0 };
                case 13:
                    return new List<byte> { 2 };
                case 14:
                    return new List<byte> { 1 };
                case 15:
                    return new List<byte> { 3 };
                default:
                    return new List<byte>();
            }
        }

        /// <summary>
        /// 圧縮
        /// </summary>
        /// <param name="factor">圧縮率</param>
        /// <returns>圧縮された音声データの配列</returns>
        private List<FrameData> Compress(
            VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // Walks the planned frames in order and turns each slice of EncodeDatas into FrameData
            // appended to one shared list. The generators may merge a slice into the last entry
            // instead of adding a new one, so the returned count can be smaller than the number of
            // planned frames.
            var frameDatas = new List<FrameData>();

            // QIOデータを取得
            var qioDatas = QioCoding ?
                    GetQioVoiceEncode() : new List<byte>();

            //フレーム数の見積もり
            var frameSizes = FrameSizeEstimates(qioDatas, factor, cancellationToken);

            // startSample is the index of the first sample of the current frame; each frame starts
            // where the previous one ended, so there are no gaps or overlaps between frames.
            var startSample = 0;
            // FrameSizeEstimates keys its dictionary by consecutive frame numbers starting at 0,
            // so indexing with the loop counter reads the sizes in order.
            for (var frame = 0; frame < frameSizes.Count; frame++) {
                //スケールの条件を調べる
                if (factor != VoiceEncodingFactor.Copy) {
                    // Every factor other than Copy quantises every frame against the Scale table.
                    // Only Copy may store a frame as raw PCM, and only when each sample passes the
                    // PCM range check and, when QIO data exists, carries 0x0F.
                    GenerateScaleFrame(frameDatas, frameSizes[frame], startSample, qioDatas, cancellationToken);
                }
                else {
                    //データ数の確認
                    if (AllowPcmFrame(startSample, frameSizes[frame], qioDatas)) {
                        //PCMフレームの作成
                        GeneratePcmFrame(frameDatas, frameSizes[frame], startSample, qioDatas, cancellationToken);
                    }
                    else {
                        //スケールフレームの作成
                        GenerateScaleFrame(frameDatas, frameSizes[frame], startSample, qioDatas, cancellationToken);
                    }
                }
                startSample += frameSizes[frame];
            }

            return frameDatas;
        }

        /// <summary>
        /// スケールフレームの作成
        /// </summary>
        /// <param name="frameDatas">圧縮データ格納先</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="sampleCount">サンプル数</param>
        /// <param name="qioDatas">QIOのデータ</param>
        private void GenerateScaleFrame(
                IList<FrameData> frameDatas, int frameSize,
                int sampleCount, List<byte> qioDatas, CancellationToken cancellationToken)
        {
            // Tries every Scale row on the whole slice and keeps the row with the smallest summed
            // absolute error. differenceValues holds one running error per row. dataBuffer holds,
            // for each sample, the chosen column for every row, so the winning row's codes can be
            // read back without recomputing them.
            var differenceValues = new int[_maxScalerCount];
            var dataBuffer = new byte[frameSize][];

            for (var position = 0; position < frameSize; position++) {
                if (cancellationToken.IsCancellationRequested) {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                dataBuffer[position] = new byte[_maxScalerCount];
                // Samples are centred on 0x100: the magnitude is the distance from 0x100, and the
                // sign is whether the sample is at or above it. For example 0x105 and 0xFB both
                // give magnitude 5.
                var sampleValue = Math.Abs(EncodeDatas[sampleCount + position] - 0x100);
                for (var scaleCount = 0; scaleCount < _maxScalerCount; scaleCount++) {
                    if (cancellationToken.IsCancellationRequested) {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // A sample exactly at 0x100 is skipped for every row. Its code stays 0 and it
                    // adds no error, so it does not influence which row is chosen.
                    if (EncodeDatas[sampleCount + position] != 0x100) {
                        // Trace for magnitude 5: row 0 is nearest at column 3 (value 4, error 1),
                        // and row 1 at column 2 (value 5, error 0).
                        var convertedValue = GetScaleValue(sampleValue, Scale, scaleCount);
                        var convertedScaleValue = Scale[scaleCount, convertedValue];
                        differenceValues[scaleCount] += Math.Abs(sampleValue - convertedScaleValue);

                        // Column indexes fit in bits 0 to 2, so bit 0x08 marks samples at or above
                        // 0x100; 0x105 in row 0 is stored as 0x0B.
                        if (EncodeDatas[sampleCount + position] >= 0x100) {
                            //符号ビットがONの場合
                            convertedValue |= 0x08;
                        }

                        dataBuffer[position][scaleCount] = convertedValue;
                    }
                }
            }

            var minValue = int.MaxValue;
            var minIndex = 0;
            for (var index = 0; index < _maxScalerCount; index++) {
                // Because the comparison is <=, ties go to the higher row index; when all errors
                // are 0, as for a slice that is entirely 0x100, row 11 wins.
                if (differenceValues[index] <= minValue) {
                    minIndex = index;
                    minValue = differenceValues[index];
                }
            }

            var datas = new List<ushort>();
            var qioData = new List<byte>();
            for (var position = 0; position < frameSize; position++) {
                datas.Add(dataBuffer[position][minIndex]);
                // Without QIO coding every sample gets 0x0F, the value both packers treat as no
                // QIO code, so those pairs are packed plainly.
                qioData.Add(QioCoding ? qioDatas[sampleCount + position] : (byte)0x0F);
            }

            // A slice whose best row matches the last entry's scale code is appended to that
            // entry, so consecutive frames on the same row become one FrameData with a single
            // header in the EV output.
            if (!frameDatas.IsNullOrEmpty() && frameDatas[frameDatas.Count - 1].ScaleCode == (byte)minIndex) {
                frameDatas[frameDatas.Count - 1].DataList.AddRange(datas);
                frameDatas[frameDatas.Count - 1].QIOData.AddRange(qioData);
            }
            else {
                frameDatas.Add(new FrameData
                {
                    ScaleCode = (byte)minIndex,
                    DataList = datas,
                    QIOData = qioData
                });
            }
        }

        /// <summary>
        /// PCMフレームの作成
        /// </summary>
        /// <param name="frameDatas">圧縮データ格納先</param>
        /// <param name="frameSize">フレームサイズ</param>
        /// <param name="sampleCount">サンプル数</param>
        /// <param name="qioDatas">QIOのデータ</param>
        private void GeneratePcmFrame(
                List<FrameData> frameDatas, int frameSize, int sampleCount, List<byte> qioDatas, CancellationToken cancellationToken)
        {
            // Builds raw PCM bytes for one slice. PcmByte sets bit 0 on every byte except the
            // slice's last byte, where it stays clear.
            var datas = new List<ushort>();
            var qioData = new List<byte>();
            for (var position = 0; position < frameSize; position++) {
                if (cancellationToken.IsCancellationRequested) {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                datas.Add(PcmByte(EncodeDatas[sampleCount + position], ((position + 1) == frameSize)));
                qioData.Add(QioCoding ? qioDatas[sampleCount + position] : (byte)0x0F);
            }

            if (!frameDatas.IsNullOrEmpty() && frameDatas[frameDatas.Count - 1].ScaleCode == 0xFF) {
                // When a previous PCM entry is extended, its former last byte is no longer the
                // end, so bit 0 is set to match the bytes before it; a trailing 0xA2 becomes 0xA3.
                frameDatas[frameDatas.Count - 1].DataList[frameDatas[frameDatas.Count - 1].DataList.Count - 1] |= 1;
                frameDatas[frameDatas.Count - 1].DataList.AddRange(datas);
                frameDatas[frameDatas.Count - 1].QIOData.AddRange(qioData);
            }
            else {
                frameDatas.Add(new FrameData
                {
                    ScaleCode = 0xFF,
                    DataList = datas,
                    QIOData = qioData
                });
            }
        }

        /// <summary>
        /// スケール値を取得
        /// </summary>
        /// <param name="sourceData">変換元データ</param>
        /// <param name="scaler">スケーラー</param>
        /// <param name="scalerCount">スケーラー番号</param>
        /// <returns>スケール化した値</returns>
        private byte GetScaleValue(int sourceData, byte[,] scaler, int scalerCount)
        {
            // Returns the column of row scalerCount nearest to sourceData. A value above the row's
            // last entry maps straight to column 7. Otherwise the scan relies on the row being
            // ascending: once the distance starts to grow it cannot shrink again, so the loop can
            // stop early.
            var sampleBuffer = int.MaxValue;
            byte nowValue = 0;
            var scaleDifference = int.MaxValue;

            if (sourceData > scaler[scalerCount, 7]) {
                return 0x07;
            }

            for (var position = (byte)0; position < _maxScalrNumber; position++) {
                var difference = Math.Abs(sourceData - scaler[scalerCount, position]);
                if (difference > scaleDifference) {
                    break;
                }

                scaleDifference = difference;
                // The strict comparison keeps the lower column on a tie. For row 0 and source 2,
                // the distances 2, 1, 1, 2 give column 1, not 2.
                if (difference < sampleBuffer) {
                    sampleBuffer = difference;
                    nowValue = position;
                }
            }

            return nowValue;
        }


        /// <summary>
        /// フレームサイズの見積もる(フレーム数：フレームサイズ)
        /// </summary>
        /// <param name="factor">圧縮率</param>
        /// <returns>フレームごとのフレームサイズ</returns>
        private Dictionary<int, int> FrameSizeEstimates(
            List<byte> qioDatas, VoiceEncodingFactor factor, CancellationToken cancellationToken)
        {
            // Plans frame lengths in samples, keyed by frame number. Without QIO data, Copy mixes
            // fixed frames with variable runs of PCM-eligible samples, and other factors cut fixed
            // frames. With QIO data, fixed frames are stretched until the cut falls after a 0x0F
            // entry. A remainder no longer than the factor's size becomes the last frame.
            var frameSizes = new Dictionary<int, int>();
            // One flag per sample, computed up front, marks the samples close enough to 0x100 to
            // be stored as PCM.
            var allowPcms = SearchAllowPcm;
            int frame = 0, readLength = 0;

            if (qioDatas.IsNullOrEmpty()) {
                if (factor == VoiceEncodingFactor.Copy) {
                    while (readLength < EncodeDatas.Count) {
                        if (cancellationToken.IsCancellationRequested) {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        if ((EncodeDatas.Count - readLength) <= _maxFrameSize[factor]) {
                            frameSizes.Add(frame, EncodeDatas.Count - readLength);
                            readLength = EncodeDatas.Count;
                        }
                        else {
                            // When the current sample and the next are both eligible, a run grows
                            // two samples at a time while both stay eligible. At Copy size 4, ten
                            // eligible samples give one frame of 10. Four ineligible samples
                            // followed by six eligible ones give frames of 4 and 6.
                            if (allowPcms[readLength]) {
                                if (allowPcms[readLength + 1]) {
                                    //PCM対象数を取得
                                    frameSizes.Add(frame, 0);
                                    while (((EncodeDatas.Count - readLength) >= 2) &&
                                        allowPcms[readLength] && allowPcms[readLength + 1]) {
                                        frameSizes[frame] += 2;
                                        readLength += 2;
                                    }
                                }
                                else {
                                    // A lone eligible sample starts a fixed frame of the factor's
                                    // size, as an ineligible sample does.
                                    readLength += _maxFrameSize[factor];
                                    frameSizes.Add(frame, _maxFrameSize[factor]);
                                }
                            }
                            else {
                                readLength += _maxFrameSize[factor];
                                frameSizes.Add(frame, _maxFrameSize[factor]);
                            }
                        }

                        frame++;
                    }
                }
                else {
                    // The frame count is the ceiling of the sample count over the frame size, and
                    // the last frame takes the remainder; 50 samples at Fourth_6th (24) give 24,
                    // 24 and 2.
                    var frameNumber = Convert.ToInt64(Math.Ceiling((double)EncodeDatas.Count / _maxFrameSize[factor]));
                    for (var position = 0; position < frameNumber; position++) {
                        var frameSize = (position == frameNumber - 1) &&
                            ((EncodeDatas.Count % _maxFrameSize[factor]) != 0) ?
                                                EncodeDatas.Count % _maxFrameSize[factor] :
                                                _maxFrameSize[factor];
                        frameSizes.Add(position, frameSize);
                    }
                }
            }
            else {
                while (readLength < EncodeDatas.Count) {
                    if (cancellationToken.IsCancellationRequested) {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    if ((EncodeDatas.Count - readLength) <= _maxFrameSize[factor]) {
                        frameSizes.Add(frame, (EncodeDatas.Count - readLength));
                        readLength = EncodeDatas.Count;
                    }
                    else {
                        readLength += _maxFrameSize[factor];
                        frameSizes.Add(frame, _maxFrameSize[factor]);
                        // The frame is extended two samples at a time until the QIO entry just
                        // before the cut is 0x0F, so no frame ends right after a sample that
                        // carries a QIO code.
                        while (qioDatas[readLength - 1] != 0x0F) {
                            frameSizes[frame] += 2;
                            readLength += 2;
                        }
                    }

                    frame++;
                }
            }

            return frameSizes;
        }

        /// <summary>
        /// ENV形式にバイナリデータを変換
        /// </summary>
        /// <param name="frameDatas">スケール化した変換済みデータ</param>
        /// <param name="alignmentAddressCount">アライメントするアドレス数</param>
        /// <returns>バイナリデータ</returns>
        private List<byte> CreateBinDataEV(
            IList<FrameData> frameDatas, out int alignmentAddressCount, CancellationToken cancellationToken)
        {
            // Packs the frames into the EV byte stream. ModifyDataToEv first remaps the scale
            // values in place. Then one header byte and each frame's bytes are written, followed
            // by padding to a multiple of 8 bytes; the out value is derived from that padding.
            var outputDatas = new List<byte>();

            // 前処理
            ModifyDataToEv(frameDatas);

            //ファイルの先頭データの書込
            if (!frameDatas.IsNullOrEmpty() && frameDatas[0].ScaleCode == 0xFF) {
                // The leading byte is 0xF7 when the stream opens with a PCM frame and 0x7F
                // otherwise.
                outputDatas.Add(0xF7);
            }
            else {
                outputDatas.Add(0x7F);
            }

            //スケール化した値をバイナリへ
            var tempDatas = new List<byte>[frameDatas.Count];
            // Each frame gets its own list, so the Parallel.For iterations write to separate
            // lists; these are joined in frame order afterwards, so the output does not depend on
            // thread scheduling.
            for (var position = 0; position < frameDatas.Count; position++) {
                tempDatas[position] = new List<byte>();
            }

            Parallel.For(0, frameDatas.Count, j =>
            {
                if (cancellationToken.IsCancellationRequested) {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                if (frameDatas[j].ScaleCode != 0xFF) {
                    // A scale frame opens with one byte holding the scale code in the high nibble
                    // and the first value in the low nibble; the following values are packed two
                    // per byte. A 4-value frame on row 1 with values a, b, c, d gives 0x1a, then
                    // (b<<4)|c, then a closing byte holding d.
                    tempDatas[j].Add((byte)((frameDatas[j].ScaleCode << 4) | frameDatas[j].DataList[0]));
                    for (var position = 1; position < frameDatas[j].DataList.Count - 1; position += 2) {
                        if (frameDatas[j].QIOData[position] == 0x0F
                                    && frameDatas[j].QIOData[position + 1] == 0x0F) {
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[position] << 4) |
                                    frameDatas[j].DataList[position + 1]));
                        }
                        else {
                            // If either value of a pair has a QIO code, the first value goes out
                            // as 0x7v. The second value shares a byte with the QIO code, which is
                            // the first non-0x0F entry ORed with 0x0C. QIO 0x01 with values 3 and
                            // 5 gives 0x73, then 0xD5.
                            var ioData = ((frameDatas[j].QIOData[position] != 0x0F) ? frameDatas[j].QIOData[position] : frameDatas[j].QIOData[position + 1]) | 0x0C;
                            tempDatas[j].Add((byte)(0x70 | (byte)frameDatas[j].DataList[position]));
                            tempDatas[j].Add((byte)((ioData << 4) | frameDatas[j].DataList[position + 1]));
                        }
                    }

                    // The last value closes the frame as 0x7v when the stream ends here or a scale
                    // frame follows. Before a PCM frame it goes in the high nibble with 0x7 in the
                    // low nibble, so value 4 gives 0x47.
                    if ((j + 1 == frameDatas.Count) || frameDatas[j + 1].ScaleCode != 0xFF) {
                        tempDatas[j].Add((byte)(0x70 | frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]));
                    }
                    else {
                        tempDatas[j].Add((byte)((frameDatas[j].DataList[frameDatas[j].DataList.Count - 1] << 4) | 0x07));
                    }
                }
                else {
                    // PCM frames are copied byte for byte; both branches write the same bytes, so
                    // QIO entries do not change the PCM output.
                    tempDatas[j].Add((byte)frameDatas[j].DataList[0]);
                    for (var position = 1; position < frameDatas[j].DataList.Count - 1; position += 2) {
                        if (frameDatas[j].QIOData[position] == 0x0F
                                && frameDatas[j].QIOData[position + 1] == 0x0F) {
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position]);
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position + 1]);
                        }
                        else {
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position]);
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position + 1]);
                        }
                    }

                    tempDatas[j].Add((byte)frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]);
                }
            });

            foreach (var tempBinData in tempDatas) {
                outputDatas.AddRange(tempBinData);
            }

            // Records the unpadded length so the padding can be measured afterwards.
            alignmentAddressCount = outputDatas.Count;

            //8の倍数にする
            var fillFlag = 0;
            // When the length is not a multiple of 8 and the last byte has 0x7 as its high nibble,
            // a fill byte is added. It holds the last scale frame's code in the high nibble and
            // 0xF in the low nibble, or is 0xFF when every frame is PCM.
            if ((outputDatas.Count % 8 != 0) && (!frameDatas.IsNullOrEmpty()) && (outputDatas.Count != 0) &&
                ((outputDatas[outputDatas.Count - 1] & 0xF0) == 0x70)) {
                var copyValue = 15;
                for (var position = frameDatas.Count - 1; position >= 0; position--) {
                    if (frameDatas[position].ScaleCode != 0xFF) {
                        copyValue = frameDatas[position].ScaleCode;
                        break;
                    }
                }

                outputDatas.Add((byte)((copyValue << 4) | 0x0F));
                fillFlag = 1;
            }

            //8の倍数になるまで、パディングする
            while (outputDatas.Count % 8 != 0) {
                outputDatas.Add(0xFF);
            }

            // Example: 13 bytes ending in 0x7x get a fill byte and two 0xFF, giving (16 - 13) * 2
            // - 1 = 5; 13 bytes ending otherwise get three 0xFF, giving 6.
            alignmentAddressCount = ((outputDatas.Count - alignmentAddressCount) * 2) - fillFlag;

            return outputDatas;
        }

        /// <summary>
        /// OTP形式にバイナリデータを変換
        /// </summary>
        /// <param name="frameDatas">スケール化した変換済みデータ</param>
        /// <returns>バイナリデータ</returns>
        private List<byte> CreateBinDataOtp(
            IList<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Builds the OTP stream as a list with one nibble per element, then packs the nibbles
            // two to a byte at the end. It starts with header nibbles 0x7 and 0xF. ModifyDataToOtp
            // works on values that CreateBinDataEV has already remapped.
            var outputDatas = new List<byte>();

            //事前処理
            ModifyDataToOtp(frameDatas);

            //ファイルの先頭データの書込
            outputDatas.Add(0x07);
            outputDatas.Add(0x0F);

            //スケール化した値をバイナリへ
            var tempDatas = new List<byte>[frameDatas.Count];
            for (var position = 0; position < frameDatas.Count; position++) {
                tempDatas[position] = new List<byte>();
            }

            Parallel.For(0, frameDatas.Count, j =>
            {
                if (cancellationToken.IsCancellationRequested) {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                if (frameDatas[j].ScaleCode != 0xFF) {
                    // A scale frame starts with its scale code passed through ScaleConverter, so
                    // rows 6 to 11 take two nibbles; after that, each value gets its own nibble.
                    tempDatas[j].AddRange(ScaleConverter(frameDatas[j].ScaleCode));
                    tempDatas[j].Add((byte)frameDatas[j].DataList[0]);
                    for (var position = 1; position < frameDatas[j].DataList.Count - 1; position += 2) {
                        if (frameDatas[j].QIOData[position] == 0x0F
                                && frameDatas[j].QIOData[position + 1] == 0x0F) {
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position]);
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position + 1]);
                        }
                        else {
                            // A pair with a QIO code writes the first value, a 0xF nibble, the QIO
                            // code ORed with 0x0C through ScaleConverter, and then the second
                            // value; QIO 0x01 gives v1, F, 2, v2.
                            var ioData = ((frameDatas[j].QIOData[position] != 0x0F) ? frameDatas[j].QIOData[position] : frameDatas[j].QIOData[position + 1]) | 0x0C;
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position]);
                            tempDatas[j].Add(0x0F);
                            tempDatas[j].AddRange(ScaleConverter((byte)ioData));
                            tempDatas[j].Add((byte)frameDatas[j].DataList[position + 1]);
                        }
                    }

                    tempDatas[j].Add((byte)frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]);
                    // Each scale frame ends with a 0xF nibble after its last value.
                    tempDatas[j].Add(0x0F);
                }
                else {
                    // A PCM frame starts with the marker nibble 0xE and writes each byte as its
                    // high nibble, then its low nibble, whatever the QIO entries hold.
                    tempDatas[j].Add(0x0E);
                    tempDatas[j].Add((byte)((frameDatas[j].DataList[0] >> 4) & 0x0F));
                    tempDatas[j].Add((byte)(frameDatas[j].DataList[0] & 0x0F));
                    for (var position = 1; position < frameDatas[j].DataList.Count - 1; position += 2) {
                        if (frameDatas[j].QIOData[position] == 0x0F
                                && frameDatas[j].QIOData[position + 1] == 0x0F) {
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[position] >> 4) & 0x0F));
                            tempDatas[j].Add((byte)(frameDatas[j].DataList[position] & 0x0F));
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[position + 1] >> 4) & 0x0F));
                            tempDatas[j].Add((byte)(frameDatas[j].DataList[position + 1] & 0x0F));
                        }
                        else {
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[position] >> 4) & 0x0F));
                            tempDatas[j].Add((byte)(frameDatas[j].DataList[position] & 0x0F));
                            tempDatas[j].Add((byte)((frameDatas[j].DataList[position + 1] >> 4) & 0x0F));
                            tempDatas[j].Add((byte)(frameDatas[j].DataList[position + 1] & 0x0F));
                        }
                    }

                    tempDatas[j].Add((byte)((frameDatas[j].DataList[frameDatas[j].DataList.Count - 1] >> 4) & 0x0F));
                    tempDatas[j].Add((byte)(frameDatas[j].DataList[frameDatas[j].DataList.Count - 1] & 0x0F));
                    // A 0xF nibble follows the last PCM byte only when the stream ends here or
                    // another PCM frame follows; nothing is added before a scale frame.
                    if ((j + 1 == frameDatas.Count) || (frameDatas[j + 1].ScaleCode == 0xFF)) {
                        tempDatas[j].Add(0x0F);
                    }
                }
            });

            foreach (var tempBinData in tempDatas) {
                outputDatas.AddRange(tempBinData);
            }

            // One final 0xF is added, plus another if needed to make the count even, so the
            // pairing loop below always has a partner nibble. Nibbles 7, F, 0, 5, F become 7, F,
            // 0, 5, F, F and pack to 7F 05 FF.
            outputDatas.Add(0x0F);
            while ((outputDatas.Count % 2) != 0) {
                outputDatas.Add(0x0F);
            }

            var outputResultDatas = new List<byte>();
            for (var position = 0; position < outputDatas.Count; position += 2) {
                outputResultDatas.Add((byte)((((outputDatas[position] << 4) & 0xF0)) |
                        ((outputDatas[position + 1]) & 0x0F)));
            }

            return outputResultDatas;
        }

        /// <summary>
        /// データに前処理を行う
        /// </summary>
        /// <param name="frameDatas">圧縮データ</param>
        private void ModifyDataToEv(IEnumerable<FrameData> frameDatas)
        {
            // Remaps scale frames only, for EV. A value whose low three bits are 0 becomes 0x0F;
            // any other value loses one from those bits and keeps its sign bit. So 0x08 gives
            // 0x0F, 0x0B gives 0x0A, and 0x01 gives 0x00.
            foreach (var frameData in frameDatas.Where(frameData => frameData.ScaleCode != 0xFF)) {
                for (var position = 0; position < frameData.DataList.Count; position++) {
                    var value = frameData.DataList[position] & 0x07;
                    if (value == 0x00) {
                        frameData.DataList[position] = 0x0F;
                    }
                    else {
                        frameData.DataList[position] = (ushort)((value - 1) | (frameData.DataList[position] & 0x08));
                    }
                }
            }
        }

        /// <summary>
        /// データに前処理を行う
        /// </summary>
        /// <param name="frameDatas">圧縮データ</param>
        private void ModifyDataToOtp(IEnumerable<FrameData> frameDatas)
        {
            // Adjusts the values for OTP after the EV remap. In scale frames, 0x0F becomes 0x07.
            // In PCM frames, bit 0 is cleared on every byte except the last, which gets it set;
            // this reverses the convention PcmByte and GeneratePcmFrame set up for EV.
            foreach (var frameData in frameDatas) {
                for (var position = 0; position < frameData.DataList.Count; position++) {
                    if (frameData.ScaleCode != 0xFF) {
                        if (frameData.DataList[position] == 0x0F) {
                            frameData.DataList[position] = 0x07;
                        }
                    }
                    else {
                        if (position + 1 != frameData.DataList.Count) {
                            frameData.DataList[position] &= 0xFE;
                        }
                        else {
                            frameData.DataList[position] |= 0x01;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// スケール化したデータのPCM化できるか否かを取得
        /// </summary>
        /// <returns>[サンプリング数]PCM許可フラグリスト</returns>
        private List<bool> SearchAllowPcm
        {
            get
            {
                // One flag per entry of EncodeDatas, in sample order, because FrameSizeEstimates
                // indexes it by sample position.
                return EncodeDatas.Select(AllowPcmFrame).ToList();
            }
        }

        /// <summary>
        /// PCMフレームにエンコード可能か否かを取得
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>PCMフレームにエンコード可能なら</returns>
        private bool AllowPcmFrame(ushort data)
        {
            // The range 0x81 to 0x17F is 0x100 plus or minus 0x7F, the largest distance that stays
            // below the sign bit 0x80 that PcmByte uses.
            return ((data <= 0x17F) && (data >= 0x81));
        }

        /// <summary>
        /// サンプリングデータからPCMフレームにエンコード可能か判定する
        /// </summary>
        /// <param name="sampleCount">開始サンプル数</param>
        /// <param name="frameSize">フレーム数</param>
        /// <returns>PCMフレームの作成可否</returns>
        private bool AllowPcmFrame(int sampleCount, int frameSize, List<byte> qioDatas)
        {
            // A slice qualifies only if every sample is in PCM range and, when QIO data exists,
            // every QIO entry in it is 0x0F; an empty slice qualifies.
            var pcmAllow = true;

            if (qioDatas.Count == 0) {
                for (var position = 0; position < frameSize; position++) {
                    if (!AllowPcmFrame(EncodeDatas[sampleCount + position])) {
                        pcmAllow = false;
                        break;
                    }
                }
            }
            else {
                for (var position = 0; position < frameSize; position++) {
                    if (!AllowPcmFrame(EncodeDatas[sampleCount + position])
                            || qioDatas[sampleCount + position] != 0x0F) {
                        pcmAllow = false;
                        break;
                    }
                }
            }

            return pcmAllow;
        }

        /// <summary>
        /// サンプリングデータからPCM形式に変換する
        /// </summary>
        /// <param name="pcm">変換対象</param>
        /// <param name="end">終端か否か</param>
        /// <returns>PCM</returns>
        private byte PcmByte(int pcm, bool end)
        {
            // Builds one PCM byte: bit 7 is set for samples at or above 0x100, bits 1 to 6 come
            // from the distance to 0x100, and bit 0 is set unless this is the slice's last byte.
            // So 0x123 gives 0x80 + 0x22 + 1 = 0xA3, and 0xF0 as the last byte gives 0x10.
            byte outputPcm = 0;
            if (pcm >= 0x100) {
                outputPcm += 0x80;
            }

            outputPcm += (byte)(Math.Abs(0x100 - pcm) & 0x7E);

            if (!end) {
                outputPcm++;
            }

            return outputPcm;
        }

        /// <summary>
        /// QIOで使用する同時発声数をエンコードする
        /// </summary>
        /// <returns>エンコードした結果</returns>
        private List<byte> GetQioVoiceEncode()
        {
            // Builds a per-sample QIO code list from the Syncs tracks for keys 0 and 1. Each track
            // value is read as a percentage of the track's timer rate and turned into marks: 0x00
            // where an active span starts, 1 << key where a mute span starts, and 0x0F elsewhere.
            // The two tracks are merged by ORing their latest marks, and the marks are spread out
            // so that each pair of positions holds at most one.
            var syncDatas = new List<byte>[2];
            var pioDatas = new List<byte>[2];
            for (var position = 0; position < 2; position++) {
                syncDatas[position] = new List<byte>();
                pioDatas[position] = new List<byte>();
            }

            Parallel.For(0, 2, signalKey =>
            {
                // A missing key gets an all-zero buffer with track 0's length and track 0's rate,
                // so both keys give lists of the same length.
                var buffer = Syncs.ContainsKey(signalKey) ?
                                        new byte[Syncs[signalKey].Count] : new byte[Syncs[0].Count];
                if (Syncs.ContainsKey(signalKey)) {
                    Syncs[signalKey].CopyTo(buffer);
                }

                syncDatas[signalKey] = new List<byte>(buffer);
                // An odd-length track repeats its last value so the scan can step by two.
                if ((syncDatas[signalKey].Count % 2) != 0) {
                    syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);
                }

                //PIOデータを無音にする
                pioDatas[signalKey] = new List<byte> { 0x0F, 0x0F, 0x0F };

                // Marks start at index 3, after three leading 0x0F entries. The scan stops two
                // before the end because it compares each value with the one two places ahead.
                var start = 3;
                var end = syncDatas[signalKey].Count - 2;
                var timerRate = Syncs.ContainsKey(signalKey) ?
                                        Syncs[signalKey].Rate : Syncs[0].Rate;
                // A run ends where the value two places ahead differs, or at the last step of the
                // track; the span from start to position + 1 is then encoded.
                for (var position = start; position < end; position += 2) {
                    //比較をするか、トラックの最終データか
                    if ((syncDatas[signalKey][position] != syncDatas[signalKey][position + 2])
                            || (position == end - 1)) {
                        //同時発声の符号化が終了したため、次を計算する
                        var activeRate = (timerRate * syncDatas[signalKey][position]) / 100;
                        // Active and mute lengths come from the rate and are rounded up to even
                        // numbers; rate 10 and value 35 give 350 / 100 = 3, rounded up to 4, and a
                        // mute length of 10 - 4 = 6.
                        if ((activeRate % 2) != 0) {
                            activeRate++;
                        }

                        var muteRate = timerRate - activeRate;
                        if ((muteRate % 2) != 0) {
                            muteRate++;
                        }

                        var isOnEnd = false;

                        //発声、無音のいずれかがタイマーレートを超えたか
                        if ((activeRate == 0) || (muteRate == 0)) {
                            // When either length is zero, the whole span gets one mark at its
                            // start, 1 << key if nothing is active or 0x00 if nothing is muted,
                            // and 0x0F after it.
                            for (var buttonPosition = start; buttonPosition < position + 2; buttonPosition++) {
                                pioDatas[signalKey].Add(
                                    buttonPosition == start ?
                                        ((activeRate == 0) ? (byte)(1 << signalKey) : (byte)0x00) :
                                        (byte)0x0F);
                            }

                            start = position + 2;
                        }
                        else {
                            // Otherwise active and mute phases alternate until start passes the
                            // end of the span, each phase marking its first sample. A phase that
                            // runs past the span keeps writing in pairs and stops early, through
                            // isOnEnd, when the upcoming value is 0 or 100.
                            while (start < position + 2) {
                                //終了位置と処理の終了位置が一致するか
                                if ((start == end) && (start == position + 1)) {
                                    //無音で終了かしているので、無音になるサンプル数分入力する
                                    pioDatas[signalKey].AddRange(new byte[] { 0x0F, 0x0F });
                                    start += 2;
                                }

                                for (var activePosition = 0; (start < end) && (activePosition < activeRate);
                                        activePosition++, start++) {
                                    //現在の位置が終了時間か否か
                                    if (start >= position + 2) {
                                        //前の同時発声数と違うか確認する
                                        if (syncDatas[signalKey][position + 2] != syncDatas[signalKey][start + 2]) {
                                            if ((syncDatas[signalKey][start + 2] == 0) ||
                                                    (syncDatas[signalKey][start + 2] == 100))
                                                isOnEnd = true;
                                        }

                                        pioDatas[signalKey].AddRange(new byte[] {
                                            (activePosition == 0 ? (byte)0x00 : (byte)0x0F), 0x0F});
                                        activePosition++;
                                        start++;

                                        //前のデータと異なるか開始、終了にいた場合、抜ける
                                        if (isOnEnd) {
                                            start++;
                                            break;
                                        }

                                        continue;
                                    }

                                    pioDatas[signalKey].Add(activePosition == 0 ? (byte)0x00 : (byte)0x0F);
                                }

                                if (isOnEnd) {
                                    break;
                                }

                                for (var muteCount= 0; (start < end) && (muteCount < muteRate); muteCount++, start++) {
                                    //現在の位置が終了時間か否か
                                    if (start >= position + 2) {
                                        //前の同時発声数と違うか確認する
                                        if (syncDatas[signalKey][position + 2] != syncDatas[signalKey][start + 2]) {
                                            if ((syncDatas[signalKey][start + 2] == 0) ||
                                                    (syncDatas[signalKey][start + 2] == 100)) {
                                                isOnEnd = true;
                                            }
                                        }

                                        pioDatas[signalKey].AddRange(new byte[] {
                                                    (muteCount == 0 ? (byte)(1 << signalKey) : (byte)0x0F),
                                                    0x0F });
                                        muteCount++;
                                        start++;

                                        //前のデータと異なるか開始、終了にいた場合、抜ける
                                        if (isOnEnd) {
                                            start++;
                                            break;
                                        }

                                        continue;
                                    }

                                    pioDatas[signalKey].Add(muteCount == 0 ? (byte)(1 << signalKey) : (byte)0x0F);
                                }
                            }
                        }

                        // Setting position to start - 2 means the loop's += 2 resumes the scan
                        // right after the last sample encoded, which can lie beyond position when
                        // a phase ran over.
                        position = start - 2;
                    }
                }

                // サンプリング数分まで、初期の無音値で埋める
                while (pioDatas[signalKey].Count < syncDatas[signalKey].Count) {
                    pioDatas[signalKey].Add(0x0F);
                }

                // Entries at even indexes from 4 onward are reset to 0x0F, so marks remain only at
                // odd indexes.
                for (var position = 0x03; position < end; position += 2) {
                    pioDatas[signalKey][position + 1] = 0x0F;
                }

                //最後のサンプリングを補間
                pioDatas[signalKey].Add(0x0F);
            });

            // orDatas keeps the latest mark seen for each key. Both start from entry 1, which is
            // 0x0F, so the OR stays 0x0F until each key has marked once. After that, key 0 mute
            // (0x01) together with key 1 mute (0x02) gives 0x03.
            var datas = new List<byte>();
            var or = (byte)0x00;
            var orDatas = new List<byte>();
            for (var signalKey = 0; signalKey < 2; signalKey++) {
                orDatas.Add(pioDatas[signalKey][1]);
                or |= orDatas[signalKey];
            }

            datas.Add(or);
            for (var position = 0x02; position < syncDatas[0].Count - 3; position++) {
                // or starts at 0x0F on each step, so positions where neither key has a mark stay
                // 0x0F.
                or = 0x0F;
                for (var signalKey = 0; signalKey < 2; signalKey++) {
                    if (pioDatas[signalKey][position] != 0x0F) {
                        or = 0x00;
                    }
                }

                if (or == 0x00) {
                    for (var signalKey = 0; signalKey < 2; signalKey++) {
                        if (pioDatas[signalKey][position] != 0x0F) {
                            orDatas[signalKey] = pioDatas[signalKey][position];
                        }
                    }

                    for (var signalKey = 0; signalKey < 2; signalKey++) {
                        or |= orDatas[signalKey];
                    }
                }

                datas.Add(or);
            }

            //最後のサンプリングを補間
            while (datas.Count < syncDatas[0].Count) {
                datas.Add(0x0F);
            }

            //2つのHEXを一つのByteへ結合
            var firstQioDatas = new List<byte>();
            var secondQioDatas = new List<byte>();
            // Each pair of merged entries becomes a 0x0F followed by one mark slot. If both
            // entries of a pair carry marks, the second is queued in secondQioDatas and written
            // into the next pair's slot, first in first out; while the queue is not empty, new
            // marks join its end.
            for (var position = 0; position < datas.Count; position += 2) {
                firstQioDatas.Add(0x0F);
                if (secondQioDatas.Count != 0)
                {
                    firstQioDatas.Add(secondQioDatas[0]);
                    secondQioDatas.RemoveAt(0);
                    for (var index = 0; index < 2; index++) {
                        if (datas[position + index] != 0x0F) {
                            secondQioDatas.Add(datas[position + index]);
                        }
                    }
                }
                else {
                    var ioset = false;
                    for (var index = 0; index < 2; index++) {
                        if (datas[position + index] != 0x0F) {
                            if (!ioset) {
                                firstQioDatas.Add(datas[position + index]);
                                ioset = true;
                            }
                            else {
                                secondQioDatas.Add(datas[position + index]);
                            }
                        }
                    }

                    if (!ioset) {
                        firstQioDatas.Add(0x0F);
                    }
                }
            }

            // A mark in the final slot is moved to the front of the queue before the last pair is
            // removed, so the mark is kept.
            if (firstQioDatas[firstQioDatas.Count - 1] != 0x0F) {
                secondQioDatas.Insert(0, firstQioDatas[firstQioDatas.Count - 1]);
            }

            firstQioDatas.RemoveRange(firstQioDatas.Count - 2, 2);

            // Pairs are dropped from the end, with their marks moved to the queue, until the list
            // plus two entries per queued mark fits in EncodeDatas.Count - 2.
            while ((firstQioDatas.Count + (secondQioDatas.Count * 2)) > EncodeDatas.Count - 2) {
                if (firstQioDatas[firstQioDatas.Count - 1] != 0x0F) {
                    secondQioDatas.Insert(0, firstQioDatas[firstQioDatas.Count - 1]);
                }

                firstQioDatas.RemoveRange(firstQioDatas.Count - 2, 2);
            }

            // The queued marks are appended as 0x0F-mark pairs, and a closing 0x0F, 0x0F pair ends
            // the list.
            foreach (var secondQioData in secondQioDatas) {
                firstQioDatas.AddRange(new byte[] { 0x0F, secondQioData });
            }

            firstQioDatas.AddRange(new byte[] { 0x0F, 0x0F });
            return firstQioDatas;
        }
    }
}
