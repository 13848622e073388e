
/*
 * Turns the sample buffer EncodeDatas, measured from the level 512, into an EV byte stream and an
 * OTP copy that packs every eight EV bytes into five. CompressData drives the path. Compress cuts
 * the samples into 1024-sample blocks, Preprocess and MergeFlag split each block into sign runs,
 * and each run becomes frames coded against the Bit6 or Bit5 scale table, or PCM frames when no
 * row keeps its error under a threshold. CreateBinData then writes a header and payload per frame
 * and interleaves QIO codes from GetQioVoiceEncode when QioCoding is on. CompressData writes the
 * per-factor limits into both ScaleTypeConfig fields before anything reads them.
 */
namespace Quaneno.Audio.Encode.NY3
{
    #region

    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    /// Two ScaleTypeConfig instances hold the Bit5 and Bit6 tables and error limits. Compress reads
    /// them from its parallel tasks; only CompressData writes them.
    /// </summary>
    internal class NY3DBEncoder : AbstractNY3Encoder
    {
        #region 编码常量

        /// <summary>
        /// PCM samples are clamped to [-510, 510] around 512 before bit 0 is cleared. The upper
        /// bound must stay below 512 because CreateBinData reads any stored value above 511 as the
        /// ushort form of a negative sample; 512 would be written as a negative zero. For example,
        /// 510 is written as the bytes 31, 30.
        /// </summary>
        private const short ENCODE_UPPER_LIMIT = 512 - 2;
        private const short ENCODE_LOWER_LIMIT = -510;
        /// <summary>
        /// Samples per block. Each block is encoded by its own parallel task into its own frame
        /// list.
        /// </summary>
        private const int MaxFrameSize = 1024;
        /// <summary>
        /// These are the Sign values of PCM frames. 2 marks a whole-run PCM frame from the Bit6
        /// path and -2 a one-sample PCM frame from the Bit5 path; CreateBinData writes both the
        /// same way.
        /// </summary>
        private const int SIGN_PCM = 2;
        private const int SIGN_PCM_SHORT = -2;

        #endregion

        /// <summary>
        /// For each scale type and factor, this is the multiplier copied into
        /// ScaleTypeConfig.FrameEELimit. Compress turns it into the squared-error threshold
        /// floor((limit × MaxData + 1) × Count), so a larger entry lets noisier runs stay
        /// scale-coded instead of falling back to PCM. CompressData indexes both tables directly,
        /// so every factor it receives must be a key here.
        /// </summary>
        private readonly Dictionary<ScaleType, Dictionary<VoiceEncodingFactor, double>>
            FrameEELimit = new Dictionary<ScaleType, Dictionary<VoiceEncodingFactor, double>>
                {
                    {
                        ScaleType.Bit5, new Dictionary<VoiceEncodingFactor, double>
                                        {
                                            {VoiceEncodingFactor.THIRTEEN, 0.020},
                                            {VoiceEncodingFactor.TWELVE, 0.022},
                                            {VoiceEncodingFactor.ELEVEN, 0.024},
                                            {VoiceEncodingFactor.TEN, 0.027},
                                            {VoiceEncodingFactor.NINE, 0.030},
                                            {VoiceEncodingFactor.EIGHT, 0.035},
                                            {VoiceEncodingFactor.SEVEN, 0.040},
                                            {VoiceEncodingFactor.SIX, 0.051},
                                            {VoiceEncodingFactor.FIVE, 0.055},
                                            {VoiceEncodingFactor.FOUR, 0.060},
                                            {VoiceEncodingFactor.THREE, 0.070},
                                            {VoiceEncodingFactor.TWO, 0.082},
                                            {VoiceEncodingFactor.ONE, 0.100}
                                        }
                    },
                    {
                        ScaleType.Bit6, new Dictionary<VoiceEncodingFactor, double>()
                                        {
                                            {VoiceEncodingFactor.THIRTEEN, 0.030},
                                            {VoiceEncodingFactor.TWELVE, 0.033},
                                            {VoiceEncodingFactor.ELEVEN, 0.036},
                                            {VoiceEncodingFactor.TEN, 0.039},
                                            {VoiceEncodingFactor.NINE, 0.042},
                                            {VoiceEncodingFactor.EIGHT, 0.046},
                                            {VoiceEncodingFactor.SEVEN, 0.050},
                                            {VoiceEncodingFactor.SIX, 0.055},
                                            {VoiceEncodingFactor.FIVE, 0.060},
                                            {VoiceEncodingFactor.FOUR, 0.062},
                                            {VoiceEncodingFactor.THREE, 0.072},
                                            {VoiceEncodingFactor.TWO, 0.082},
                                            {VoiceEncodingFactor.ONE, 0.100}
                                        }
                    }
                };

        /// <summary>
        /// This is the run-length limit per sample-rate bucket and factor. In Preprocess a
        /// same-sign run keeps its own sign type only when it is longer than this value; shorter
        /// runs become ExSound. GetSingleSide picks the bucket.
        /// </summary>
        private readonly Dictionary<SampleRateType, Dictionary<VoiceEncodingFactor, int>>
            SingleSideLimit =
                new Dictionary<SampleRateType, Dictionary<VoiceEncodingFactor, int>>
                {
                    {
                        SampleRateType.K08, new Dictionary<VoiceEncodingFactor, int>()
                                            {
                                                {VoiceEncodingFactor.THIRTEEN, 3},
                                                {VoiceEncodingFactor.TWELVE, 3},
                                                {VoiceEncodingFactor.ELEVEN, 4},
                                                {VoiceEncodingFactor.TEN, 5},
                                                {VoiceEncodingFactor.NINE, 6},
                                                {VoiceEncodingFactor.EIGHT, 7},
                                                {VoiceEncodingFactor.SEVEN, 8},
                                                {VoiceEncodingFactor.SIX, 9},
                                                {VoiceEncodingFactor.FIVE, 10},
                                                {VoiceEncodingFactor.FOUR, 12},
                                                {VoiceEncodingFactor.THREE, 15},
                                                {VoiceEncodingFactor.TWO, 18},
                                                {VoiceEncodingFactor.ONE, 22}
                                            }
                    },
                    {
                        SampleRateType.K12, new Dictionary<VoiceEncodingFactor, int>()
                                            {
                                                {VoiceEncodingFactor.THIRTEEN, 3},
                                                {VoiceEncodingFactor.TWELVE, 4},
                                                {VoiceEncodingFactor.ELEVEN, 5},
                                                {VoiceEncodingFactor.TEN, 6},
                                                {VoiceEncodingFactor.NINE, 7},
                                                {VoiceEncodingFactor.EIGHT, 8},
                                                {VoiceEncodingFactor.SEVEN, 10},
                                                {VoiceEncodingFactor.SIX, 13},
                                                {VoiceEncodingFactor.FIVE, 16},
                                                {VoiceEncodingFactor.FOUR, 20},
                                                {VoiceEncodingFactor.THREE, 23},
                                                {VoiceEncodingFactor.TWO, 30},
                                                {VoiceEncodingFactor.ONE, 35}
                                            }
                    },
                    {
                        SampleRateType.K13, new Dictionary<VoiceEncodingFactor, int>()
                                            {
                                                {VoiceEncodingFactor.THIRTEEN, 2},
                                                {VoiceEncodingFactor.TWELVE, 3},
                                                {VoiceEncodingFactor.ELEVEN, 3},
                                                {VoiceEncodingFactor.TEN, 4},
                                                {VoiceEncodingFactor.NINE, 6},
                                                {VoiceEncodingFactor.EIGHT, 9},
                                                {VoiceEncodingFactor.SEVEN, 12},
                                                {VoiceEncodingFactor.SIX, 17},
                                                {VoiceEncodingFactor.FIVE, 18},
                                                {VoiceEncodingFactor.FOUR, 19},
                                                {VoiceEncodingFactor.THREE, 20},
                                                {VoiceEncodingFactor.TWO, 22},
                                                {VoiceEncodingFactor.ONE, 24}
                                            }
                    },
                    {
                        SampleRateType.K15, new Dictionary<VoiceEncodingFactor, int>()
                                            {
                                                {VoiceEncodingFactor.THIRTEEN, 4},
                                                {VoiceEncodingFactor.TWELVE, 5},
                                                {VoiceEncodingFactor.ELEVEN, 6},
                                                {VoiceEncodingFactor.TEN, 7},
                                                {VoiceEncodingFactor.NINE, 8},
                                                {VoiceEncodingFactor.EIGHT, 10},
                                                {VoiceEncodingFactor.SEVEN, 13},
                                                {VoiceEncodingFactor.SIX, 17},
                                                {VoiceEncodingFactor.FIVE, 22},
                                                {VoiceEncodingFactor.FOUR, 24},
                                                {VoiceEncodingFactor.THREE, 28},
                                                {VoiceEncodingFactor.TWO, 32},
                                                {VoiceEncodingFactor.ONE, 36}
                                            }
                    },
                    {
                        SampleRateType.K17, new Dictionary<VoiceEncodingFactor, int>()
                                            {
                                                {VoiceEncodingFactor.THIRTEEN, 4},
                                                {VoiceEncodingFactor.TWELVE, 5},
                                                {VoiceEncodingFactor.ELEVEN, 6},
                                                {VoiceEncodingFactor.TEN, 7},
                                                {VoiceEncodingFactor.NINE, 8},
                                                {VoiceEncodingFactor.EIGHT, 10},
                                                {VoiceEncodingFactor.SEVEN, 14},
                                                {VoiceEncodingFactor.SIX, 18},
                                                {VoiceEncodingFactor.FIVE, 25},
                                                {VoiceEncodingFactor.FOUR, 29},
                                                {VoiceEncodingFactor.THREE, 33},
                                                {VoiceEncodingFactor.TWO, 42},
                                                {VoiceEncodingFactor.ONE, 60}
                                            }
                    }
                };

