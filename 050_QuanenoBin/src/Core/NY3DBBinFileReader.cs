/*
 * Reads one chip family's bin file by filling in the hooks of the base bin reader.
 * InitializationInformation finds the "xqsi" RIFF chunk, reads its child chunks unless it is an
 * end chunk, builds the view bin file and converts the chunk data into it. SpecialOptionSetting
 * then adds this family's fixed and derived options to that view after the base options. The pin,
 * POP sentence and sentence-range tables are built fresh on every read. MaxSentenceCount reads
 * options from BinFile, so it only works once InitializationInformation has assigned BinFile.
 */
using System.Collections.Generic;
using System.IO;

using Quaneno.Core;

using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Quaneno NY3DB的Bin Read.
    /// </summary>
    internal class NY3DBBinFileReader : absNY3PBBinFileReader
    {
        /// <summary>
        /// 依檔名檔名，初始化NY3DB的Bin檔案解析器。
        /// </summary>
        /// <param name="fileName"></param>
        internal NY3DBBinFileReader(string fileName) : base(fileName) { }

        /// <summary>
        /// 依<see cref="Stream"/>，初始化NY3DB的Bin檔案解析器。
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="releaseStream"></param>
        internal NY3DBBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        /// <summary>
        /// 獲取或設定NY3DB的Clock。
        /// </summary>
        protected override double Frequency
        {
            get
            {
                // A new constants object is made on every access, so the clock is always worked
                // out again from the current EvData and never cached.
                return new NY3DBBodyConstants().CalculateFrequency(EvData);
            }
        }

        /// <summary>
        /// 初始化Bin檔案訊息。
        /// </summary>
        protected override void InitializationInformation()
        {
            // 取XQSI的Riff Chunk
            if (Chunks.TryGetChunk("xqsi", out RiffChunk xqsiRiffChunk))
            {
                // For an end chunk no child chunks are read, but the view bin file is still built
                // and converted. If "xqsi" is missing, BinFile is not assigned here at all.
                if (!xqsiRiffChunk.EndChunk)
                {
                    // 讀取Riff Chunk中子Riff Chunk
                    ReadChunk(xqsiRiffChunk);
                }

                // This runs after ReadChunk, so the chunk info passed to Convert can use the child
                // chunks already read. If GetObject returns null, the null-conditional call skips
                // Convert.
                BinFile = new NY3DBViewBinFile(this);

                // 將Riff Chunk中子Riff Chunk的資訊帶入ViewBinFile中
                GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3DBBinFileInfo(BinaryReader, xqsiRiffChunk, BinFileInfo.ChipSeries));
            }
        }

        /// <summary>
        /// 語音合成接腳的索引。
        /// </summary>
        protected override Dictionary<StepTableType, PinType> PinType_Match
        {
            get
            {
                // Only OKY1 and OKY2 are keys, so any other step table type has no speech pin in
                // this lookup.
                return new Dictionary<StepTableType, PinType>
                {
                    { StepTableType.OKY1, PinType.OKY1 },
                    { StepTableType.OKY2, PinType.OKY2 }
                };
            }
        }

        /// <summary>
        /// 鈴聲語句選項。
        /// </summary>
        protected override List<System.Tuple<OptionItem, OptionItem, NYRange>> POP_Sentence
        {
            get
            {
                // Each tuple pairs a sentence option with its step-table option and the range
                // taken from the speech file, one tuple for the first set and one for the second.
                return new List<System.Tuple<OptionItem, OptionItem, NYRange>>
                {
                    System.Tuple.Create(OptionItem.POP_Sentence,     OptionItem.POP_Sentence_StepTableType,     GetObject<NYRange>(QSpeechBinFile.POP_Sentence)),
                    System.Tuple.Create(OptionItem.POP_Sentence_2nd, OptionItem.POP_Sentence_StepTableType_2nd, GetObject<NYRange>(QSpeechBinFile.POP_Sentence_2nd))
                };
            }
        }

        /// <summary>
        /// 語句的可選範圍。
        /// </summary>
        protected override Dictionary<SentencesModeType, System.Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>> Pin_Sentence
        {
            get
            {
                // The First mode uses the primary pin sentences and range counts, and the Second
                // mode uses the "_2nd" ones.
                return new Dictionary<SentencesModeType, System.Tuple<Dictionary<PinType, IRange>, Dictionary<StepTableType, int>>>
                {
                    { SentencesModeType.First,  System.Tuple.Create(QSpeechBinFile.Pin_Sentence,     QSpeechBinFile.Range) },
                    { SentencesModeType.Second, System.Tuple.Create(QSpeechBinFile.Pin_Sentence_2nd, QSpeechBinFile.Range_2nd) }
                };
            }
        }

        /// <summary>
        /// NY3DB的Special Option Setting。
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // Base options go in first, and the entries below are added after them.
            base.SpecialOptionSetting();

            BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey, PinType.IO2, 0L, null);

            // With EvData 524288 bytes long, the "0x{0:X}" format shows "0x80000". UsedRom below
            // uses "{0:X}" with no prefix and shows "80000".
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, (long)EvData.Length, "0x{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC, 0L, null);

            // Reads the OneWire and OKYSentence options from BinFile at this moment.
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, (long)MaxSentenceCount, null);

            // The flag is kept as the raw value 1 or 0.
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum, QSpeechBinFile.QSpeechBinFileInfo.SupportReadCodeChecksum ? 1L : 0L, null);

            BaseViewBinFile.Option.Add(OptionItem.OneWireKey, PinType.OKY1, 0L, "OKY1");

            SetPOPSentence();
            SetPinSentence();

            bool isNY3Motor = VerifyFactory.VerifyNY3MotorRecover(ReviseConfigure);

            // 當Bin檔無馬達控制時，停用CheckBit
            if (!isNY3Motor)
            {
                // CheckBit is forced off only when no motor recover setup is found, and it is left
                // as it is otherwise.
                BaseViewBinFile.Option.Add(OptionItem.CheckBit, SwitchType.Disabled, 0L, null);
            }
        }

        /// <summary>
        /// 語音區段最大的數量。
        /// </summary>
        protected int MaxVoiceSectionCount => int.MaxValue;

        /// <summary>
        /// 靜音區段最大的數量。
        /// </summary>
        protected int MaxMuteSectionCount => int.MaxValue;

        /// <summary>
        /// 語句最大的數量。
        /// </summary>
        protected int MaxSentenceCount
        {
            get
            {
                // 當不含One Wire選項或One Wire不為OFF時
                if (!BinFile.TryGetOption(OptionItem.OneWire, out Option<SwitchType> oneWireOption) || oneWireOption.Value != SwitchType.Disabled)
                {
                    // 取OKY Sentence選項
                    if (BinFile.TryGetOption(OptionItem.OKYSentence, out Option<OKYSentenceType> okySentenceOption) && okySentenceOption.Value == OKYSentenceType.T64)
                    {
                        // OneWire on with OKYSentence T64 gives 64.
                        return 64;
                    }
                    else
                    {
                        // OneWire on with any other OKYSentence value, or with no OKYSentence
                        // option, gives 128.
                        return 128;
                    }
                }
                else
                {
                    // Only OneWire explicitly Disabled gives the smallest limit of 32.
                    return 32;
                }
            }
        }

        /// <summary>
        /// 語音步數最大的數量。
        /// </summary>
        protected int MaxStepCount => int.MaxValue;

        /// <summary>
        /// 獲取NY3DB的OptionRegister，其表示為Common region。
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY3DB_OptionRegister();

        /// <summary>
        /// 獲取NY3DB的Pin Option Register，其表示為Specific region。
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY3DB_PinsOptionRegister();
    }
}
