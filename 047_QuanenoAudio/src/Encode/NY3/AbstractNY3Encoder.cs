/*
 * Turns the decoded samples of an audio source into two unsigned quantized sample lists, choosing
 * the conversion by chip series, and leaves the actual compression to subclasses through
 * CompressData. All state is set once in the constructor. It records whether the source is
 * Telrevan-type, keeps the sync table and sample rate, then runs the conversion registered for the
 * series and stores its two lists. Subclasses read EncodeDatas and SourceDatas, and they may clear
 * EnableQio, which QioCoding combines with the source type.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.Audio.Encode.NY3
{
	/// <summary>
	/// Encode抽象クラス
	/// </summary>
	public abstract class AbstractNY3Encoder
    {

		/// <summary>
		/// 圧縮データを生成する
		/// </summary>
		/// <param name="cancellationToken">キャンセルトークン</param>
		/// <returns>圧縮データ</returns>
		internal abstract CompressDataResult CompressData(VoiceEncodingFactor factor = VoiceEncodingFactor.Factor6, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, IProgressHandler handler = null, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// EncodeData　
		/// 0～65535で量子化したデータ
		/// </summary>
		public List<ushort> EncodeDatas
        {
            // Set only by the constructor. For the 6-bit series it holds the reduced 6-bit codes.
            // For every other registered series it holds the same values as SourceDatas, in a
            // separate list. It is empty when the series has no registered conversion.
            get;
        }

        /// <summary>
        /// SourceData　
        /// 0～65535で量子化したデータ
        /// </summary>
        public List<ushort> SourceDatas
        {
            // Also set only by the constructor. For the 6-bit series it keeps the intermediate
            // 8-bit values; otherwise it matches EncodeDatas entry for entry.
            get;
        }

        /// <summary>
        /// Nyq形式のWAVファイルかどうか
        /// </summary>
        protected bool IsTelrevanType
        {
            // True only when the source's FileType is TelrevanWav, and it also decides whether
            // Syncs is assigned.
            get;
        }

        /// <summary>
        /// Nyqのシンク情報　IsTelrevanTypeがfalseの場合、Nullを返す
        /// </summary>
        public ObservableDictionary<int, TelrevanSync> Syncs
        {
            get;
        }

        /// <summary>
        /// サンプルレート
        /// </summary>
        public int SampleRate
        {
            get;
        }
        /// <summary>
        /// Readable only inside this class, through QioCoding. The constructor sets it to true
        /// before any subclass constructor body runs, so a subclass that sets it to false there
        /// keeps that value.
        /// </summary>
        protected bool EnableQio { private get; set; }
        /// <summary>
        /// Qioカスタムクラスの使用するかどうか
        /// </summary>
        protected bool QioCoding
        {
            get
            {
                // Both the caller's switch and a Telrevan-type source are required, so turning
                // EnableQio on has no effect for plain WAV input.
                return EnableQio && IsTelrevanType;
            }
        }

        /// <summary>
        /// The series selects the sample conversion. A series without a registered conversion gives
        /// two empty lists rather than an error.
        /// </summary>
        internal AbstractNY3Encoder(EncodeAudioSource wavInfo, ChipSeries series)
        {
            EnableQio = true;
            IsTelrevanType = wavInfo.FileType == FileType.TelrevanWav;
            
            // Syncs is assigned only for Telrevan-type WAV input and stays null otherwise.
            if (IsTelrevanType)
            {
                Syncs = wavInfo.Syncs;
            }

            SampleRate = wavInfo.Format.SamplesPerSecond;


            // The dispatch table is rebuilt on every construction. It only maps series to static
            // converters and keeps nothing between encoders.
            SourceConvertCollection converter = new SourceConvertCollection();

            if(converter.ContainsKey(series))
            {
                // Item1 becomes SourceDatas and Item2 becomes EncodeDatas, and every converter
                // below returns its lists in that order.
                var result = converter[series](wavInfo);
                SourceDatas = result.Item1;
                EncodeDatas = result.Item2;
            }
            else
            {
                SourceDatas = new List<ushort>();
                EncodeDatas = new List<ushort>();
            }
         
        }

        /// <summary>
        /// チップシリーズによってコンバート先が違うメソッドの集合を管理
        /// </summary>
        private class SourceConvertCollection : Dictionary<ChipSeries, Func<EncodeAudioSource, Tuple<List<ushort>, List<ushort>>>>
        {
            /// <summary>
            /// Maps each chip series to one static converter. In a chained indexer assignment every
            /// series gets the same delegate, because an assignment expression yields the assigned
            /// value.
            /// </summary>
            internal SourceConvertCollection() : base()
            {
                this[ChipSeries.NY3_A511x] = Set6BitSource;

                // NY5_N131x/NY3(A531x/513x/516x/517x/518x/519x/521x)
                this[ChipSeries.NY3_A531x] =
                this[ChipSeries.NY3_A531x_513x_516x_517x_518x_519x_521x] =
                this[ChipSeries.NY5_N131x_NY3_A531x_513x_516x_517x_518x_519x_521x] = Set8BitSource;

                this[ChipSeries.NY3_A511x_546x] =
                this[ChipSeries.NY3_A521x] =
                this[ChipSeries.NY5_N111x] = Set6BitSource;

                this[ChipSeries.NY3_AXXXB] = 
                this[ChipSeries.NY3_A531x_546x] =
                this[ChipSeries.NY5_N161x] = Set9BitSourceNY3AxxxB;

                this[ChipSeries.NY3_BXXXB] = this[ChipSeries.NY3_B151x] = this[ChipSeries.NY5_N151x] = Set9BitSourceNY3BxxxB;

                this[ChipSeries.NY3_CXXXB] = this[ChipSeries.NY3_C141x] = this[ChipSeries.NY5_N141x] = this[ChipSeries.NY3_B152x_153x_154x_155x] = this[ChipSeries.NY5_N171x] = Set9BitSourceNY3CxxxB;

                this[ChipSeries.NY3_DXXXB] = this[ChipSeries.NY3_D151x] = this[ChipSeries.NY5_N121x] = Set9BitSourceNY3DxxxB;

                this[ChipSeries.NY3_LXXXA] = Set9BitSourceNY3LxxxA;
            }

            
            /// <summary>
            /// 6bit対応用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set6BitSource(EncodeAudioSource wavInfo)
            {
                // Rounds in two stages, first to 8 bits and then to 6 bits, and keeps the result
                // of both stages.
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                // 06bitタイプ
                wavInfo.SampleDatas.ToList().ForEach(data =>
                {
                    // Adding 32768 moves a signed sample into offset form, so 0 becomes 0x8000,
                    // and the high byte is the 8-bit value.
                    ushort tmp = (ushort)((ushort)(data + 32768) & 0xFFFF);
                    byte tmpSource = (byte)((tmp >> 8) & 0xFF);
                    // Rounds to nearest: when the discarded low byte is at least 0x80, the high
                    // byte goes up by one, capped at 0xFF. Example: 384 gives 0x8180, whose high
                    // byte is 0x81 and low byte is 0x80, so the result is 0x82.
                    if ((tmp & 0x80) == 0x80) // norm
                    {
                        if (tmpSource != 0xFF)
                        {
                            tmpSource += 1;
                        }
                    }
                    sourceDatas.Add(tmpSource);

                    // The second stage keeps the top six bits and rounds up when the two dropped
                    // bits are 2 or 3, capped at 0x3F. Example: 0x82 gives 0x20 with dropped bits
                    // 2, so the result is 0x21.
                    byte tmpData = (byte)((tmpSource >> 2) & 0x3F);
                    if ((tmpSource & 0x03) >= 0x02)  // norm                        
                    {
                        if (tmpData != 0x3F)
                        {
                            tmpData += 1;
                        }
                    }
                    encodeDatas.Add(tmpData);
                });
                // Pads both lists to an even count by repeating the last entry. An empty input has
                // a count of zero and stays empty, so the last index is never read on an empty
                // list.
                while (sourceDatas.Count % 2 != 0)
                {
                    sourceDatas.Add(sourceDatas[sourceDatas.Count - 1]);
                    encodeDatas.Add(encodeDatas[encodeDatas.Count - 1]);
                }
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 8bit対応用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set8BitSource(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                // 08bitタイプ
                wavInfo.SampleDatas.ToList().ForEach(data =>
                {
                    // Uses the same 8-bit rounding as the first stage of Set6BitSource, and the
                    // rounded byte goes into both lists.
                    ushort tmp = (ushort)((ushort)(data + 32768) & 0xFFFF);
                    byte ret = (byte)((tmp >> 8) & 0xFF);
                    if ((tmp & 0x80) == 0x80) // norm
                    {
                        if (ret != 0xFF)
                        {
                            ret += 1;
                        }
                    }
                    sourceDatas.Add(ret);
                    encodeDatas.Add(ret);
                });
                while (sourceDatas.Count % 2 != 0)
                {
                    sourceDatas.Add(sourceDatas[sourceDatas.Count - 1]);
                    encodeDatas.Add(encodeDatas[encodeDatas.Count - 1]);
                }
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 9kbpsNY3用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set9BitSourceNY3AxxxB(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                // Each parallel iteration writes only its own slot, so no locking is needed and
                // sample order is kept when the array is copied below.
                ushort[] datas = new ushort[wavInfo.SampleDatas.Length];
                Parallel.For(0, wavInfo.SampleDatas.Length, i =>
                {
                    ushort tmp = (ushort)((ushort)(wavInfo.SampleDatas[i] + 32768) & 0xFFFF);
                    // Keeps the top nine bits of the offset sample, giving 0..0x1FF. Example: 0
                    // gives 0x8000 and so 0x100, and since bit 0x40 is clear there is no rounding.
                    ushort tmp2 = (ushort)((tmp >> 7) & 0x1FF);
                    // When bit 0x40 of the offset sample is set, adds one, but never past 0x1FF.
                    if ((tmp & 0x40) == 0x40)
                    {
                        if (tmp2 != 0x1FF)
                        {
                            tmp2 += 1;
                        }
                    }
                    datas[i] = tmp2;
                });
                sourceDatas.AddRange(datas);
                encodeDatas.AddRange(datas);
                while (sourceDatas.Count % 2 != 0)
                {
                    sourceDatas.Add(sourceDatas[sourceDatas.Count - 1]);
                    encodeDatas.Add(encodeDatas[encodeDatas.Count - 1]);
                }
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 11kbpsNY3用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set9BitSourceNY3BxxxB(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                // Each sample becomes (sample + 0x40) >> 7, rounded to a step of 128, plus 0x100
                // and capped at 0x1FF. Example: 200 gives 264 >> 7 = 2, so 0x102. 32767 gives 256
                // + 0x100 = 0x200, which is capped to 0x1FF.
                for (int i = 0; i < wavInfo.SampleDatas.Length; i++)
                {
                    // 9bit
                    ushort tmp2 = (ushort)Math.Min((((wavInfo.SampleDatas[i] + 0x40) >> 7) + 0x100) & 0xFFFF, 0x1FF);
                    sourceDatas.Add(tmp2);
                    encodeDatas.Add(tmp2);
                }
                while (sourceDatas.Count % 2 != 0)
                {
                    sourceDatas.Add(sourceDatas[sourceDatas.Count - 1]);
                    encodeDatas.Add(encodeDatas[encodeDatas.Count - 1]);
                }
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 16kbpsNY3その他と高音質モード用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set9BitSourceNY3CxxxB(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                // Rounds half away from zero: adds 0x40 toward the sample's sign, then integer
                // division by 128 truncates toward zero. Example: 200 gives 264 / 128 = 2, -200
                // gives -264 / 128 = -2, and 0 gives -64 / 128 = 0.
                wavInfo.SampleDatas.ToList().ForEach(data =>
                {
                    // 9bit
                    short tmp2 = (short)((data + (data > 0 ? 0x40 : -0x40)) / 128);
                    // Clamps to the signed 9-bit range -0x100..0xFF before the offset is added.
                    if (tmp2 > 0xFF)
                    {
                        tmp2 = 0xFF;
                    }
                    else if (tmp2 < -0x100)
                    {
                        tmp2 = -0x100;
                    }
                    // Adding 0x100 shifts the range to 0..0x1FF, so -2 becomes 0xFE and 0 becomes
                    // 0x100.
                    sourceDatas.Add((ushort)(tmp2 + 0x100));
                    encodeDatas.Add((ushort)(tmp2 + 0x100));
                });
                // The AxxxB, BxxxB and LxxxA converters pad their lists to an even count, but this
                // one does not, so each list holds exactly one entry per sample.
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 29kbpsNY3用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set9BitSourceNY3DxxxB(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                wavInfo.SampleDatas.ToList().ForEach(data =>
                {
                    // Uses the same half-away-from-zero rounding as the CxxxB converter, but with
                    // a step of 0x40 and a bias of 0x20. Example: 100 gives 132 / 64 = 2.
                    short tmp = (short)((data + (data > 0 ? 0x20 : -0x20)) / 0x40);
                    // Clamps to -0x200..0x1FF, and adding 0x200 then gives ten-bit values
                    // 0..0x3FF. Example: 100 ends as 0x202, and 32767 (512 before clamping) ends
                    // as 0x3FF.
                    if (tmp > 0x1FF)
                    {
                        tmp = 0x1FF;
                    }
                    else if (tmp < -0x200)
                    {
                        tmp = -0x200;
                    }
                    sourceDatas.Add((ushort)(tmp + 0x200));
                    encodeDatas.Add((ushort)(tmp + 0x200));
                });
                // No padding is applied here either, so there is one entry per sample.
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }

            /// <summary>
            /// 7kbpsNY3用のコンバートメソッド
            /// </summary>
            /// <param name="wavInfo"></param>
            /// <returns></returns>
            private static Tuple<List<ushort>, List<ushort>> Set9BitSourceNY3LxxxA(EncodeAudioSource wavInfo)
            {
                List<ushort> sourceDatas = new List<ushort>();
                List<ushort> encodeDatas = new List<ushort>();
                ushort[] datas = new ushort[wavInfo.SampleDatas.Length];
                Parallel.For(0, wavInfo.SampleDatas.Length, i =>
                {
                    // Uses the same rounding, clamp and 0x100 offset as the CxxxB converter,
                    // computed in int and written in parallel into distinct slots.
                    int tmp = wavInfo.SampleDatas[i] > 0 ? wavInfo.SampleDatas[i] + 0x40 : wavInfo.SampleDatas[i] - 0x40;
                    tmp /= 128;
                    if (tmp > 0xFF)
                    {
                        tmp = 0xFF;
                    }
                    else if (tmp < -0x100)
                    {
                        tmp = -0x100;
                    }
                    datas[i] = (ushort)(tmp + 0x100);
                });
                sourceDatas.AddRange(datas);
                encodeDatas.AddRange(datas);
                // Unlike the CxxxB converter, the result is padded to an even count by repeating
                // the last value.
                while (sourceDatas.Count % 2 != 0)
                {
                    sourceDatas.Add(sourceDatas[sourceDatas.Count - 1]);
                    encodeDatas.Add(encodeDatas[encodeDatas.Count - 1]);
                }
                return Tuple.Create<List<ushort>, List<ushort>>(sourceDatas, encodeDatas);
            }
        }
    }
}
