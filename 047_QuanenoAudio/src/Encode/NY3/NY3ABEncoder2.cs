/*
 * Encodes audio samples centred on 256 into two nibble-packed images, EV and OTP, using a table of
 * 14 quantisation rows with 8 levels each. Compress splits the samples into frames. When QioCoding
 * is set, it lets frame ends follow a marker stream built from the first sync signal. For each
 * frame it picks the row with the least summed absolute error, and it merges consecutive frames
 * that chose the same row. CompressData runs the EV builder before the OTP builder, and both
 * rewrite the shared frame sample lists in place, so the OTP bytes depend on that order. The row
 * and level counts sit in static fields that Compress sets and GetScaleValue reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Core.NY6;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// Reads samples from EncodeDatas and the sync signal from Syncs, both inherited from the base
    /// class; QioCoding decides whether a marker stream is built at all.
    /// </summary>
    internal class NY3ABEncoder2 : AbstractNY3Encoder
    {
        #region ■フィールド

        /// <summary>
        /// 量子化幅テーブル
        /// </summary>
        internal static readonly byte[,] Scale = new byte[,]
        {
            {0, 1, 2, 3, 4, 6, 8, 11},
            {0, 1, 3, 6, 9, 13, 18, 24},
            {0, 2, 5, 10, 16, 23, 32, 44},
            {0, 3, 7, 14, 21, 30, 42, 56},
            {0, 4, 9, 17, 28, 46, 58, 84},
            {0, 5, 12, 22, 36, 54, 76, 100},
            {0, 6, 15, 25, 48, 67, 92, 124},
            {0, 8, 19, 34, 52, 80, 116, 150},
            {0, 10, 20, 38, 61, 88, 132, 176},
            {0, 12, 26, 50, 73, 108, 140, 194},
            {0, 16, 29, 64, 96, 128, 170, 225},
            {0, 27, 40, 70, 112, 155, 206, 247},
            {0, 104, 120, 136, 165, 188, 212, 239},
            {0, 145, 160, 182, 200, 218, 232, 255}
        };

        /// <summary>
        /// Row count (14), set by Compress before any frame is quantised; being static it is shared
        /// by every instance.
        /// </summary>
        private static int _maxScalerCount;
        /// <summary>
        /// Column count (8), set together with _maxScalerCount; GetScaleValue uses it both as the
        /// scan limit and for the top index 7.
        /// </summary>
        private static int _maxScalrNumber;

        /// <summary>
        /// フレーム毎の最大音素数テーブル
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, int> _maxFrameSize = new Dictionary<VoiceEncodingFactor, int>
        {
            { VoiceEncodingFactor.FrameSize1, 512 },
            { VoiceEncodingFactor.FrameSize2, 114 },
            { VoiceEncodingFactor.FrameSize3, 60 },
            { VoiceEncodingFactor.FrameSize4, 42 },
            { VoiceEncodingFactor.FrameSize5, 32 },
            { VoiceEncodingFactor.FrameSize6, 24 },
            { VoiceEncodingFactor.FrameSize7, 18 },
            { VoiceEncodingFactor.FrameSize8, 14 },
            { VoiceEncodingFactor.FrameSize9, 12 },
            { VoiceEncodingFactor.FrameSize10, 8 },
            { VoiceEncodingFactor.FrameSize11, 6 },
            { VoiceEncodingFactor.FrameSize12, 4 },
        };

        #endregion

        #region ■コンストラクタ

        /// <summary>
        /// Passes the source and the NY3 chip series to the base class; nothing else is set here.
        /// </summary>
        public NY3ABEncoder2(EncodeAudioSource wavInfo)
            : base(wavInfo, Quaneno.Core.ChipSeries.NY3)
        {
        }

        #endregion

        #region ■publicメソッド

        /// <summary>
        /// 圧縮データを返す
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="isNewScaler"></param>
        /// <param name="enableQio"></param>
        /// <returns></returns>
        internal override CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.FrameSize6, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, IProgressHandler handler = null, System.Threading.CancellationToken cancellationToken = default)
        {
            EnableQio = enableQio;
            // Frames come back with sample codes 0–15 and one QIO entry per sample.
            var frameDatas = Compress(factor);
            int alignmentAddressCountEv;
            // Must run before the OTP builder, because it remaps the frame sample lists in place
            // and the OTP builder then remaps those results again.
            var ev = CreateBinDataEV(frameDatas, out alignmentAddressCountEv);
            var evData = new byte[ev.Count];
            ev.CopyTo(evData);

            var otp = CreateBinDataOtp(frameDatas);
            var otpData = new byte[otp.Count];
            otp.CopyTo(otpData);

            // The EV padding count travels with the result next to both images.
            var result = new CompressDataResult(
                new Dictionary<EncodeType, List<byte>>
                {
                        {EncodeType.EV, new List<byte>(evData)},
                        {EncodeType.OTP, new List<byte>(otpData)}
                },
                alignmentAddressCountEv);
            return result;
        }

        #endregion

        #region ■privateメソッド

        /// <summary>
        /// 指定されたフレームデータをバイナリ化する(EV)
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="alignmentAddressCount"></param>
        /// <returns></returns>
        private List<byte> CreateBinDataEV(IList<FrameData> frameDatas, out int alignmentAddressCount)
        {
            var list = new List<byte>();

            // Mutates the caller's frames; the OTP builder called later sees these remapped codes,
            // not the codes Compress produced.
            DutyPIODataToFrameList(frameDatas);

            // The EV image always opens with this single byte ahead of all frame data.
            list.Add(0x7F);

            // One list per frame lets each parallel body write only to its own list; concatenating
            // in index order below keeps frame order whatever the thread scheduling.
            var tempDatas = new List<byte>[frameDatas.Count];
            for (var j = 0; j < frameDatas.Count; j++)
            {
                tempDatas[j] = new List<byte>();
            }

            Parallel.For(0, frameDatas.Count, j =>
                                              {
                                                  // The header byte pairs the frame's row (high
                                                  // nibble, at most 13) with the first sample (low
                                                  // nibble); e.g. row 3 and sample 5 give 0x35.
                                                  tempDatas[j].Add((byte)((frameDatas[j].ScaleCode << 4) | frameDatas[j].DataList[0]));
                                                  // Samples after the first are packed two per byte.
                                                  // When the count is even, the last sample is written
                                                  // separately below with a 7 in its high nibble.
                                                  for (var i = 1; i < frameDatas[j].DataList.Count - 1; i += 2)
                                                  {
                                                      // A pair without a marker packs into one byte with
                                                      // the first sample in the high nibble.
                                                      if ((frameDatas[j].QIOData[i] == 0xF) && (frameDatas[j].QIOData[i + 1]) == 0xF)
                                                      {
                                                          tempDatas[j].Add((byte)((frameDatas[j].DataList[i] << 4) | frameDatas[j].DataList[i + 1]));
                                                      }
                                                      else
                                                      {
                                                          // The marker comes from the first slot of the pair
                                                          // if set, else from the second. Markers here are
                                                          // only 0 or 1, so OR with 0xE yields 0xE or 0xF.
                                                          var qio = frameDatas[j].QIOData[i] != 0xF
                                                                    ? frameDatas[j].QIOData[i]
                                                                    : frameDatas[j].QIOData[i + 1];
                                                          qio = (byte)(qio | 0xE);
                                                          // A marked pair takes two bytes: the first sample
                                                          // under high nibble 7, then the second sample under
                                                          // the marker nibble. E.g. marker 0 with samples 3
                                                          // and 9 gives 0x73, 0xE9.
                                                          tempDatas[j].Add((byte)(((byte)(7 << 4)) | (byte)frameDatas[j].DataList[i]));
                                                          tempDatas[j].Add((byte)((qio << 4) | frameDatas[j].DataList[i + 1]));
                                                      }
                                                  }
                                                  if (frameDatas[j].DataList.Count % 2 == 0)
                                                  {
                                                      tempDatas[j].Add((byte)(((byte)(7 << 4)) | frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]));
                                                  }
                                              });
            foreach (var t in tempDatas)
            {
                list.AddRange(t);
            }

            // The unpadded length is kept so the padding added next can be measured.
            alignmentAddressCount = list.Count;

            // Pads the image to a multiple of 8 bytes with 0xFF.
            while ((list.Count % 8) != 0)
            {
                list.Add(0xFF);
            }
            // Counts the padding in nibbles, e.g. 13 bytes padded to 16 gives 3 × 2 = 6.
            alignmentAddressCount = (list.Count - alignmentAddressCount) * 2;
            return list;
        }

        /// <summary>
        /// 指定されたフレームデータをバイナリ化する(OTP)
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private List<byte> CreateBinDataOtp(IList<FrameData> frameDatas)
        {
            // Collects one nibble per entry; pairs are packed into bytes only at the end.
            var list = new List<byte>();

            // Runs on the EV-remapped codes, so samples whose level was 0 (now 0x0F) are written
            // here as 0x07.
            ModifyDataToOtp(frameDatas);

            // EHLTコード
            list.Add(0x07);
            list.Add(0x0F);

            var tempDatas = new List<byte>[frameDatas.Count];
            for (var j = 0; j < frameDatas.Count; j++)
            {
                tempDatas[j] = new List<byte>();
            }

            Parallel.For(0, frameDatas.Count, j =>
                                              {
                                                  // The row is written through ScaleConverter as one
                                                  // or two nibbles, e.g. row 2 gives 0x4 and row 7
                                                  // gives 0xA, 0x1.
                                                  tempDatas[j].AddRange(ScaleConverter(frameDatas[j].ScaleCode));
                                                  tempDatas[j].Add((byte)frameDatas[j].DataList[0]);

                                                  for (var i = 1; i < frameDatas[j].DataList.Count - 1; i += 2)
                                                  {
                                                      if ((frameDatas[j].QIOData[i] == 0xF) && (frameDatas[j].QIOData[i + 1] == 0xF))
                                                      {
                                                          tempDatas[j].Add((byte)frameDatas[j].DataList[i]);
                                                          tempDatas[j].Add((byte)frameDatas[j].DataList[i + 1]);
                                                      }
                                                      else
                                                      {
                                                          // Same marker choice as in EV. A marked pair is
                                                          // written as the first sample, 0x0F, the converted
                                                          // marker (0xE becomes 0x1, 0xF becomes 0x3), then
                                                          // the second sample.
                                                          var qio = frameDatas[j].QIOData[i] != 0xF ? frameDatas[j].QIOData[i] : frameDatas[j].QIOData[i + 1];
                                                          qio = (byte)(qio | 0xE);
                                                          tempDatas[j].Add((byte)frameDatas[j].DataList[i]);
                                                          tempDatas[j].Add(0x0F);
                                                          tempDatas[j].AddRange(ScaleConverter(qio));
                                                          tempDatas[j].Add((byte)frameDatas[j].DataList[i + 1]);
                                                      }
                                                  }
                                                  // The trailing sample of an even-length frame is
                                                  // written bare, without the 7 prefix EV gives it.
                                                  if (frameDatas[j].DataList.Count % 2 == 0)
                                                  {
                                                      tempDatas[j].Add((byte)frameDatas[j].DataList[frameDatas[j].DataList.Count - 1]);
                                                  }
                                                  // Each frame closes with a 0x0F nibble.
                                                  tempDatas[j].Add(0x0F);
                                              });
            foreach (var t in tempDatas)
            {
                list.AddRange(t);
            }

            // A final 0x0F closes the image, then the count is padded to even so every nibble has
            // a partner.
            list.Add(0x0F);

            while ((list.Count % 2) != 0)
            {
                list.Add(0x0F);
            }

            var result = new List<byte>();
            // Packs each pair with the first nibble high, e.g. 0x07, 0x0F become 0x7F; masks drop
            // any bits above a nibble.
            for (var i = 0; i < list.Count; i += 2)
            {
                result.Add((byte)(((list[i] << 4) & 0xf0) | ((list[i + 1]) & 0x0F)));
            }

            return result;
        }

        /// <summary>
        /// 圧縮処理
        /// </summary>
        /// <param name="factor"></param>
        /// <returns></returns>
        private List<FrameData> Compress(VoiceEncodingFactor factor)
        {
            var resultDatas = new List<FrameData>();
            // Without QIO coding the marker list is empty, which sends FrameSizeEstimates down its
            // fixed-size path and fills every QIO entry with 0xF below.
            var qioDatas = QioCoding ? GetQioVoiceEncode : new List<byte>();
            _maxScalerCount = Scale.GetLength(0);
            _maxScalrNumber = Scale.GetLength(1);
            // Keys run 0..n-1 in frame order, so estimateList[i] is a key lookup that matches the
            // loop over Count.
            var estimateList = FrameSizeEstimates(qioDatas, factor);

            var startIndex = 0;
            for (var i = 0; i < estimateList.Count; i++)
            {
                // Summed absolute error of each row over this one frame.
                var scalerFitnessList = new int[_maxScalerCount];
                var encodedDatas = new byte[estimateList[i]][];
                for (var j = 0; j < estimateList[i]; j++)
                {
                    // The distance from 256 is quantised; the direction goes into bit 3 further
                    // down.
                    var sourceData = Math.Abs(EncodeDatas[startIndex + j] - 256);
                    encodedDatas[j] = new byte[_maxScalerCount];
                    for (var scalerNo = 0; scalerNo < _maxScalerCount; scalerNo++)
                    {
                        // A sample equal to 256 adds no error to any row and keeps code 0 in every
                        // row, which the EV remap later turns into 0x0F.
                        if (EncodeDatas[startIndex + j] != 256)
                        {
                            // E.g. sample 250 gives distance 6; row 0 hits 6 exactly at level 5,
                            // so code 5 with error 0. Sample 262 gives 5 | 8 = 13.
                            var scaleValue = GetScaleValue(sourceData, Scale, scalerNo);
                            var scalerData = Scale[scalerNo, scaleValue];
                            scalerFitnessList[scalerNo] += Math.Abs(sourceData - scalerData);
                            if (EncodeDatas[startIndex + j] >= 256)
                            {
                                scaleValue = (byte)(scaleValue | 0x8);
                            }
                            encodedDatas[j][scalerNo] = scaleValue;
                        }
                    }
                }
                var minData = int.MaxValue;
                var minScaler = 0;
                // Uses <=, so on a tie the higher row wins; e.g. rows 2 and 5 both at error 0 pick
                // 5.
                for (var j = 0; j < _maxScalerCount; j++)
                {
                    if (scalerFitnessList[j] <= minData)
                    {
                        minScaler = j;
                        minData = scalerFitnessList[j];
                    }
                }
                var dataList = new List<ushort>();
                var qioDataList = new List<byte>();
                for (var j = 0; j < estimateList[i]; j++)
                {
                    dataList.Add(encodedDatas[j][minScaler]);
                    qioDataList.Add(QioCoding ? qioDatas[startIndex + j] : (byte)0xF);
                }

                // A frame choosing the same row as the one before is merged into it, so a stored
                // frame can exceed the maximum frame size and carry a single header.
                if ((resultDatas.Count != 0) && resultDatas[resultDatas.Count - 1].ScaleCode == minScaler)
                {
                    resultDatas[resultDatas.Count - 1].DataList.AddRange(dataList);
                    resultDatas[resultDatas.Count - 1].QIOData.AddRange(qioDataList);
                }
                else
                {
                    resultDatas.Add(new FrameData { ScaleCode = (byte)minScaler, DataList = dataList, QIOData = qioDataList });
                }
                startIndex += estimateList[i];
            }
            return resultDatas;
        }

        /// <summary>
        /// フレームサイズ見積もり
        /// </summary>
        /// <param name="factor"></param>
        /// <returns></returns>
        private Dictionary<int, int> FrameSizeEstimates(IList<byte> qioDatas, VoiceEncodingFactor factor)
        {
            var maxFrameSize = _maxFrameSize[factor];
            var estimateList = new Dictionary<int, int>();

            // Fixed path: full frames, then the remainder. E.g. 50 samples with a maximum of 24
            // give 24, 24, 2.
            if (qioDatas.Count == 0)
            {
                var estimateLoopCount = Convert.ToInt64(Math.Ceiling(EncodeDatas.Count / (double)maxFrameSize));
                for (var i = 0; i < estimateLoopCount; i++)
                {
                    var frameSize = i == estimateLoopCount - 1
                            && EncodeDatas.Count % maxFrameSize != 0
                                ? EncodeDatas.Count % maxFrameSize
                                : maxFrameSize;
                    estimateList.Add(i, frameSize);
                }
            }
            else
            {
                var loopCount = 0;
                var i = 0;
                while (i < EncodeDatas.Count)
                {
                    // If the rest fits in one frame it becomes the final frame, which may have odd
                    // length.
                    if (EncodeDatas.Count - i <= maxFrameSize)
                    {
                        estimateList.Add(loopCount, EncodeDatas.Count - i);
                        i = EncodeDatas.Count;
                    }
                    else
                    {
                        i += maxFrameSize;
                        estimateList.Add(loopCount, maxFrameSize);
                        // After a cut, i - 1 is the frame's last sample and is odd, which is a
                        // marker slot. The frame grows by two while that slot holds a marker (not
                        // 15). E.g. max 24 with a marker at 23 and none at 25 gives a 26-sample
                        // frame.
                        while (qioDatas[i - 1] != 15)
                        {
                            estimateList[loopCount] += 2;
                            i += 2;
                        }
                    }
                    loopCount++;
                }
            }
            return estimateList;
        }

        /// <summary>
        /// スケールコードを取得する
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="scaler"></param>
        /// <param name="scalerCount"></param>
        /// <returns></returns>
        private byte GetScaleValue(int sourceData, byte[,] scaler, int scalerCount)
        {
            var tempData = int.MaxValue;
            byte result = 0;
            var beforeScalerValue = int.MaxValue;

            // A distance above the row's largest level maps straight to index 7.
            if (sourceData > scaler[scalerCount, _maxScalrNumber - 1])
            {
                return (byte)(_maxScalrNumber - 1);
            }

            // The scan stops once the distance starts growing, which is valid because rows ascend.
            // Strict < keeps the lower index on ties: 5 in row 0 meets distance 1 at both 4 and 6,
            // gives index 4, and stops at 8.
            for (byte factorNo = 0; factorNo < _maxScalrNumber; factorNo++)
            {
                var scalerValue = Math.Abs(sourceData - scaler[scalerCount, factorNo]);
                if (scalerValue > beforeScalerValue)
                {
                    break;
                }
                beforeScalerValue = scalerValue;
                if (scalerValue < tempData)
                {
                    tempData = scalerValue;
                    result = factorNo;
                }
            }

            return result;
        }

        /// <summary>
        /// DutyPIOデータをフレーム用に変換する
        /// </summary>
        /// <param name="frameDatas"></param>
        private void DutyPIODataToFrameList(IEnumerable<FrameData> frameDatas)
        {
            foreach (var frameData in frameDatas)
            {
                for (var i = 0; i < frameData.DataList.Count; i++)
                {
                    // Low three bits are the level and bit 3 the sign. Level 0 becomes 0x0F and
                    // level 7 keeps only the sign, e.g. 0x08 becomes 0x0F, 0x07 becomes 0x00 and
                    // 0x0F becomes 0x08.
                    var temp = frameData.DataList[i] & 0x07;
                    if (temp == 0)
                    {
                        frameData.DataList[i] = 0x0F;
                    }
                    else if (temp == 0x07)
                    {
                        frameData.DataList[i] = (ushort)(frameData.DataList[i] & 0x8);
                    }
                }
            }
        }

        /// <summary>
        /// After the EV remap a code of 0x0F can only come from level 0, so only those samples
        /// change to 0x07 here.
        /// </summary>
        private void ModifyDataToOtp(IEnumerable<FrameData> frameDatas)
        {
            foreach (var frameData in frameDatas)
            {
                for (var i = 0; i < frameData.DataList.Count; i++)
                {
                    if (frameData.DataList[i] == 0x0F)
                    {
                        frameData.DataList[i] = 0x07;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one entry per sample slot, recomputed on every get. Even positions always hold
        /// 0x0F. Odd positions hold 0 where a low run starts, 1 where a high run starts, or 0x0F.
        /// </summary>
        private List<byte> GetQioVoiceEncode
        {
            get
            {
                // Arrays of length one and a range of one mean only signal 0 is processed.
                var syncDatas = new List<byte>[1];
                var pioDatas = new List<byte>[1];
                for (var k = 0; k < 1; k++)
                {
                    syncDatas[k] = new List<byte>();
                    pioDatas[k] = new List<byte>();
                }

                Parallel.For(0, 1, signalKey =>
                                   {
                                       // 同期データを同期リストにコピー
                                       var temp = Syncs[signalKey].ToArray();
                                       syncDatas[signalKey] = new List<byte>(temp);
                                       // Pads the sync copy to even length by repeating its last
                                       // value.
                                       if (syncDatas[signalKey].Count % 2 != 0)
                                       {
                                           syncDatas[signalKey].Add(syncDatas[signalKey][syncDatas[signalKey].Count - 1]);
                                       }

                                       // Three filler entries lead the stream; the walk starts at
                                       // 3 and reads one sync value per pair.
                                       pioDatas[signalKey] = new List<byte> { 0x0F, 0x0F, 0x0F };

                                       var position = 3;
                                       var syncLength = syncDatas[signalKey].Count - 2;
                                       int startIndex;
                                       for (var index = position; index < syncLength; index += 2)
                                       {
                                           // A segment of equal values ends where the next pair's
                                           // value differs, or at the last pair.
                                           if ((syncDatas[signalKey][index] != syncDatas[signalKey][index + 2]) || (index == syncLength - 1))
                                           {
                                               // Takes the value as a percentage of Rate and rounds
                                               // each phase up to even. E.g. Rate 10 with value 33:
                                               // sLow 3 becomes 4 and sHigh is 6. Value 25 gives 2
                                               // and 8.
                                               var sLow = Syncs[signalKey].Rate * syncDatas[signalKey][index] / 100;
                                               if (sLow % 2 != 0)
                                               {
                                                   sLow++;
                                               }
                                               var sHigh = Syncs[signalKey].Rate - sLow;
                                               if (sHigh % 2 != 0)
                                               {
                                                   sHigh++;
                                               }
                                               var stopPulseEarly = false;
                                               // An empty phase means a steady level. It gets one
                                               // marker at the segment start (1 if low is empty,
                                               // else 0), then 0x0F to the segment end, with no
                                               // pulses.
                                               if ((sLow == 0) || (sHigh == 0))
                                               {
                                                   for (var j = position; j < index + 2; j++)
                                                   {
                                                       pioDatas[signalKey].Add((byte)((j == position) ? ((sLow == 0) ? (1 << signalKey) : 0) : 0x0F));
                                                   }
                                                   startIndex = index + 2;
                                               }
                                               else
                                               {
                                                   // Otherwise low and high runs alternate from
                                                   // position until the segment end, with a marker only
                                                   // on the first entry of each run.
                                                   startIndex = position;
                                                   while (startIndex < index + 2)
                                                   {
                                                       // When the walk stands on the final pair's last
                                                       // slot, two filler entries are added and it steps
                                                       // past.
                                                       if ((startIndex == syncLength) && startIndex == index + 1)
                                                       {
                                                           pioDatas[signalKey].AddRange(new byte[] { 0x0F, 0x0F });
                                                           startIndex += 2;
                                                       }

                                                       for (var j = 0; (startIndex < syncLength) && (j < sLow); j++, startIndex++)
                                                       {
                                                           // Past the segment end a run carries on two entries
                                                           // at a time. If the next differing sync value is 0
                                                           // or 100, the pulse is cut short and the walk for
                                                           // this segment ends.
                                                           if (startIndex >= index + 2)
                                                           {
                                                               if (syncDatas[signalKey][index + 2] != syncDatas[signalKey][startIndex + 2])
                                                               {
                                                                   if ((syncDatas[signalKey][startIndex + 2] == 0) || (syncDatas[signalKey][startIndex + 2] == 100))
                                                                   {
                                                                       stopPulseEarly = true;
                                                                   }
                                                               }
                                                               pioDatas[signalKey].AddRange(new byte[] { (byte)((j == 0) ? 0 : 0x0F), 0x0F });
                                                               j++;
                                                               startIndex++;
                                                               if (stopPulseEarly)
                                                               {
                                                                   startIndex++;
                                                                   break;
                                                               }
                                                               continue;
                                                           }
                                                           pioDatas[signalKey].Add((byte)((j == 0) ? 0 : 0x0F));
                                                       }
                                                       if (stopPulseEarly) break;
                                                       for (var j = 0; (startIndex < syncLength) && (j < sHigh); j++, startIndex++)
                                                       {
                                                           if (startIndex >= index + 2)
                                                           {
                                                               if (syncDatas[signalKey][index + 2] != syncDatas[signalKey][startIndex + 2])
                                                               {
                                                                   if ((syncDatas[signalKey][startIndex + 2] == 0) || (syncDatas[signalKey][startIndex + 2] == 100))
                                                                   {
                                                                       stopPulseEarly = true;
                                                                   }
                                                               }
                                                               pioDatas[signalKey].AddRange(new byte[] { (byte)((j == 0) ? (1 << signalKey) : 0x0F), 0x0F });
                                                               j++;
                                                               startIndex++;
                                                               if (stopPulseEarly)
                                                               {
                                                                   startIndex++;
                                                                   break;
                                                               }
                                                               continue;
                                                           }
                                                           pioDatas[signalKey].Add((byte)((j == 0) ? (1 << signalKey) : 0x0F));
                                                       }
                                                   }
                                               }
                                               // The next segment starts where the pulses stopped;
                                               // index is set two back because the loop step adds
                                               // 2.
                                               position = startIndex;
                                               index = position - 2;
                                           }
                                       }

                                       while (pioDatas[signalKey].Count < syncDatas[signalKey].Count)
                                       {
                                           pioDatas[signalKey].Add(0x0F);
                                       }
                                       // Clears each even slot from 4 on, so a marker written
                                       // there is dropped and at most one per pair survives, on
                                       // the odd slot.
                                       for (var index = 3; index < syncLength; index += 2)
                                       {
                                           pioDatas[signalKey][index + 1] = 0x0F;
                                       }
                                       pioDatas[signalKey].Add(0x0F);
                                   });

                // Dropping the first entry moves the surviving markers to even offsets. GetRange
                // needs at least five sync values, otherwise it throws.
                var newPioDatas = pioDatas[0].GetRange(1, syncDatas[0].Count - 5);
                while (newPioDatas.Count < syncDatas[0].Count)
                {
                    newPioDatas.Add(0x0F);
                }

                var resultDatas = new List<byte>();
                var lastPioDatas = new List<byte>();
                // Each input pair becomes an output pair of 0x0F followed by one code. Once a
                // marker has been delayed, later markers queue behind it and come out one per pair
                // in order.
                for (var i = 0; i < newPioDatas.Count; i += 2)
                {
                    resultDatas.Add(0x0F);

                    if (lastPioDatas.Count != 0)
                    {
                        resultDatas.Add(lastPioDatas[0]);
                        lastPioDatas.RemoveAt(0);
                        for (var j = 0; j < 2; j++)
                        {
                            if (newPioDatas[i + j] != 0x0F)
                            {
                                lastPioDatas.Add(newPioDatas[i + j]);
                            }
                        }
                    }
                    else
                    {
                        var codeWritten = false;
                        for (var j = 0; j < 2; j++)
                        {
                            if (newPioDatas[i + j] != 0x0F)
                            {
                                if (!codeWritten)
                                {
                                    resultDatas.Add(newPioDatas[i + j]);
                                    codeWritten = true;
                                }
                                else
                                {
                                    lastPioDatas.Add(newPioDatas[i + j]);
                                }
                            }
                        }
                        if (!codeWritten)
                        {
                            resultDatas.Add(0x0F);
                        }
                    }
                }

                // Drops the last pair; a marker it held returns to the front of the queue.
                if (resultDatas[resultDatas.Count - 1] != 0x0F)
                {
                    lastPioDatas.Insert(0, resultDatas[resultDatas.Count - 1]);
                }
                resultDatas.RemoveRange(resultDatas.Count - 2, 2);

                // Trims pairs until output plus queued pairs fit EncodeDatas.Count - 2, which
                // leaves room for the closing two entries, so the stream never exceeds the sample
                // count.
                while (resultDatas.Count + lastPioDatas.Count * 2 > EncodeDatas.Count - 2)
                {
                    if (resultDatas[resultDatas.Count - 1] != 0x0F)
                    {
                        lastPioDatas.Insert(0, resultDatas[resultDatas.Count - 1]);
                    }
                    resultDatas.RemoveRange(resultDatas.Count - 2, 2);
                }

                // Flushes queued markers, each in its own 0x0F-led pair.
                foreach (var lastPio in lastPioDatas)
                {
                    resultDatas.AddRange(new byte[] { 0x0F, lastPio });
                }

                resultDatas.AddRange(new byte[] { 0x0F, 0x0F });
                return resultDatas;
            }
        }

        /// <summary>
        /// Maps a row index or a marker nibble (0xE, 0xF) to OTP nibbles. 0–5, 14 and 15 take one
        /// nibble; 6–13 take 0xA followed by 0–7. Values above 15 yield nothing.
        /// </summary>
        private IEnumerable<byte> ScaleConverter(byte value)
        {
            switch (value)
            {
                case 0:
                    return new List<byte> { 0xC };
                case 1:
                    return new List<byte> { 0xD };
                case 2:
                    return new List<byte> { 0x4 };
                case 3:
                    return new List<byte> { 0x5 };
                case 4:
                    return new List<byte> { 0x6 };
                case 5:
                    return new List<byte> { 0x7 };
                case 6:
                    return new List<byte> { 0xA, 0 };
                case 7:
                    return new List<byte> { 0xA, 1 };
                case 8:
                    return new List<byte> { 0xA, 2 };
                case 9:
                    return new List<byte> { 0xA, 3 };
                case 10:
                    return new List<byte> { 0xA, 4 };
                case 11:
                    return new List<byte> { 0xA, 5 };
                case 12:
                    return new List<byte> { 0xA, 6 };
                case 13:
                    return new List<byte> { 0xA, 7 };
                case 14:
                    return new List<byte> { 0x1 };
                case 15:
                    return new List<byte> { 0x3 };
                default:
                    return new List<byte>();
            }
        }

        #endregion
    }
}
namespace Quaneno.Audio.Encode.Core.NY6
{
    using System.Collections.Generic;
    using Quaneno.Audio.Core;

    /// <summary>
    /// フレームデータクラス
    /// </summary>
    internal class FrameData
    {
        #region プロパティ

        public int Filter{ get; set; }
        public int ShiftScale{ get; set; }

        #endregion

        /// <summary>
        /// Starts as an empty list, so a new instance can be appended to without setup.
        /// </summary>
        public List<short> DataList = new List<short>();
    }

    internal class Scale
    {
        /// <summary>
        /// 量子化幅テーブル
        /// </summary>
        private static readonly short[] Bit5ScaleTable = new short[]
                                                         {                                                        
                                                            0x0000, 0x0000, -0x003C, 0x0000, -0x0073, 0x0034, -0x0062, 0x0037, 
                                                            0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000
                                                        };
        
        /// <summary>
        /// 5BIT幅テーブル
        /// </summary>
        public static short[] Bit5Table { get { return Bit5ScaleTable; } }

        /// <summary>
        /// 4BIT幅テーブル
        /// </summary>
        public static short[] Bit4Table { get { return Bit5ScaleTable; } }

        /// <summary>
        /// 量子化幅テーブル
        /// </summary>
        internal static readonly Dictionary<ScaleType, short[]> ScaleTable = new Dictionary<ScaleType, short[]>
                                                                             {
                                                                                 {ScaleType.Bit4,Bit5Table},
                                                                                 {ScaleType.Bit5,Bit4Table}
                                                                             };

    }
}