        /// <summary>
        /// Initializes a new instance of the <see cref="NY3DBEncoder"/> class.
        /// </summary>
        /// <param name="wavInfo">
        /// The wav Info.
        /// </param>
        public NY3DBEncoder(EncodeAudioSource wavInfo)
            : base(wavInfo, ChipSeries.NY3AmbDB)
        {
            // Both configs take the shared static Scale dictionary. Their FrameEELimit is assigned
            // only in CompressData, which therefore has to run before Compress computes any
            // threshold.
            _bit5ScaleTypeConfig = new ScaleTypeConfig(Scale, ScaleType.Bit5, 0);
            _bit6ScaleTypeConfig = new ScaleTypeConfig(Scale, ScaleType.Bit6, 0);
        }

        private readonly ScaleTypeConfig _bit5ScaleTypeConfig;
        private readonly ScaleTypeConfig _bit6ScaleTypeConfig;


        /// <summary>
        /// Runs the whole pipeline for one factor and returns the EV bytes and their OTP packing
        /// under their EncodeType keys. A factor missing from FrameEELimit throws before any
        /// encoding starts. Cancellation in any stage surfaces as a FaultException carrying
        /// CANCEL_ENCODING.
        /// </summary>
        internal override CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.SIX, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = default, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, IProgressHandler handler=null ,CancellationToken cancellationToken =default)
        {
            // The limits are set before CompressDataEV because every threshold in Compress is
            // computed from them.
            _bit5ScaleTypeConfig.FrameEELimit = FrameEELimit[ScaleType.Bit5][factor];
            _bit6ScaleTypeConfig.FrameEELimit = FrameEELimit[ScaleType.Bit6][factor];
            EnableQio = enableQio;
            var data = CompressDataEV(factor, qIoType,cancellationToken);
            // The EV bytes are copied into voice before CompressDataOTP runs, because that method
            // pads this same list with ACTIVE bytes up to a multiple of 8. Without the copy the EV
            // entry would carry the padding. For example, 21 EV bytes stay 21 in the EV entry
            // while OTP sees 24.
            var voice = new byte[data.Count];
            data.CopyTo(voice);
            return
                new CompressDataResult(
                    new Dictionary<EncodeType, List<byte>>
                    {
                        { EncodeType.EV, new List<byte>(voice) },
                        { EncodeType.OTP, CompressDataOTP(data,cancellationToken) }
                    }, 0);
        }

        /// <summary>
        /// Frames from Compress are serialized by CreateBinData, then closed with SYNC_C1 and
        /// ACTIVE, both of which are 0x1F in SignEV.
        /// </summary>
        private List<byte> CompressDataEV(VoiceEncodingFactor factor, QIoType qIoType,CancellationToken cancellationToken )
        {
            var frameDatas = Compress(factor,cancellationToken);
            var voice = CreateBinData(frameDatas, qIoType, cancellationToken);
            voice.AddRange(new byte[] { (byte)SignEV.SYNC_C1, (byte)SignEV.ACTIVE });
            return voice;
        }

