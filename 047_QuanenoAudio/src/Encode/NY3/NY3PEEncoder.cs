/*
 * Encodes NY3_PE frames into two byte streams: an EV stream built here, and an OTP stream made by
 * GenerateOtpData from the base NY3_CB encoder's EV pass. The EV pass first remaps the codes of
 * Sign -1 frames in cloned frames. It then writes each frame in order as a header chosen by Sign
 * followed by its samples, optionally interleaving queued QIO bytes, and ends with 0x1F 0x1F. A
 * prevIsPcm flag carries across frames so that runs of Sign ±2 frames share one header. The static
 * VirtualScale tables lay NY3_CB scale values out in the NY3_DB table shapes.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.Audio.Encode.NY3
{
    internal class NY3PEEncoder : NY3CBEncoder
    {
        /// <summary>
        /// Filled once when the type initializes: Bit5 comes from NY3_CB's Bit4 table and Bit6 from
        /// its Bit5 table, and each getter below builds a fresh array.
        /// </summary>
        internal static readonly Dictionary<ScaleType, ushort[,]> VirtualScale = new Dictionary<ScaleType, ushort[,]>
        {
            { ScaleType.Bit5, GenerateBit5ScaleTable },
            { ScaleType.Bit6, GenerateBit6ScaleTable }
        };

        /// <summary>
        /// Makes an array shaped like the NY3_DB Bit5 table and fills it with 0x1FF. It then
        /// overwrites the matching cells with NY3_CB Bit4 entries doubled by the shift: a CB entry
        /// of 100 becomes 200, and cells beyond the CB table stay 511. The CB table must fit inside
        /// the DB shape, or the copy throws while the type initializes.
        /// </summary>
        private static ushort[,] GenerateBit5ScaleTable
        {
            get
            {
                var scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(ChipSeries.NY3_DB);
                var virtualScale = new ushort[scale[ScaleType.Bit5].GetLength(0), scale[ScaleType.Bit5].GetLength(1)];
                for (var j = 0; j < virtualScale.GetLength(1); j++)
                {
                    for (var i = 0; i < virtualScale.GetLength(0); i++)
                    {
                        virtualScale[i, j] = 0x1FF;
                    }
                }

                scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(ChipSeries.NY3_CB);
                for (var j = 0; j < scale[ScaleType.Bit4].GetLength(1); j++)
                {
                    for (var i = 0; i < scale[ScaleType.Bit4].GetLength(0); i++)
                    {
                        virtualScale[i, j] = (ushort)(scale[ScaleType.Bit4][i, j] << 1);
                    }
                }
                return virtualScale;
            }
        }

        /// <summary>
        /// Same construction one size up: the NY3_DB Bit6 shape, a 0x1FF fill, and NY3_CB Bit5
        /// entries doubled.
        /// </summary>
        private static ushort[,] GenerateBit6ScaleTable
        {
            get
            {
                var scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(ChipSeries.NY3_DB);
                var virtualScale = new ushort[scale[ScaleType.Bit6].GetLength(0), scale[ScaleType.Bit6].GetLength(1)];
                for (var j = 0; j < virtualScale.GetLength(1); j++)
                {
                    for (var i = 0; i < virtualScale.GetLength(0); i++)
                    {
                        virtualScale[i, j] = 0x1FF;
                    }
                }

                scale = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(ChipSeries.NY3_CB);
                for (var j = 0; j < scale[ScaleType.Bit5].GetLength(1); j++)
                {
                    for (var i = 0; i < scale[ScaleType.Bit5].GetLength(0); i++)
                    {
                        virtualScale[i, j] = (ushort)(scale[ScaleType.Bit5][i, j] << 1);
                    }
                }
                return virtualScale;
            }
        }

        public NY3PEEncoder(EncodeAudioSource wavInfo) : base(wavInfo)
        {
        }

        /// <summary>
        /// The EV entry is built first, by this class's override, with progress 0–50. For the OTP
        /// entry, the base class's EV output, reported over 50–100, goes to GenerateOtpData, so OTP
        /// is derived from the base encoding rather than this one.
        /// </summary>
        protected override CompressDataResult CompressData(List<FrameData> frameDatas, IProgressHandler handler, CancellationToken cancellationToken)
        {
            return new CompressDataResult(new Dictionary<EncodeType, List<byte>>
            {
                {EncodeType.EV, GenerateEvData(frameDatas,new RangeProgressHandler(handler,0,50),cancellationToken)},
                {EncodeType.OTP, GenerateOtpData(base.GenerateEvData(frameDatas,new RangeProgressHandler(handler,50,100),cancellationToken))}
            });
        }

        protected override List<byte> GenerateEvData(List<FrameData> frameDatas, IProgressHandler handler, CancellationToken cancellationToken)
        {
            // With QIO coding on, qioDatas is indexed once per written sample, in frame order,
            // through qioSampleCount; otherwise it stays empty and is never read.
            var qioDatas = QioCoding ? GetQioVoiceEncode : new List<byte>();
            var datas = new List<byte>();
            var qioList = new List<byte>();

            var cloneFrameData = frameDatas.Select(item => item.Clone()).ToList();

            // Only Sign -1 frames are remapped; each element is handled on its own, so the
            // parallel writes never touch the same index.
            Parallel.ForEach(cloneFrameData, frameData =>
             {
                 // Cancellation is checked per frame in both passes and surfaces as a
                 // FaultException carrying CANCEL_ENCODING.
                 if (cancellationToken.IsCancellationRequested)
                 {
                     throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                 }
                 if (frameData.Sign != -1)
                 {
                     return;
                 }
                 Parallel.For(0, frameData.DataList.Count, j =>
                  {
                      // Codes whose low three bits are zero become 0x0F; others below 8 drop by
                      // one and the rest gain 7: 3→2, 0 or 8→0x0F, 9→16, 15→22.
                      if ((frameData.DataList[j] & 0x0007) == 0)
                      {
                          frameData.DataList[j] = 0x000F;
                      }
                      else if (frameData.DataList[j] < 8)
                      {
                          frameData.DataList[j] -= 1;
                      }
                      else
                      {
                          frameData.DataList[j] += 7;
                      }
                  });
             });

            // Starts at -1 so that the first pre-increment reads qioDatas[0].
            var qioSampleCount = -1;
            // True when the last frame written was Sign ±2; it decides whether the next header
            // gets its own 0x1F marker.
            var prevIsPcm = false;
            // This loop's progress covers 0–99 of the handler's range, one task per frame.
            var multiTaskProgressProvider = new MultiTaskProgressProvider(cloneFrameData.Count, new RangeProgressHandler(handler, 0, 99));
            cloneFrameData.ForEach(frameData =>
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var frameHandler = multiTaskProgressProvider.CreateWrapperHandlerForTask();
                    frameHandler.ProgressChange(0);

                    // Header per Sign; Sign values other than -2, -1, 0, 1 and 2 write nothing in
                    // either switch.
                    switch (frameData.Sign)
                    {
                        case -2:
                        case 2:
                            // A Sign ±2 frame right after another one writes no header and instead
                            // clears bit 0 of the previous frame's final byte, which the |5 below
                            // had set, so only its 4 bit remains.
                            if (prevIsPcm)
                            {
                                datas[datas.Count - 1] &= 0xFE;
                            }
                            else
                            {
                                datas.AddRange(new byte[] { 0x1F, 0x1E });
                            }
                            prevIsPcm = true;
                            break;
                        // After a Sign ±2 run the 0x1F marker is left out; otherwise 0x1F comes
                        // before 0x1B and the scale code.
                        case 1:
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add(0x1F);
                            }
                            datas.AddRange(new[] { (byte)0x1B, frameData.ScaleCode });
                            break;
                        // Same marker rule as Sign 1, with 0x19 before the scale code.
                        case 0:
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add(0x1F);
                            }
                            datas.AddRange(new[] { (byte)0x19, frameData.ScaleCode });
                            break;
                        case -1:
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add(0x1F);
                            }
                            // Scale codes below 15 fold into one byte, code + 9 (4 → 13); codes of
                            // 15 and above use 0x1A followed by code - 15 (17 → 0x1A, 2).
                            var scaleCodeOffset = 9;
                            if (frameData.ScaleCode < 15)
                            {
                                datas.Add((byte)(frameData.ScaleCode + scaleCodeOffset));
                            }
                            else
                            {
                                datas.Add(0x1A);
                                datas.Add((byte)(frameData.ScaleCode - 15));
                            }
                            break;
                    }

                    switch (frameData.Sign)
                    {
                        case -2:
                        case 2:
                            // Each value becomes two bytes; values above 127 are read as negative
                            // shorts and encoded by magnitude with bit 4 of the first byte clear,
                            // others with it set.
                            for (var i = 0; i < frameData.DataList.Count; i++)
                            {
                                var data = frameData.DataList[i];
                                byte temp;
                                if (data > 127)
                                {
                                    // For example 0xFFF6 is -10, giving magnitude 10 and shifted
                                    // value 40, so the bytes are 0x01 and 0x08.
                                    data = (ushort)(Math.Abs((short)data) << 2);
                                    temp = 0;
                                }
                                else
                                {
                                    data = (ushort)(data << 2);
                                    temp = 16;
                                }
                                // The first byte takes bits 5–8 of the shifted value and the
                                // second keeps bits 3–4: 100 shifts to 400, giving 16|12 = 0x1C
                                // and 400 & 24 = 16.
                                temp |= (byte)((data >> 5) & 15);
                                var last4Bits = (byte)(data & 24);
                                // The frame's last value gets |5 as an end mark, part of which a
                                // following Sign ±2 frame clears.
                                if (i == frameData.DataList.Count - 1)
                                {
                                    last4Bits |= 5;
                                }
                                datas.AddRange(new[] { temp, last4Bits });
                                if (QioCoding)
                                {
                                    // In Sign ±2 frames, QIO entries other than 15 are only
                                    // queued; they are written out inside later Sign -1, 0 or 1
                                    // frames.
                                    if (qioDatas[++qioSampleCount] != 15)
                                    {
                                        qioList.Add(qioDatas[qioSampleCount]);
                                    }
                                }
                            }
                            break;
                        case -1:
                        case 0:
                        case 1:
                            // Values are written as single bytes, keeping only their low 8 bits.
                            if (QioCoding)
                            {
                                for (var j = 0; j < frameData.DataList.Count; j++)
                                {
                                    datas.Add((byte)frameData.DataList[j]);

                                    if (qioDatas[++qioSampleCount] != 15)
                                    {
                                        qioList.Add(qioDatas[qioSampleCount]);
                                    }

                                    // After each value except the frame's last, one queued QIO
                                    // byte, oldest first, is inserted behind a 0x1F escape, one
                                    // per value at most, so a backlog drains over several values
                                    // and frames.
                                    if (j != frameData.DataList.Count - 1 && qioList.Count > 0)
                                    {
                                        datas.AddRange(new[] { (byte)0x1F, qioList.First() });
                                        qioList.RemoveAt(0);
                                    }
                                }
                            }
                            else
                            {
                                datas.AddRange(frameData.DataList.Select(t => (byte)t));
                            }
                            break;
                    }
                    frameHandler.ProgressChange(100);
                });
            // The closing 0x1F 0x1F ends the EV stream.
            datas.AddRange(new[] { (byte)0x1F, (byte)0x1F });
            return datas;
        }
    }
}