        /// <summary>
        /// Packs the stream eight bytes at a time into five. Bytes 0-4 pass through, and the low
        /// five bits of bytes 5, 6 and 7 are spread over their bits 5-7. This relies on bytes 0-4
        /// being below 32, since their upper bits are ORed with the spread bits. For example, 21
        /// input bytes are padded to 24 and yield 15 output bytes.
        /// </summary>
        private List<byte> CompressDataOTP(List<byte> evDatas, CancellationToken cancellationToken)
        {
            // datas aliases evDatas, so the padding below lands in the caller's list as well.
            var datas = evDatas;
            // Padding to a multiple of 8 lets the loop read i + 7 without running past the end. An
            // empty list stays empty and yields no output.
            while (datas.Count % 8 != 0)
            {
                datas.Add((byte)SignEV.ACTIVE);
            }
            List<byte> encodeDatas = new List<byte>();
            for (var i = 0; i < datas.Count; i += 8)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Layout for one group b0..b7: out0 = b0 | b5 bits 2-4 in bits 5-7; out1 = b1 | b5
                // bits 0-1 in bits 6-7 | b6 bit 4 in bit 5; out2 = b2 | b6 bits 1-3 in bits 5-7;
                // out3 = b3 | b7 bits 3-4 in bits 5-6 | b6 bit 0 in bit 7; out4 = b4 | b7 bits 0-2
                // in bits 5-7. With b5 = 0x1F, out0 gains 0xE0 and out1 gains 0xC0.
                var temp = datas[i];
                temp |= (byte)((datas[i + 5] >> 2 & 7) << 5);
                encodeDatas.Add(temp);
                temp = datas[i + 1];
                temp |= (byte)((datas[i + 5] & 3) << 6);
                temp |= (byte)((datas[i + 6] >> 4 & 1) << 5);
                encodeDatas.Add(temp);
                temp = datas[i + 2];
                temp |= (byte)((datas[i + 6] >> 1 & 7) << 5);
                encodeDatas.Add(temp);
                temp = datas[i + 3];
                temp |= (byte)((datas[i + 7] >> 3 & 3) << 5);
                temp |= (byte)((datas[i + 6] & 1) << 7);
                encodeDatas.Add(temp);
                temp = datas[i + 4];
                temp |= (byte)((datas[i + 7] & 7) << 5);
                encodeDatas.Add(temp);
            }
            return encodeDatas;
        }


        /// <summary>
        /// Works in two passes. A parallel pass rewrites the data of frames whose Sign is -1. A
        /// sequential pass then writes each frame's header and payload in list order, while
        /// qioSampleCount walks the QIO list one entry per written sample. qIoType selects the
        /// ExSound scale-code layout and is passed on to GetQioVoiceEncode.
        /// </summary>
        private List<byte> CreateBinData(List<FrameData> frameDatas, QIoType qIoType,CancellationToken cancellationToken)
        {
            var dDatas = frameDatas.Select(item => item.Clone()).ToList();

            // When QioCoding is on, qioDatas must hold at least one entry per sample of every PCM
            // and scale-coded frame, because qioSampleCount indexes it without a bounds check.
            var qioDatas = QioCoding ? GetQioVoiceEncode(qIoType) : new List<byte>();

            List<byte> datas = new List<byte>();
            List<byte> qioList = new List<byte>();

            Parallel.ForEach(dDatas, frameData =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Only frames with Sign -1 are remapped; every other frame keeps the data Compress
                // gave it.
                if (frameData.Sign != -1)
                {
                    return;
                }

                Parallel.For(0, frameData.DataList.Count, j =>
                {
                    // Each value steps down by one, except that a value whose low four bits are 0
                    // becomes 15. So 7 becomes 6, 0x13 becomes 0x12, and both 0 and 0x10 become
                    // 15.
                    if ((frameData.DataList[j] & 15) == 0)
                    {
                        frameData.DataList[j] = (ushort)15;
                    }
                    else
                    {
                        frameData.DataList[j]--;
                    }
                });
            });

            //编码
            int qioSampleCount = -1;
            // prevIsPcm is true while the last frame written was PCM. It decides whether a PCM
            // header is needed and whether the next non-PCM frame gets a leading ACTIVE byte.
            bool prevIsPcm = false;
            dDatas.ForEach(frameData =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                switch (frameData.Sign)
                {
                    case SIGN_PCM_SHORT:
                    case SIGN_PCM: //PCM数据
                        {
                            // A new PCM run opens with ACTIVE, PATTERN_PCM. If the previous frame
                            // was PCM too, the last byte written is that frame's final second
                            // byte, whose bit 0 was set as its end mark. Clearing that bit joins
                            // the two frames, so consecutive PCM frames of either Sign read as one
                            // run with a single end mark.
                            if (!prevIsPcm)
                            {
                                datas.AddRange(new[] { (byte)SignEV.ACTIVE, (byte)SignEV.PATTERN_PCM });
                            }
                            else
                            {
                                datas[datas.Count - 1] &= 254;
                            }
                            prevIsPcm = true;
                        }
                        break;
                    // A frame that follows a PCM run starts directly with its pattern byte; any
                    // other frame gets an ACTIVE byte first. The scale code follows as its own
                    // byte.
                    case (int)EvDataType.Excitation ://有声数据
                        {
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add((byte)SignEV.ACTIVE);
                            }
                            datas.AddRange(new[] { (byte)SignEV.PATTERN_TONE, frameData.ScaleCode });
                            break;
                        }
                    case (int)EvDataType.NonExcitation ://无声数据 
                        {
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add((byte)SignEV.ACTIVE);
                            }

                            datas.AddRange(new[] { (byte)SignEV.PATTERN_SILENT, frameData.ScaleCode });
                            break;
                        }
                    case (int)EvDataType.ExSound://有声和无声之间的数据
                        {
                            if (prevIsPcm)
                            {
                                prevIsPcm = false;
                            }
                            else
                            {
                                datas.Add((byte)SignEV.ACTIVE);
                            }

                            // ExSound writes its scale code as one offset byte or, when the code
                            // is too large, as PATTERN_EXTEND_REPEAT followed by the remainder.
                            // With QIoType.First, codes 0-14 become 9-23 and code 20 becomes 0x1A,
                            // 5. With QIoType.Second, codes 0-7 become 16-23 and code 10 becomes
                            // 0x1A, 2.
                            int addNumber = 9;
                            if (qIoType ==QIoType.Second)
                            {
                                addNumber = 16;
                            }
                            if ((frameData.ScaleCode < 15 && qIoType ==QIoType.First) || (frameData.ScaleCode < 8 && qIoType ==QIoType.Second))
                            {
                                datas.Add((byte)(frameData.ScaleCode + addNumber));
                            }
                            else
                            {
                                datas.Add((byte)SignEV.PATTERN_EXTEND_REPEAT);
                                if (qIoType == QIoType.Second)
                                {
                                    datas.Add((byte)(frameData.ScaleCode - 8));
                                }
                                else
                                {
                                    datas.Add((byte)(frameData.ScaleCode - 15));
                                }
                            }
                            break;
                        }
                }
                switch (frameData.Sign)
                {
                    case SIGN_PCM_SHORT:
                    case SIGN_PCM:
                        {
                            // Each PCM value becomes two bytes. firstData holds 16 for
                            // non-negative samples plus bits 5-8 of the magnitude. secondData
                            // holds bits 1-4, and its bit 0 is set only on the frame's last sample
                            // as the end mark. For example, -100 is stored as 65436, read back as
                            // magnitude 100 and written as 3, 4; +100 gives 19, 4.
                            for (int i = 0; i < frameData.DataList.Count; i++)
                            {
                                var temp = frameData.DataList[i];
                                byte firstData;
                                if (temp > 511)
                                {
                                    temp = (ushort)Math.Abs((short)temp);
                                    firstData = 0;
                                }
                                else
                                {
                                    firstData = 16;
                                }

                                firstData += (byte)((temp >> 5 & 15));
                                var secondData = (byte)(temp & 30);
                                if (i == frameData.DataList.Count - 1)
                                {
                                    secondData++;
                                }
                                datas.AddRange(new[] { firstData, secondData });
                                // PCM samples only queue their non-default QIO codes. The queue is
                                // drained between samples of later scale-coded frames.
                                if (QioCoding)
                                {
                                    if (qioDatas[++qioSampleCount] != (byte)SignQIO.Default)
                                    {
                                        qioList.Add(qioDatas[qioSampleCount]);
                                    }
                                }
                            }
                            break;
                        }
                    case (int)EvDataType.Excitation:
                    case (int)EvDataType.NonExcitation:
                    case (int)EvDataType.ExSound:
                        {
                            // With QIO on, after each sample except the frame's last, one queued
                            // code is written as 31 followed by the code. At most one code sits
                            // between two samples, and any surplus waits for later gaps.
                            if (QioCoding)
                            {
                                for (int j = 0; j < frameData.DataList.Count; j++)
                                {
                                    datas.Add((byte)frameData.DataList[j]);

                                    //QIO译码数据
                                    if (qioDatas[++qioSampleCount] != (byte)SignQIO.Default)
                                    {
                                        qioList.Add(qioDatas[qioSampleCount]);
                                    }
                                    if (j != frameData.DataList.Count - 1 && qioList.Count > 0)
                                    {
                                        datas.AddRange(new byte[] { 31, qioList[0] });
                                        qioList.RemoveAt(0);
                                    }
                                }
                            }
                            else
                            {
                                datas.AddRange(frameData.DataList.Select(t => (byte)t));
                            }
                        }
                        break;
                }
            });
            return datas;
        }


        /// <summary>
        /// Cuts EncodeDatas into 1024-sample blocks and encodes each block in parallel into its own
        /// frame list. The lists are then concatenated in block order, and adjacent ExSound frames
        /// with equal scale codes are merged within each block. Each run from Preprocess is encoded
        /// on its own, at offset sampleEchoCount inside its block. Empty input gives zero blocks
        /// and an empty list.
        /// </summary>
        private List<FrameData> Compress(VoiceEncodingFactor factor,CancellationToken cancellationToken)
        {
            var frameDatas = new List<FrameData>();
            //获取临界点TH
            var singleSide = GetSingleSide(factor);
            //数据单帧切分
            int len = EncodeDatas.Count;
            // The length is rounded up to whole blocks. For example, 2500 samples gives rep 572,
            // len 3072 and count 3, with the last block holding 452 real samples.
            int rep = len % MaxFrameSize == 0 ? 0 : MaxFrameSize - len % MaxFrameSize;
            len += rep;
            int count = len / MaxFrameSize;
            // One list per block means no two tasks share a list, and the final order does not
            // depend on task timing.
            List<FrameData>[] tempFrameDatas = new List<FrameData>[count];
            for (int j = 0; j < count; j++)
            {
                tempFrameDatas[j] = new List<FrameData>();
            }
            //标记、压缩
            Parallel.For(0, count, i =>
            {
                var estBuf = new List<byte[]>();
                int rcount = i * MaxFrameSize;
                // rlen trims the last block to the samples that exist; every earlier block gets
                // the full 1024.
                int rlen = rcount + MaxFrameSize > EncodeDatas.Count
                    ? EncodeDatas.Count - rcount
                    : MaxFrameSize;
                // sampleEchoCount is the current run's offset inside the block. It advances by
                // each run's Count, so the runs must cover the block in order without gaps.
                var sampleEchoCount = 0;
                var scaleIndex = 0;

                //预标记
                var markFlag =Preprocess(rcount, rlen, singleSide,cancellationToken);

                foreach (var flagData in markFlag)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    bool type = false;
                    // Sign 0 or 1 marks a same-sign run longer than the single-side limit. Such a
                    // run is coded against the Bit6 table with one row for the whole run, or is
                    // written as PCM.
                    if (flagData.Sign >= 0)
                    {
                        //超限点
                        var thEe = 0d;

                        // This is the threshold on summed squared error. For example, limit 0.046,
                        // MaxData 200 and Count 20 give floor(10.2 × 20) = 204.
                        thEe = Math.Floor((_bit6ScaleTypeConfig.FrameEELimit * flagData.MaxData + 1) * flagData.Count);

                        // scaleEe[k] accumulates the run's squared error when it is quantized with
                        // row k. estBuf keeps, for each sample, the nearest column in every row,
                        // so the chosen row's indices can be read back without quantizing again.
                        var scaleEe = new double[_bit6ScaleTypeConfig.MaxNumber];
                        for (int j = 0; j < flagData.Count; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            // Only the magnitude is coded: every sample of this run has the same
                            // sign (zeros count as positive in Preprocess), and the frame's Sign
                            // carries it, so no sign bit is stored.
                            var data = Math.Abs(EncodeDatas[rcount + sampleEchoCount + j] - 512);
                            var scaleData = new byte[_bit6ScaleTypeConfig.MaxNumber];
                            for (int k = 0; k < scaleEe.Length; k++)
                            {
                                var scale = GetScaleValue(data, k, _bit6ScaleTypeConfig);
                                scaleEe[k] += Math.Pow(data - _bit6ScaleTypeConfig.ScaleTable[k, scale], 2);
                                scaleData[k] = scale;
                            }
                            estBuf.Add(scaleData);
                        }

                        // Scale coding is chosen if any row stays under the threshold. With QIO on
                        // it is chosen for every non-empty run regardless of error, so these runs
                        // never become PCM.
                        if (scaleEe.Count(item => item < thEe) > 0)
                        {
                            type = true;
                        }

                        if (QioCoding && flagData.Count > 0)
                        {
                            type = true;
                        }

                        //标记多刻度码组编码
                        if (type)
                        {
                            // When several rows tie, the lowest row index is chosen.
                            scaleIndex = GetMinScaleIndex(scaleEe, _bit6ScaleTypeConfig);
                            //构造帧结构体
                            var frameData = new FrameData
                            {
                                DataList = new List<ushort>(),
                                ScaleCode = (byte)scaleIndex,
                                Sign = flagData.Sign
                            };
                            foreach (var t in estBuf)
                            {
                                frameData.DataList.Add(t[scaleIndex]);
                            }

                            tempFrameDatas[i].Add(frameData);
                            estBuf.Clear();
                        }
                        else
                        {
                            // PCM fallback: each sample is measured from 512, clamped and stored
                            // with bit 0 cleared. For example, 1100 gives 588, which is clamped to
                            // 510; 300 gives -212, kept as its ushort form.
                            var frameData = new FrameData
                            {
                                DataList = new List<ushort>(),
                                ScaleCode = (byte)scaleIndex,
                                Sign = SIGN_PCM
                            };
                            for (int k = 0; k < estBuf.Count; k++)
                            {
                                var sampleData = EncodeDatas[rcount + sampleEchoCount + k] - 512;
                                if (sampleData < ENCODE_LOWER_LIMIT)
                                {
                                    sampleData = ENCODE_LOWER_LIMIT;
                                }
                                if (sampleData > ENCODE_UPPER_LIMIT)
                                {
                                    sampleData = ENCODE_UPPER_LIMIT;
                                }
                                frameData.DataList.Add((ushort)(sampleData & 0xfffe));
                            }
                            tempFrameDatas[i].Add(frameData);
                            estBuf.Clear();
                        }
                        estBuf.Clear();
                    }
                    else
                    {
                        var thEe = 0d;
                        // The Bit5 path handles ExSound runs with the same threshold formula. The
                        // run is split while it is scanned, so one run can yield several ExSound
                        // frames and one-sample PCM frames.
                        thEe = Math.Floor((_bit5ScaleTypeConfig.FrameEELimit * flagData.MaxData + 1) * flagData.Count);//判断阈值


                        var scaleEe = new double[_bit5ScaleTypeConfig.MaxNumber];
                        for (int j = 0; j < flagData.Count; j++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            var sample = EncodeDatas[rcount + sampleEchoCount + j];
                            var data = Math.Abs(sample - 512);
                            var scaleData = new byte[_bit5ScaleTypeConfig.MaxNumber];
                            for (int k = 0; k < scaleEe.Length; k++)
                            {
                                // A sample of exactly 512 adds no error and stores column 0 with
                                // no sign bit in every row.
                                if (sample != 512)//512不编译
                                {
                                    var scale = GetScaleValue(data, k, _bit5ScaleTypeConfig);
                                    scaleEe[k] += Math.Pow(data - _bit5ScaleTypeConfig.ScaleTable[k, scale], 2);

                                    // Bit 4 (0x10) holds the sign, and bits 0-3 hold the column.
                                    // For example, column 3 of a sample above 512 is stored as
                                    // 0x13.
                                    if (sample >= 512)
                                    {
                                        scale |= 0x10;
                                    }
                                    scaleData[k] = scale;
                                }
                            }
                            estBuf.Add(scaleData);

                            // errorList counts the rows whose running error is still under the
                            // threshold after this sample.
                            var errorList = scaleEe.Count(item => item < thEe);
                            if (errorList > 0)
                            {
                                type = true;
                            }

                            // A frame is cut when every row has just gone over the threshold after
                            // at least one sample kept some row under it, or at the run's last
                            // sample. The cut frame includes the sample that pushed the rows over,
                            // uses the lowest-error row and resets the sums. For example, if
                            // samples 0-4 keep a row under and sample 5 pushes all rows over,
                            // samples 0-5 form one ExSound frame.
                            if ((errorList == 0 & type) || j == flagData.Count - 1)
                            {
                                var minScaleIndex = GetMinScaleIndex(scaleEe, _bit5ScaleTypeConfig);
                                //构造帧结构体
                                var frameData = new FrameData
                                {
                                    DataList = new List<ushort>(),
                                    ScaleCode = (byte)minScaleIndex,
                                    Sign = (int)EvDataType.ExSound
                                };
                                foreach (var t in estBuf)
                                {
                                    frameData.DataList.Add(t[minScaleIndex]);
                                }
                                tempFrameDatas[i].Add(frameData);

                                //清空临时多刻度码重新赋值
                                scaleEe = new double[_bit5ScaleTypeConfig.MaxNumber];
                                type = false;
                                estBuf.Clear();
                            }
                            else if (errorList == 0)
                            {
                                //构造帧结构体
                                var frameData = new FrameData
                                {
                                    DataList = new List<ushort>(),
                                    ScaleCode = (byte)scaleIndex,
                                    Sign = SIGN_PCM_SHORT
                                };
                                // This branch runs only when no row has been under the threshold
                                // since the last cut and none is now. That leaves exactly one
                                // sample in estBuf, so k + j addresses the current sample, which
                                // becomes a one-sample SIGN_PCM_SHORT frame.
                                for (int k = 0; k < estBuf.Count; k++)
                                {
                                    var sampleData = EncodeDatas[rcount + sampleEchoCount + k + j] - 512;
                                    if (sampleData < ENCODE_LOWER_LIMIT)
                                    {
                                        sampleData = ENCODE_LOWER_LIMIT;
                                    }
                                    if (sampleData > ENCODE_UPPER_LIMIT)
                                    {
                                        sampleData = ENCODE_UPPER_LIMIT;
                                    }
                                    frameData.DataList.Add((ushort)(sampleData & 0xfffe));
                                }

                                tempFrameDatas[i].Add(frameData);

                                scaleEe = new double[_bit5ScaleTypeConfig.MaxNumber];
                                type = false;
                                estBuf.Clear();
                            }
                        }
                        estBuf.Clear();
                    }
                    sampleEchoCount += flagData.Count;
                }
            });

            // MergeFrame starts at tempCount, so it only sees the frames just appended; ExSound
            // frames are never joined across a block boundary. frameDatas.Count is 0 only while
            // every block so far has produced no frames.
            for (int j = 0; j < count; j++)
            {
                var tempCount = frameDatas.Count;
                frameDatas.AddRange(tempFrameDatas[j]);
                if (frameDatas.Count == 0)
                {
                    continue;
                }
                MergeFrame(tempCount, frameDatas,cancellationToken);
            }
            return frameDatas;
        }

        /// <summary>
        /// Splits the block [startCount, startCount + length) into runs of consecutive samples with
        /// the same sign around 512. A run longer than singleSide gets Sign 0 or 1, and a shorter
        /// or equal run gets ExSound; MergeFlag then joins the ExSound runs. For any length of 2 or
        /// more the run Counts add up to length. A one-sample block yields no runs and so no
        /// frames.
        /// </summary>
        private IEnumerable<FlagData> Preprocess(int startCount, int length, int singleSide,CancellationToken cancellationToken)
        {
            var markFlags = new List<FlagData>();
            //初始化信号信息

            var positive = EncodeDatas[startCount] - 512;
            // Zero is mapped to 1, so the products below are never 0 and zero samples continue a
            // positive run.
            if (positive == 0)
            {
                positive = 1;
            }
            var tempCount = 1;
            // After the first run, temp is set to 0 or 1 directly, the values of Excitation and
            // NonExcitation, so long runs carry Sign 0 or 1. Compress treats any Sign ≥ 0 as over-limit.
            var temp = positive > 0 ? (int)EvDataType.Excitation : (int)EvDataType.NonExcitation;
            var frameMax = 0;

            for (int i = 1; i < length; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var negative = EncodeDatas[startCount + i] - 512;
                if (negative == 0)
                {
                    negative = 1;
                }
                // result is negative exactly when this sample's sign differs from the previous
                // one, which closes the current run.
                var result = negative * positive;
                // frameMax is the largest magnitude since the last boundary and becomes the run's
                // MaxData, which scales the threshold in Compress.
                if (Math.Abs(negative) > frameMax)
                {
                    frameMax = Math.Abs(negative);
                }
                // At the last index the run is always closed. If the sign continues, the last
                // sample joins the run; otherwise it follows as a separate one-sample run.
                if (result >= 0 && i != length - 1)
                {
                    tempCount++;
                }
                else
                {
                    if (i == length - 1)//到达数组末尾
                    {
                        if (result > 0)
                        {
                            tempCount++;
                        }
                    }
                    // With singleSide 9, for example, a 10-sample run keeps temp as its Sign and a
                    // 9-sample run becomes ExSound.
                    markFlags.Add(new FlagData
                    {
                        Sign = tempCount > singleSide ? temp : (int)EvDataType.ExSound,
                        Count = tempCount,
                        MaxData = frameMax
                    });
                    if (i == length - 1)
                    {
                        if (result <= 0)
                        {
                            // The trailing one-sample run takes 0 or 1 from the previous sample's
                            // sign. MergeFlag then turns it into ExSound, because a Count of 1 is
                            // below every limit in SingleSideLimit.
                            markFlags.Add(new FlagData
                            {
                                Sign = positive > 0 ? 0 : 1,
                                Count = 1,
                                MaxData = Math.Abs(negative)
                            });
                            temp = positive > 0 ? 0 : 1;

                        }
                    }
                    else
                    {
                        // temp for the next run comes from the sign of the run just closed: 0
                        // after a positive run and 1 after a negative one, since positive still
                        // holds that run's last sample here.
                        temp = positive > 0 ? 0 : 1;
                    }

                    tempCount = 1;
                    frameMax = 0;
                }
                //0数据不做突变判断
                if (negative != 0)
                {
                    positive = negative;
                }
            }
            if (markFlags.Count != 0)
            {
                MergeFlag(markFlags, singleSide,cancellationToken);
            }

            return markFlags;
        }


        /// <summary>
        /// First marks runs shorter than singleSideTh as ExSound unless their Sign is -1. It then
        /// folds each following ExSound run into the current one, summing Count and keeping the
        /// larger MaxData. The while test stops before the final element, so the last run keeps its
        /// own entry. For example, ExSound runs of 3, 2 and 4 samples followed by one more run
        /// become a single ExSound run of 9.
        /// </summary>
        private void MergeFlag(IList<FlagData> flagDatas, int singleSideTh, CancellationToken cancellationToken)
        {
            Parallel.ForEach(flagDatas, flagData =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (flagData.Count < singleSideTh && flagData.Sign != -1)
                {
                    flagData.Sign = (int)EvDataType.ExSound;
                }
            });
            for (int i = 0; i < flagDatas.Count - 1; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var temp = flagDatas[i].Sign;
                while (temp == (int)EvDataType.ExSound && (i + 1 < flagDatas.Count - 1 && flagDatas[i + 1].Sign == temp))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    flagDatas[i].Count += flagDatas[i + 1].Count;
                    if (flagDatas[i].MaxData < flagDatas[i + 1].MaxData)
                    {
                        flagDatas[i].MaxData = flagDatas[i + 1].MaxData;
                    }
                    flagDatas.RemoveAt(i + 1);
                }
            }
        }

        /// <summary>
        /// From start on, each following ExSound frame with the same ScaleCode is appended to the
        /// current ExSound frame and removed, so the joined samples share one header in
        /// CreateBinData. The last frame in the list is never absorbed.
        /// </summary>
        private void MergeFrame(int start, IList<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            for (int j = start; j < frameDatas.Count - 1; j++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (frameDatas[j].Sign != (int)EvDataType.ExSound)
                {
                    continue;
                }

                while (frameDatas[j + 1].Sign == (int)EvDataType.ExSound && (j + 1 < frameDatas.Count - 1 && frameDatas[j + 1].ScaleCode == frameDatas[j].ScaleCode))
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    frameDatas[j].DataList.AddRange(frameDatas[j + 1].DataList);
                    frameDatas.RemoveAt(j + 1);
                }
            }
        }

        #region 查找函数

        /// <summary>
        /// Returns the column in row index whose level is nearest to data, with ties going to the
        /// lower column. Values above the row's last level map to the last column. The scan stops
        /// once the distance starts to grow, which relies on each row rising from left to right.
        /// For example, on Bit5 row 0, data 5 gives column 3 (level 4), since columns 3 and 4 are
        /// both 1 away, and data 30 gives column 15.
        /// </summary>
        private byte GetScaleValue(int data, int index, ScaleTypeConfig scaleTypeConfig)
        {
            int temp = int.MaxValue;
            int value = int.MaxValue;
            byte scale = 0;

            if (data > scaleTypeConfig.ScaleTable[index, scaleTypeConfig.MaxCounter - 1])
            {
                scale = (byte)(scaleTypeConfig.MaxCounter - 1);
            }
            else
            {
                for (int i = 0; i < scaleTypeConfig.MaxCounter; i++)
                {
                    int temp1 = Math.Abs(data - scaleTypeConfig.ScaleTable[index, i]);
                    if (temp1 > value)
                    {
                        break;
                    }
                    if (temp1 < temp)
                    {
                        temp = temp1;
                        scale = (byte)i;
                    }
                    value = temp1;
                }
            }
            return scale;
        }

        /// <summary>
        /// Both branches return the lowest index among equal minima: the Bit5 scan runs forward
        /// with a strict test, and the other scan runs backward with &lt;=. An empty list returns
        /// 0.
        /// </summary>
        private int GetMinScaleIndex(IList<double> scaleEe, ScaleTypeConfig scaleTypeConfig)
        {
            var minEe = double.MaxValue;
            int index = 0;
            if (scaleTypeConfig.ScaleType == ScaleType.Bit5)
            {
                for (int i = 0; i < scaleEe.Count; i++)
                {
                    if (scaleEe[i] < minEe)
                    {
                        index = i;
                        minEe = scaleEe[i];
                    }
                }
            }
            else
            {
                for (int i = scaleEe.Count - 1; i >= 0; i--)
                {
                    if (scaleEe[i] <= minEe)
                    {
                        index = i;
                        minEe = scaleEe[i];
                    }

                }
            }

            return index;
        }

        /// <summary>
        /// Picks the first SampleRateType value at or above SampleRate; GetEnumValues lists these
        /// positive values in ascending order. Rates above 17000 fall through to K17. For example,
        /// 11025 maps to K12, 16000 to K15 and 22050 to K17.
        /// </summary>
        private int GetSingleSide(VoiceEncodingFactor factor)
        {
            foreach (SampleRateType sampleRateType in
                typeof(SampleRateType).GetEnumValues().Cast<SampleRateType>().
                    Where(type => SampleRate <= (int)type))
            {
                return SingleSideLimit[sampleRateType][factor];
            }
            return SingleSideLimit[SampleRateType.K17][factor];
        }
        #endregion

        #region 输出QIO编码
        /// <summary>
        /// Builds one QIO code, or SignQIO.Default, per sample position from the seven Syncs
        /// channels. Each channel's level sequence is doubled and smoothed, then turned into
        /// per-position codes that mark where on and off phases start, with 0xff elsewhere.
        /// Channels 0-2 and 3-5 are ORed into two groups, channel 6 forms a third, and the three
        /// groups are interleaved into one list.
        /// </summary>
        private List<byte> GetQioVoiceEncode(QIoType qIoType)
        {
            List<byte>[] syncDatas = new List<byte>[7];
            List<byte>[] pioDatas = new List<byte>[7];
            for (int i = 0; i < 7; i++)
            {
                syncDatas[i] = new List<byte>();
                pioDatas[i] = new List<byte>();
            }
            Parallel.For(0, 7, i =>
            {
                var key = i;

                // A key missing from Syncs gives an all-zero channel of Syncs[0]'s length, so
                // Syncs must contain key 0.
                var cSyncData = Syncs.ContainsKey(key) ? new byte[Syncs[key].Count] : new byte[Syncs[0].Count];
                if (Syncs.ContainsKey(key))
                {
                    Syncs[key].CopyTo(cSyncData);
                }

                syncDatas[key] = new List<byte>(cSyncData);
                // An odd length is padded by repeating the last value.
                if (syncDatas[key].Count % 2 != 0)
                {
                    syncDatas[key].Add(syncDatas[key][syncDatas[key].Count - 1]);
                }

                // Doubling makes every level even, so a one-step change becomes a difference of 2
                // whose midpoint is the odd value between them.
                Parallel.For(0, syncDatas[key].Count, j =>
                {
                    syncDatas[key][j] = (byte)(syncDatas[key][j] * 2);
                });

                //过比特抑制：变化不超过±2
                var repeatCount = 1;
                var pre = syncDatas[key][0];
                var repeatIndex = 0;

                // This pass smooths changes of exactly 2; other changes pass through unchanged.
                // pre is the held value, and repeatIndex and repeatCount give the start and length
                // of its run.
                for (int j = 1; j < syncDatas[key].Count; j++)
                {
                    var cur = syncDatas[key][j];
                    if (pre == cur)
                    {
                        repeatCount++;
                        continue;
                    }
                    //判断是否突变
                    var isSql = false;
                    // isSql is true when the next different value reverses the change: a rise
                    // followed by a lower value, or a fall followed by a higher one. If no
                    // different value lies ahead, it stays false.
                    for (int k = j + 1; k < syncDatas[key].Count; k++)
                    {
                        if (syncDatas[key][k] != cur)
                        {
                            isSql = pre < cur ? syncDatas[key][k] <= cur : syncDatas[key][k] > cur;
                            break;
                        }
                    }

                    //非突变信息
                    if (!isSql)
                    {
                        byte temp = 0;
                        if (repeatCount > 1)
                        {
                            // After a held value, a monotonic step gives the second half of the
                            // held run the midpoint. For example, 10 at indices 0-3 followed by 12
                            // at index 4 sets indices 2 and 3 to 11.
                            if ((pre - cur) * (pre - cur) == 4)
                            {
                                temp = (byte)((pre + cur) >> 1);
                                // Midpoints of 1 and 199 snap to 0 and 200, keeping the extremes
                                // exact for the PIO pass, which treats 0 and 200 specially. For
                                // example, 0 followed by 2 gives 0.
                                if (temp == 1)
                                {
                                    temp--;
                                }
                                else if (temp == 199)
                                {
                                    temp++;
                                }
                                for (int k = repeatIndex + (repeatCount >> 1); k < j; k++)
                                {
                                    syncDatas[key][k] = temp;
                                }
                            }
                        }
                        else
                        {
                            // After a single value, the length count of the new value's run
                            // decides. A run of 2 turns its first element into the midpoint. A
                            // longer run turns its first count/3 elements into it and skips them.
                            // A run of 1 is left as it is. For example, 10 followed by six 12s
                            // sets the first two 12s to 11.
                            if ((pre - cur) * (pre - cur) == 4)
                            {
                                var count = 1;
                                for (int k = j + 1; k < syncDatas[key].Count; k++)
                                {
                                    if (syncDatas[key][k] != cur)
                                    {
                                        break;
                                    }
                                    count++;
                                }

                                if (count >= 2)
                                {
                                    temp = (byte)((pre + cur) >> 1);
                                    if (temp == 1)
                                    {
                                        temp--;
                                    }

                                    else if (temp == 199)
                                    {
                                        temp++;
                                    }
                                }
                                if (count > 2)
                                {
                                    for (int k = j; k < j + count / 3; k++)
                                    {
                                        syncDatas[key][k] = temp;
                                    }
                                    j += count / 3;
                                }
                                else if (count == 2)
                                {
                                    syncDatas[key][j] = temp;
                                    j++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A reversing step of 2 turns the whole run of the new value into the
                        // midpoint and skips it, flattening a one-step spike or notch. For
                        // example, 10, 12, 12, 10 becomes 10, 11, 11, 10.
                        if ((pre - cur) * (pre - cur) == 4)
                        {
                            var count = 1;
                            for (int k = j + 1; k < syncDatas[key].Count; k++)
                            {
                                if (syncDatas[key][k] != cur)
                                {
                                    break;
                                }
                                count++;
                            }
                            var temp = (byte)((pre + cur) >> 1);
                            if (temp == 1)
                            {
                                temp--;
                            }

                            else if (temp == 199)
                            {
                                temp++;
                            }
                            for (int k = j; k < j + count; k++)
                            {
                                syncDatas[key][k] = temp;
                            }
                            j += count;
                        }
                    }


                    // pre is re-read at the possibly advanced j, so the next comparison starts
                    // from the first value past the changed ones.
                    pre = syncDatas[key][j];
                    repeatIndex = j;
                    repeatCount = 1;
                }


                // end leaves out the last three positions. The loop covers positions 1 to end+1,
                // and position 0 is the leading 0xff.
                var end = syncDatas[key].Count - 3;
                pioDatas[key] = new List<byte> { 0xff };
                var lastIndex = 1;
                var encodeRate = Syncs.ContainsKey(key) ? Syncs[key].Rate : Syncs[0].Rate;
                for (int j = 1; j < end + 2; j++)
                {
                    // A segment ends where the value changes or at end+1; positions lastIndex..j
                    // share one level. onRate and offRate split encodeRate by level/200. For
                    // example, with encodeRate 10, level 100 gives 5 on and 5 off positions, and
                    // level 200 gives 10 and 0.
                    if (syncDatas[key][j] != syncDatas[key][j + 1] || j == end + 1)
                    {
                        var onRate = encodeRate * syncDatas[key][j] / 200;
                        var offRate = encodeRate - onRate;
                        if (offRate <= 0)
                        {
                            offRate = 0;
                        }
                        var isSql = false;

                        int k;
                        // A segment that is fully on or fully off gets one code at its first
                        // position, the off code when onRate is 0 and the on code otherwise, and
                        // 0xff for the rest.
                        if (onRate == 0 || offRate == 0)
                        {
                            for (int l = lastIndex; l < j + 1; l++)
                            {
                                byte pioData;
                                if (l != lastIndex)
                                {
                                    pioData = 0xff;
                                }
                                else if (key >= 6)
                                {
                                    // Channel 6 uses HalfFm (0xC) for on and Fm (0xD) for off.
                                    // Channels 0-5 use 0 for on and 1 << (key % 3), that is 1, 2
                                    // or 4, for off, so the three channels of a group occupy
                                    // distinct bits.
                                    pioData = (byte)(onRate == 0 ? SignalType.Fm : SignalType.HalfFm);
                                }
                                else
                                {
                                    pioData = (byte)(onRate == 0 ? 1 << key % 3 : 0);
                                }
                                pioDatas[key].Add(pioData);

                            }
                            k = j + 1;
                        }
                        else
                        {
                            // Otherwise whole on/off cycles are written from lastIndex, with each
                            // phase's first position carrying its code and the rest 0xff. A cycle
                            // that runs past j is finished into the next segment. If the value
                            // ahead changes to 0 or 200, isSql stops the cycle at that position
                            // and ends the segment there.
                            k = lastIndex;
                            while (k < j + 1)
                            {
                                // Both phase loops stop at end+1, so without this step k would
                                // never advance at the final position and the while would not end.
                                if (k == end + 1 && k == j)
                                {
                                    pioDatas[key].Add(0xff);
                                    k++;
                                }
                                //驻留bit等于0状态
                                for (int l = 0; k < end + 1 && l < onRate; l++, k++)
                                {
                                    var pioData = (byte)(l != 0 ? 0xff : key < 6 ? 0 : (int)SignalType.HalfFm);

                                    if (k < j + 1)
                                    {
                                        pioDatas[key].Add(pioData);
                                    }
                                    else
                                    {
                                        if (syncDatas[key][j + 1] != syncDatas[key][k + 1])
                                        {
                                            if (syncDatas[key][k + 1] == 0 || syncDatas[key][k + 1] == 200)
                                            {
                                                isSql = true;
                                            }
                                        }
                                        pioDatas[key].Add(pioData);
                                        if (isSql)
                                        {
                                            k++;
                                            break;
                                        }
                                    }
                                }
                                if (isSql)
                                {
                                    break;
                                }

                                //驻留bit等于1状态
                                for (int l = 0; k < end + 1 && l < offRate; l++, k++)
                                {
                                    var pioData = (byte)(l != 0 ? 0xff : key < 6 ? 1 << key % 3 : (int)SignalType.Fm);
                                    if (k < j + 1)
                                    {
                                        pioDatas[key].Add(pioData);
                                    }
                                    else
                                    {
                                        if (syncDatas[key][j + 1] != syncDatas[key][k + 1])
                                        {
                                            if (syncDatas[key][k + 1] == 0 || syncDatas[key][k + 1] == 200)
                                            {
                                                isSql = true;
                                            }
                                        }
                                        pioDatas[key].Add(pioData);
                                        if (isSql)
                                        {
                                            k++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // The next segment starts where writing stopped, which can be past j when
                        // a cycle was finished into it. j is set so that the loop's increment
                        // lands on lastIndex.
                        lastIndex = k;
                        j = lastIndex - 1;
                    }
                }
                if (pioDatas[key].Count < syncDatas[key].Count)
                {
                    var pad = syncDatas[key].Count - pioDatas[key].Count;
                    for (int j = 0; j < pad; j++)
                    {
                        pioDatas[key].Add(0xff);
                    }
                }
            });

            //组合编码
            List<byte>[] pioDataGroups = new List<byte>[3];

            for (int j = 0; j < pioDataGroups.Length; j++)
            {
                pioDataGroups[j] = new List<byte> { 0xff };
            }

            // Groups 0 and 1 combine channels 0-2 and 3-5, and group indices line up with
            // positions. preSyncs holds each channel's latest non-0xff code. A position where any
            // of the three channels has a code gets the OR of all three latest codes; a position
            // where none has one gets 0xff. For example, latest codes 1, 0 and 4 give 5.
            Parallel.For(0, 2, index =>
            {
                var preSyncs = new byte[]
                {
                    pioDatas[index * 3][1], pioDatas[index * 3 + 1][1], pioDatas[index * 3 + 2][1]
                };
                pioDataGroups[index].Add(preSyncs.Aggregate((byte)0, (current, preSyn) => (byte)(current | preSyn)));
                var end = syncDatas[index * 3].Count - 3;

                for (int j = 2; j < end; j++)
                {
                    byte temp;
                    if (pioDatas[index * 3][j] == 0xff && pioDatas[index * 3 + 1][j] == 0xff && pioDatas[index * 3 + 2][j] == 0xff)
                    {
                        temp = 0xff;
                    }
                    else
                    {
                        for (int i = 0; i < preSyncs.Length; i++)
                        {
                            if (pioDatas[index * 3 + i][j] != 0xff)
                            {
                                preSyncs[i] = pioDatas[index * 3 + i][j];
                            }
                        }
                        temp = preSyncs.Aggregate((byte)0, (current, preSyn) => (byte)(current | preSyn));
                    }
                    pioDataGroups[index].Add(temp);
                }

                var pad = syncDatas[index * 3].Count - pioDataGroups[index].Count;
                for (int j = 0; j < pad; j++)
                {
                    pioDataGroups[index].Add(0xff);
                }
            });


            //FM码拷贝
            for (int i = 1; i < syncDatas[6].Count - 3; i++)
            {
                // Group 2 copies channel 6 positions 1 to Count-4 after its leading 0xff, then
                // pads with 0xff.
                pioDataGroups[pioDataGroups.Length - 1].Add(pioDatas[6][i]);
            }
            var len = syncDatas[6].Count - pioDataGroups[pioDataGroups.Length - 1].Count;
            for (int i = 0; i < len; i++)
            {
                pioDataGroups[pioDataGroups.Length - 1].Add(0xff);
            }

            // With QIoType.First, group 1 is blanked, so channels 3-5 contribute nothing.
            if (qIoType == QIoType.First)
            {
                for (int i = 0; i < pioDatas[1].Count; i++)
                {
                    pioDataGroups[1][i] = (byte)SignQIO.Default;
                }
            }

            List<byte> temps = new List<byte>();


            int count = 0;
            // The offsets keep the groups apart in the output. Group 0 codes stay in 0-7, group 1
            // codes gain 8, and channel 6 codes gain 16, so Fm 0xD becomes 0x1D.
            var signalOffs = new byte[] { 0, (byte)SignalType.GroupPioS1, (byte)SignalType.GroupPioS2 };
            // Emits entries for each position of channel 0. A position with several codes emits
            // all of them, and count records the surplus. Later empty positions absorb the surplus
            // by emitting nothing, so the total catches up with the position count. For example, a
            // position with codes from groups 0 and 2 followed by an empty position gives two
            // entries for those two positions.
            for (int i = 0; i < syncDatas[0].Count; i++)
            {
                List<byte> preTemps = new List<byte>();
                for (int j = 0; j < pioDataGroups.Length; j++)
                {
                    if (pioDataGroups[j][i] != (byte)SignQIO.Default)
                    {
                        preTemps.Add((byte)(pioDataGroups[j][i] + signalOffs[j]));
                    }
                }

                if (preTemps.Count == 0)
                {
                    if (count > 0)
                    {
                        count--;
                    }
                    else
                    {
                        temps.Add((byte)SignQIO.Default);
                    }
                }
                else
                {
                    temps.AddRange(preTemps);
                    count += preTemps.Count - 1;
                }
            }
            return temps;
        }
        #endregion

        #region 刻度表

        /// <summary>
        /// Bit5 levels: 32 rows of 16 levels, each row starting at 0. The scale code picks the row,
        /// GetScaleValue picks the column, and frames store that column index.
        /// </summary>
        private static readonly ushort[,] Bit5ScaleTable = new ushort[,]
        {
            {0, 1, 3, 4, 6, 8, 9, 11, 12, 14, 16, 17, 19, 20, 22, 24},
            {0, 2, 4, 7, 9, 12, 14, 16, 19, 21, 24, 26, 28, 31, 33, 36},
            {0, 3, 6, 8, 12, 15, 18, 22, 25, 28, 32, 35, 38, 42, 46, 49},
            {0, 3, 6, 10, 14, 18, 21, 25, 30, 34, 39, 43, 48, 53, 58, 64},
            {0, 4, 7, 12, 16, 21, 26, 31, 36, 42, 47, 53, 60, 66, 72, 80},
            {0, 4, 8, 13, 17, 23, 28, 33, 40, 46, 54, 61, 68, 77, 86, 96},
            {0, 5, 10, 16, 21, 28, 34, 41, 48, 56, 64, 73, 81, 91, 101, 112},
            {0, 5, 12, 17, 24, 31, 39, 46, 55, 63, 73, 82, 93, 103, 115, 128},
            {0, 5, 12, 18, 25, 33, 40, 49, 58, 68, 79, 89, 102, 114, 129, 144},
            {0, 6, 13, 20, 28, 36, 45, 54, 65, 76, 87, 100, 114, 127, 143, 160},
            {0, 6, 14, 22, 30, 39, 49, 59, 70, 82, 95, 110, 123, 140, 157, 176},
            {0, 7, 15, 24, 34, 44, 54, 65, 78, 91, 105, 119, 136, 153, 172, 192},
            {0, 7, 16, 25, 35, 46, 57, 70, 82, 96, 112, 128, 146, 165, 186, 208},
            {0, 8, 17, 27, 37, 48, 61, 74, 88, 103, 120, 138, 157, 178, 200, 224},
            {0, 9, 18, 28, 39, 51, 64, 78, 93, 109, 127, 146, 167, 189, 214, 240},
            {0, 9, 19, 29, 41, 53, 67, 82, 98, 115, 134, 154, 176, 200, 226, 256},
            {0, 10, 20, 31, 43, 57, 71, 86, 104, 123, 143, 164, 188, 213, 240, 270},
            {0, 10, 21, 33, 46, 60, 76, 92, 110, 129, 151, 174, 199, 226, 255, 288},
            {0, 11, 22, 35, 49, 64, 79, 97, 116, 137, 159, 183, 210, 238, 269, 302},
            {0, 11, 23, 37, 51, 67, 84, 102, 122, 145, 168, 193, 222, 251, 283, 320},
            {0, 11, 24, 38, 52, 68, 86, 105, 126, 149, 173, 201, 230, 263, 297, 334},
            {0, 12, 25, 39, 55, 72, 90, 111, 132, 156, 182, 211, 241, 275, 311, 352},
            {0, 12, 26, 40, 57, 74, 94, 114, 137, 162, 189, 218, 251, 286, 325, 366},
            {0, 13, 27, 43, 60, 79, 98, 121, 144, 170, 199, 229, 264, 299, 340, 384},
            {0, 13, 28, 44, 62, 82, 102, 125, 150, 177, 207, 239, 273, 312, 354, 398},
            {0, 14, 30, 47, 65, 85, 107, 131, 156, 184, 215, 249, 285, 325, 368, 416},
            {0, 15, 32, 50, 69, 90, 113, 138, 165, 195, 226, 261, 298, 339, 384, 430},
            {0, 16, 34, 54, 75, 97, 122, 148, 176, 206, 239, 275, 314, 355, 400, 448},
            {0, 17, 36, 56, 78, 102, 128, 155, 184, 216, 250, 287, 326, 369, 415, 462},
            {0, 18, 38, 59, 82, 106, 132, 161, 191, 224, 259, 297, 338, 382, 429, 480},
            {0, 19, 40, 62, 86, 111, 139, 168, 200, 233, 269, 307, 349, 393, 441, 490},
            {0, 20, 42, 65, 90, 117, 146, 176, 208, 243, 280, 320, 362, 408, 456, 506}
        };

        /// <summary>
        /// Bit6 levels: 32 rows of 31 levels in the same arrangement, used for the long same-sign
        /// runs.
        /// </summary>
        private static readonly ushort[,] Bit6ScaleTable = new ushort[,]
        {
            {0, 1, 2, 4, 5, 6, 8, 9, 10, 12, 13, 14, 16, 17, 18, 20, 21, 22, 24, 25, 26, 28, 29, 30, 32, 33, 34, 36, 37, 38, 40},
            {0, 1, 3, 4, 6, 8, 9, 11, 12, 14, 15, 16, 18, 19, 21, 23, 24, 26, 27, 29, 31, 33, 35, 36, 38, 40, 41, 43, 44, 46, 48},
            {0, 1, 3, 5, 6, 8, 10, 12, 13, 15, 17, 19, 21, 23, 25, 27, 28, 30, 32, 34, 36, 38, 40, 41, 43, 45, 47, 50, 52, 54, 56},
            {0, 2, 3, 5, 6, 8, 10, 12, 14, 16, 18, 20, 21, 23, 25, 28, 30, 32, 34, 36, 39, 41, 43, 46, 48, 51, 53, 55, 58, 60, 64},
            {0, 1, 4, 6, 7, 10, 12, 14, 16, 18, 20, 23, 26, 27, 30, 33, 35, 38, 41, 43, 47, 50, 52, 56, 59, 62, 65, 69, 72, 76, 80},
            {0, 2, 4, 6, 8, 11, 13, 15, 17, 20, 23, 25, 28, 31, 33, 37, 40, 43, 46, 49, 54, 57, 61, 64, 68, 73, 77, 81, 86, 90, 96},
            {0, 2, 5, 8, 10, 13, 16, 20, 22, 25, 29, 32, 35, 39, 43, 46, 49, 53, 58, 61, 65, 69, 74, 78, 82, 87, 92, 96, 101, 107, 112},
            {0, 2, 5, 7, 11, 14, 16, 19, 23, 26, 29, 33, 37, 41, 44, 49, 53, 57, 61, 66, 71, 75, 80, 86, 91, 96, 102, 109, 114, 120, 128},
            {0, 3, 6, 10, 13, 17, 20, 24, 28, 32, 36, 40, 44, 49, 53, 58, 62, 67, 72, 78, 83, 87, 93, 99, 105, 111, 117, 123, 130, 137, 144},
            {0, 3, 7, 11, 14, 18, 22, 26, 30, 35, 39, 43, 49, 53, 58, 64, 69, 74, 80, 85, 91, 97, 103, 109, 117, 123, 129, 137, 144, 151, 160},
            {0, 3, 7, 11, 15, 19, 23, 27, 31, 36, 41, 46, 51, 56, 62, 67, 72, 78, 85, 91, 98, 104, 112, 118, 125, 133, 141, 149, 158, 167, 176},
            {0, 4, 7, 12, 16, 21, 25, 29, 35, 39, 45, 50, 55, 61, 67, 73, 79, 85, 93, 99, 107, 114, 121, 129, 137, 146, 154, 162, 172, 181, 192},
            {0, 3, 7, 12, 16, 20, 25, 30, 35, 40, 46, 51, 57, 63, 70, 76, 82, 89, 96, 104, 112, 120, 128, 137, 146, 155, 165, 175, 186, 197, 208},
            {0, 4, 8, 12, 17, 22, 26, 32, 36, 42, 48, 54, 60, 67, 73, 80, 87, 94, 102, 110, 119, 127, 137, 146, 156, 166, 177, 187, 200, 211, 224},
            {0, 4, 9, 13, 18, 23, 28, 34, 39, 45, 51, 57, 64, 71, 78, 85, 93, 101, 109, 118, 127, 136, 146, 156, 167, 178, 189, 201, 214, 227, 240},
            {0, 4, 9, 14, 19, 24, 29, 35, 41, 47, 53, 60, 67, 74, 82, 90, 98, 107, 115, 125, 134, 144, 154, 166, 176, 189, 200, 214, 226, 241, 256},
            {0, 5, 10, 15, 20, 25, 31, 37, 43, 50, 57, 64, 71, 79, 86, 95, 104, 113, 123, 132, 143, 153, 164, 176, 188, 200, 213, 226, 240, 255, 270},
            {0, 5, 10, 15, 21, 27, 33, 40, 46, 53, 61, 68, 76, 83, 92, 101, 110, 120, 129, 140, 152, 162, 174, 186, 199, 213, 226, 241, 255, 271, 288},
            {0, 5, 11, 16, 22, 28, 35, 41, 49, 56, 64, 71, 79, 88, 97, 106, 116, 126, 137, 148, 159, 171, 183, 197, 210, 224, 238, 253, 269, 285, 302},
            {0, 5, 11, 17, 23, 30, 37, 44, 51, 59, 67, 75, 84, 93, 102, 113, 122, 133, 145, 155, 168, 181, 193, 207, 222, 235, 251, 268, 283, 301, 320},
            {0, 6, 11, 18, 24, 31, 38, 45, 53, 61, 69, 78, 87, 96, 106, 116, 128, 139, 150, 162, 174, 188, 202, 216, 231, 246, 263, 280, 297, 315, 334},
            {0, 6, 12, 18, 25, 32, 39, 47, 55, 63, 72, 81, 90, 100, 111, 121, 132, 144, 156, 168, 182, 196, 211, 225, 241, 258, 275, 292, 311, 331, 352},
            {0, 6, 12, 18, 26, 33, 40, 47, 56, 64, 73, 82, 93, 103, 113, 124, 136, 148, 161, 175, 188, 202, 217, 234, 250, 267, 285, 305, 325, 345, 366},
            {0, 6, 13, 20, 27, 35, 43, 51, 60, 69, 79, 88, 98, 109, 121, 133, 144, 157, 170, 185, 199, 213, 229, 246, 264, 282, 299, 319, 340, 361, 384},
            {0, 7, 13, 20, 28, 36, 44, 53, 62, 71, 82, 92, 102, 114, 125, 137, 150, 163, 177, 192, 207, 222, 239, 256, 273, 293, 312, 332, 354, 376, 398},
            {0, 7, 14, 22, 30, 38, 47, 56, 65, 74, 85, 95, 107, 119, 131, 144, 156, 170, 184, 200, 215, 232, 249, 266, 285, 304, 325, 346, 368, 392, 416},
            {0, 7, 15, 23, 32, 40, 50, 59, 69, 79, 90, 102, 113, 126, 138, 151, 165, 179, 195, 210, 226, 243, 261, 280, 298, 318, 339, 360, 384, 407, 430},
            {0, 8, 16, 25, 34, 43, 53, 63, 74, 85, 96, 108, 120, 133, 147, 161, 174, 189, 205, 221, 238, 255, 274, 293, 312, 333, 354, 376, 399, 423, 448},
            {0, 8, 17, 27, 36, 46, 56, 68, 78, 90, 102, 115, 128, 141, 155, 169, 184, 199, 216, 232, 250, 268, 287, 306, 326, 347, 369, 391, 415, 438, 462},
            {0, 9, 19, 29, 39, 49, 60, 72, 84, 96, 108, 121, 135, 149, 164, 179, 194, 210, 227, 244, 262, 281, 300, 320, 340, 362, 384, 406, 430, 455, 480},
            {0, 9, 20, 30, 41, 52, 64, 76, 88, 101, 114, 127, 142, 156, 172, 187, 203, 220, 237, 255, 273, 293, 312, 333, 353, 375, 397, 421, 444, 470, 494},
            {0, 10, 21, 32, 43, 55, 67, 80, 92, 106, 119, 134, 148, 163, 179, 196, 213, 230, 248, 266, 285, 304, 324, 345, 367, 389, 411, 435, 459, 485, 510}
        };

        /// <summary>
        /// Keyed by ScaleType and passed to both ScaleTypeConfig instances in the constructor.
        /// </summary>
        internal static readonly Dictionary<ScaleType, ushort[,]> Scale = new Dictionary<ScaleType, ushort[,]>
        {
            { ScaleType.Bit5, Bit5ScaleTable },
            { ScaleType.Bit6, Bit6ScaleTable }
        };

        #endregion

        /// <summary>
        /// The bucket bounds are the member values, not the names: K13 holds 14000 and K15 holds
        /// 16000, and GetSingleSide compares SampleRate against these values.
        /// </summary>
        private enum SampleRateType
        {
            K08 = 8000,
            K12 = 12000,
            K13 = 14000,
            K15 = 16000,
            K17 = 17000
        }
    }
}
