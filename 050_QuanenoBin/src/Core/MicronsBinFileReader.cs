/*
 * Turns a Microns-family bin file into option and pin settings on a view object. AnalysisAllOption
 * in the byte-based subclass sets the order. It parses options and pins from EvData and drops pins
 * the chip does not define. It then sends each RIFF chunk that is present to a per-tool handler,
 * and finally runs subclass settings, the frequency option and the checksum read.
 * InitializationInformation must run first: it stores BinFile and handles the Nyasm chunks that
 * the later steps and NYASMOptionSetting build on. The handlers share BinFile and BaseViewBinFile,
 * and QSpeechOptionSetting reads back options that earlier steps wrote.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Microns系、bin读取用抽象类
    /// </summary>
    internal abstract class MicronsBinFileReader : BinFileReader
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno microns bin file format.");

        #region 构造函数

        /// <summary>
        /// 初始化文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        protected MicronsBinFileReader(string fileName) : base(fileName) { }

        /// <summary>
        /// 初始化文件
        /// </summary>
        /// <param name="stream">文件</param>
        /// <param name="releaseStream">是否释放文件</param>
        protected MicronsBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        #endregion

        /// <summary>
        /// 特殊Option设定
        /// </summary>
        protected abstract void SpecialOptionSetting();

        /// <summary>
        /// ConfigBlockInfo取得设定
        /// </summary>
        /// <param name="binaryReader">流</param>
        /// <param name="infoChunk">区块</param>
        protected abstract void ConfigBlockSetting(BinaryReader binaryReader, RiffChunk infoChunk);

        /// <summary>
        /// NyasmInfo取得Option设定
        /// </summary>
        /// <param name="reader">流</param>
        /// <param name="infoChunk">区块</param>
        protected abstract void NyasmOptionSetting(BinaryReader reader, RiffChunk infoChunk);

        /// <summary>
        /// QSpeechInfo取得Option设定
        /// </summary>
        /// <param name="reader">流</param>
        /// <param name="infoChunk">区块</param>
        protected abstract void QSpeechOptionSetting(BinaryReader reader, RiffChunk infoChunk);

        /// <summary>
        /// QCodeInfo取得Option设定
        /// </summary>
        /// <param name="reader">流</param>
        /// <param name="infoChunk">区块</param>
        protected abstract void QCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk);

        /// <summary>
        /// Keeps only the view pins whose PinType option text equals some chip-defined pin's Port
        /// followed by its Feet. For example, Port "A" with Feet 3 gives "A3", so a view pin whose
        /// PinType text is "A3" survives. Every other view pin is removed, which means later pin
        /// lookups only see pins the chip actually has.
        /// </summary>
        protected void PinsCountFilter()
        {
            // The keys are copied into a separate list so that deleting from BaseViewBinFile.Pins
            // can wait until the matching query, which enumerates that same collection, has
            // finished.
            var keys = BaseViewBinFile.Pins.Select(pin => pin.Key).ToList();
            // This is a cross join of every definition pin with every view pin. A view pin matched
            // by several definitions comes out more than once, which is harmless because
            // List.Remove on a key already taken out just returns false.
            foreach (var matchKeyPins in Pins.SelectMany(definitionPin => BaseViewBinFile.Pins, (definitionPin, pin) => new { definitionPin, pin }).Where(pair => pair.pin.Value.GetOption<PinType>(OptionItem.PinType).Text == $"{pair.definitionPin.Port}{pair.definitionPin.Feet}").Select(pair => pair.pin))
            {
                keys.Remove(matchKeyPins.Key);
            }
            // The deletion runs as a second pass over the leftover keys. Removing entries while
            // the query above is still enumerating the collection would break that enumeration.
            foreach (var key in keys)
            {
                BaseViewBinFile.Pins.Remove(key);
            }
        }

        /// <summary>
        /// 取得Pin列表
        /// </summary>
        protected System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> Pins
        {
            // Looks up the mask-ROM body for BinFileInfo.Chip and casts it to IMicronMaskRom. The
            // explicit cast throws InvalidCastException for any other body, and inside
            // AnalysisAllOption that becomes the reader's FormatException.
            get => ((IMicronMaskRom)MaskRomManager.GetBody(BinFileInfo.Chip)).Pins;
        }

        /// <summary>
        /// 初始化bin信息
        /// </summary>
        protected override void InitializationInformation()
        {
            // BinFile is read from GetBinFile once and stored here, so every later handler that
            // resolves objects from BinFile works on this one instance.
            BinFile = GetBinFile;
            // Walks the ChunkId values in enum declaration order, not file order. Only the Nyasm
            // chunks are handled at this stage, and all other chunk ids are left for
            // ExternalToolOptionSetting. If both the plain and the encrypted variant are present,
            // the handler runs twice.
            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                //获取有无指定的Chunk
                if (Chunks.TryGetChunk(chunkId.GetDescription(), out var chunk))
                {
                    switch (chunkId)
                    {
                        case ChunkId.NyasmInfo:
                        case ChunkId.NyasmInfo_Encrypt:
                            NyasmOptionSetting(BinaryReader, chunk);
                            // continue moves straight to the next chunk id, which has the same
                            // effect as break because nothing follows the switch.
                            continue;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Supplies the concrete bin-file object. It is read only in InitializationInformation.
        /// </summary>
        protected abstract IBinFile GetBinFile { get; }

        /// <summary>
        /// 各种外部工具设置
        /// </summary>
        protected void ExternalToolOptionSetting()
        {
            // Uses the same enum-order walk as InitializationInformation. Each chunk present is
            // dispatched by id, with the plain and encrypted variants sharing one handler. Nyasm
            // chunks fall to default here because they were already handled during initialization.
            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                //获取有无指定的Chunk
                if (Chunks.TryGetChunk(chunkId.GetDescription(), out var chunk))
                {
                    switch (chunkId)
                    {
                        // QSpeechInfo or QSpeechInfo_Encrypt
                        case ChunkId.QSpeechInfo:
                        case ChunkId.QSpeechInfo_Encrypt:
                            QSpeechOptionSetting(BinaryReader, chunk);
                            continue;
                        // QCodeInfo or QCodeInfo_Encrypt
                        case ChunkId.QCodeInfo:
                        case ChunkId.QCodeInfo_Encrypt:
                            QCodeOptionSetting(BinaryReader, chunk);
                            continue;
                        // QWriterInfo or QWriterInfo_Encrypt
                        case ChunkId.QWriterInfo:
                        case ChunkId.QWriterInfo_Encrypt:
                            QWriterOptionSetting(BinaryReader, chunk);
                            continue;
                        // ConfigBlockInfo or ConfigBlock_Encrypt
                        case ChunkId.ConfigBlockInfo:
                        case ChunkId.ConfigBlock_Encrypt:
                            ConfigBlockSetting(BinaryReader, chunk);
                            continue;
                        // NY9T_EvPalTable or NY9T_EvPalTable_Encrypt
                        case ChunkId.NY9T_EvPalTable:
                        case ChunkId.NY9T_EvPalTable_Encrypt:
                            NY9TEvPalTableSetting(BinaryReader, chunk);
                            continue;
                        case ChunkId.NY9T_OtpPalTable:
                        case ChunkId.NY9T_OtpPalTable_Encrypt:
                            NY9TOtpPalTableSetting(BinaryReader, chunk);
                            continue;
                        case ChunkId.SynthesisTestCodeInfo:
                        case ChunkId.SynthesisTestCodeInfo_Encrypt:
                            SynthesisTestCodeOptionSetting(BinaryReader, chunk);
                            continue;
                        // CyberonVoiceRecognitionInfo or CyberonVoiceRecognitionInfo_Encrypt
                        case ChunkId.CyberonVoiceRecognitionInfo:
                        case ChunkId.CyberonVoiceRecognitionInfo_Encrypt:
                            CyberonVoiceRecognitionOptionSetting(BinaryReader, chunk);
                            continue;
                        // QRemoteInfo or QRemoteInfo_Encrypt
                        case ChunkId.QRemoteInfo:
                        case ChunkId.QRemoteInfo_Encrypt:
                            QRemoteSetting(BinaryReader, chunk);
                            continue;
                        // 取出其他区块数据的匹配项
                        case ChunkId.OtherConfigBlockData:
                        case ChunkId.OtherConfigBlockData_Encrypt:
                            OtherConfigBlockDataSetting(BinaryReader, chunk);
                            continue;
                        //定义bin文件采用的API版本信息
                        case ChunkId.ToolVersionLimit:
                        case ChunkId.ToolVersionLimit_Encrypt:
                            ToolVersionLimitSetting(BinaryReader, chunk);
                            continue;
                        // 取出闪存ROM数据传输功能设置的匹配项
                        case ChunkId.EmbeddedFlashUserDefinedDataTransferInfo:
                        case ChunkId.EmbeddedFlashUserDefinedDataTransferInfo_Encrypt:
                            EmbeddedFlashUserDefinedDataTransferOptionSetting(BinaryReader, chunk);
                            continue;
                        // 取出在线燃烧功能设置的匹配项
                        case ChunkId.InSystemProgramingInfo:
                        case ChunkId.InSystemProgramingInfo_Encrypt:
                            InSystemProgramingOptionSetting(BinaryReader, chunk);
                            continue;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// By default the chunk is passed to ReadChunk unless it is flagged as an end chunk, and
        /// the reader argument is not used. Subclasses can override this.
        /// </summary>
        protected virtual void QRemoteSetting(BinaryReader reader, RiffChunk infoChunk)
        {
            if (!infoChunk.EndChunk)
            {
                ReadChunk(infoChunk);
            }
        }

        /// <summary>
        /// With the null-conditional call, a null view result skips the whole call, including
        /// building the parsed chunk object, so the chunk is then never read. The same holds for
        /// the other Convert-based handlers.
        /// </summary>
        private void OtherConfigBlockDataSetting(BinaryReader reader, RiffChunk infoChunk)
       => GetObject<BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffOtherConfigBlockData(reader, infoChunk));

        private void CyberonVoiceRecognitionOptionSetting(BinaryReader reader, RiffChunk infoChunk)
       => GetObject<BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffCyberonVoiceRecognitionInfo(reader, infoChunk));

        /// <summary>
        /// 取出合成测试代码信息设置的匹配项
        /// </summary>
        /// <param name="reader">流</param>
        /// <param name="infoChunk">区块</param>
        protected void SynthesisTestCodeOptionSetting(BinaryReader reader, RiffChunk infoChunk)
       => GetObject<BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffSynthesisTestCodeInfo(reader, infoChunk));

        /// <summary>
        /// Does nothing by default, so EvPal table chunks are ignored unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void NY9TEvPalTableSetting(BinaryReader binaryReader, RiffChunk infoChunk) { }

        /// <summary>
        /// Does nothing by default, so OtpPal table chunks are ignored unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void NY9TOtpPalTableSetting(BinaryReader binaryReader, RiffChunk infoChunk) { }

        private void QWriterOptionSetting(BinaryReader reader, RiffChunk infoChunk)
       => GetObject<BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffQWriterInfo(reader, infoChunk));

        #region ManageViewBase.cs

        /// <summary>
        /// 取得option
        /// </summary>
        /// <typeparam name="T">option类型</typeparam>
        /// <param name="item">Option的EnumItem</param>
        /// <returns>option</returns>
        protected T OptionValue<T>(OptionItem item)
        {
            // Returns default(T) when the option is missing or cannot be read as T: 0 for numbers
            // and enums, null for references.
            return BaseViewBinFile.TryGetOption<T>(item, out Option<T> option) ? option.Value : default;
        }

        /// <summary>
        /// 判断Option值与value是否一致
        /// </summary>
        /// <typeparam name="T">option类型</typeparam>
        /// <param name="item">Option的OptionItem</param>
        /// <param name="value">判定用值</param>
        /// <returns>判定结果</returns>
        protected bool OptionCompare<T>(OptionItem item, T value)
        {
            // Gives false when the option is absent or not of type T. object.Equals compares boxed
            // values by value and treats two nulls as equal.
            return BaseViewBinFile.TryGetOption<T>(item, out Option<T> option) && object.Equals(option.Value, value);
        }

        /// <summary>
        /// 判断Pin中的Option值与value是否一致
        /// </summary>
        /// <typeparam name="T">option类型</typeparam>
        /// <param name="pin">pin</param>
        /// <param name="item">Option的OptionItem</param>
        /// <param name="value">判定用值</param>
        /// <returns>判定结果</returns>
        protected bool PinOptionCompare<T>(Pin pin, OptionItem item, T value)
        {
            // Uses the same rule as OptionCompare, but reads the option from the given pin instead
            // of the bin file.
            return pin.TryGetOption<T>(item, out Option<T> option) && object.Equals(option.Value, value);
        }

        #endregion ManageViewBase.cs

        /// <summary>
        /// NyasmInfo取得Option设定
        /// </summary>
        internal void NYASMOptionSetting()
        {
            // Takes ExpandUsedRom when it is nonzero and UsedRom otherwise, with 0 as the last
            // fallback. For example, ExpandUsedRom 0 with UsedRom 0x8000 sets
            // ROM_DataChecksumAreaTo to 0x8000. ExpandUsedRom 0x10000 sets it to 0x10000 and also
            // adds an ExpandUsedRom option.
            var microns = GetObject<MicronsViewBinFile>(BinFile);
            // A zero is turned into null here so that the fallback to UsedRom below applies. When
            // NyasmBinFileInfo is missing, the comparison with 0 is false and the result is still
            // null.
            int? expandUsedRom = microns?.NyasmBinFileInfo?.ExpandUsedRom == 0 ? null : microns?.NyasmBinFileInfo?.ExpandUsedRom;
            if (microns?.Option != null)
            {
                microns.Option.Add(OptionItem.ROM_DataChecksumAreaTo, expandUsedRom ?? microns?.NyasmBinFileInfo?.UsedRom ?? 0, expandUsedRom ?? microns?.NyasmBinFileInfo?.UsedRom ?? 0);
            }
            if (expandUsedRom != null)
            {
                // This option is added only for a nonzero expanded size, and it is stored as long.
                microns?.Option.Add(OptionItem.ExpandUsedRom, (long)expandUsedRom, (long)expandUsedRom);
            }
            microns?.Option.Add(OptionItem.ToolName, microns.NyasmBinFileInfo?.ToolName ?? string.Empty);
        }

        /// <summary>
        /// 音声合成消息功能设置
        /// </summary>
        /// <param name="hideOptions">需要隐藏的Opiton项目</param>
        protected void QSpeechOptionSetting(params OptionItem[] hideOptions)
        {
            // Nothing is set unless BinFile resolves to a QSpeech bin file that carries QSpeech
            // info.
            var qSpeech = GetObject<IQSpeechBinFile>(BinFile);
            if (qSpeech?.QSpeechBinFileInfo != null)
            {
                // 可写入句子数256个
                BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, 256, 256L);

                // 音声合成消息功能的音声数据地址取得
                int POP_SentenceUseFlag = GetObject<NYRange>(qSpeech.POP_Sentence)?.Range ?? 0;
                // A missing sentence range is recorded as 0.
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, POP_SentenceUseFlag, POP_SentenceUseFlag);
                int POP_Sentence_2ndFlag = GetObject<NYRange>(qSpeech.POP_Sentence_2nd)?.Range ?? 0;
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_2nd, POP_Sentence_2ndFlag, POP_Sentence_2ndFlag);

                // 音声合成消息功能的音声数据合成音程 OKY1 or OKY2 取得
                var POP_SentenceStepTableType = GetObject<NYRange>(qSpeech.POP_Sentence)?.StepTableType ?? StepTableType.OKY1;
                // The first value falls back to OKY1 when the range is missing. The second value
                // is 1 only when a range exists and is OKY1, so a missing range gives OKY1 with 0.
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, POP_SentenceStepTableType, GetObject<NYRange>(qSpeech.POP_Sentence)?.StepTableType == StepTableType.OKY1 ? 1 : 0);
                var POP_Sentence_2ndStepTableType = GetObject<NYRange>(qSpeech.POP_Sentence_2nd)?.StepTableType ?? StepTableType.OKY1;
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType_2nd, POP_Sentence_2ndStepTableType, GetObject<NYRange>(qSpeech.POP_Sentence_2nd)?.StepTableType == StepTableType.OKY1 ? 1 : 0);

                // 匹配音声使能端口对应的音声数据地址取得第一段
                foreach (var pin_Sentence in qSpeech.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                {
                    // Only pins that survived PinsCountFilter get a range. Sentence entries for
                    // other pins are skipped.
                    GetPin(pin_Sentence.Key)?.SetRange(pin_Sentence.Value, SentencesModeType.First);
                }
                // 匹配音声使能端口对应的音声数据地址取得第二段
                foreach (var pin_Sentence in qSpeech.Pin_Sentence_2nd.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                {
                    // Works like the first segment, but the range is stored as
                    // SentencesModeType.Second.
                    GetPin(pin_Sentence.Key)?.SetRange(pin_Sentence.Value, SentencesModeType.Second);
                }
                // 匹配音声使能端口对应的音声数据地址取得音程 first 第一段
                foreach (var range in qSpeech.Range)
                {
                    // Each step-table range goes to the pin named by the matching select-key
                    // option. This happens only when that select option is Enabled, the key option
                    // exists and the pin is still present. Any other step-table type is ignored.
                    switch (range.Key)
                    {
                        case StepTableType.OKY1:
                            if (OptionCompare(OptionItem.QSpeech_Oky1Select, SwitchType.Enabled) && BaseViewBinFile.Option.ContainsKey(OptionItem.QSpeech_Oky1SelectKey) && BaseViewBinFile.Pins.ContainsKey(OptionValue<PinType>(OptionItem.QSpeech_Oky1SelectKey)))
                            {
                                GetPin(OptionValue<PinType>(OptionItem.QSpeech_Oky1SelectKey))?.SetRange(range.Value, StepTableType.OKY1, SentencesModeType.First);
                            }
                            break;
                        case StepTableType.OKY2:
                            if (OptionCompare(OptionItem.QSpeech_Oky2Select, SwitchType.Enabled) && BaseViewBinFile.Option.ContainsKey(OptionItem.QSpeech_Oky2SelectKey) && BaseViewBinFile.Pins.ContainsKey(OptionValue<PinType>(OptionItem.QSpeech_Oky2SelectKey)))
                            {
                                GetPin(OptionValue<PinType>(OptionItem.QSpeech_Oky2SelectKey))?.SetRange(range.Value, StepTableType.OKY2, SentencesModeType.First);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // 匹配音声使能端口对应的音声数据地址取得之2 second 第二段
                foreach (var range_2nd in qSpeech.Range_2nd)
                {
                    // The second segment also requires QSpeech_ModeSwitch to be Enabled, on top of
                    // the same select and pin checks as the first segment.
                    switch (range_2nd.Key)
                    {
                        case StepTableType.OKY1:
                            if (OptionCompare(OptionItem.QSpeech_ModeSwitch, SwitchType.Enabled) && OptionCompare(OptionItem.QSpeech_Oky1Select, SwitchType.Enabled) && BaseViewBinFile.Option.ContainsKey(OptionItem.QSpeech_Oky1SelectKey) && BaseViewBinFile.Pins.ContainsKey(OptionValue<PinType>(OptionItem.QSpeech_Oky1SelectKey)))
                            {
                                GetPin(OptionValue<PinType>(OptionItem.QSpeech_Oky1SelectKey))?.SetRange(range_2nd.Value, StepTableType.OKY1, SentencesModeType.Second);
                            }
                            break;
                        case StepTableType.OKY2:
                            if (OptionCompare(OptionItem.QSpeech_ModeSwitch, SwitchType.Enabled) && OptionCompare(OptionItem.QSpeech_Oky2Select, SwitchType.Enabled) && BaseViewBinFile.Option.ContainsKey(OptionItem.QSpeech_Oky2SelectKey) && BaseViewBinFile.Pins.ContainsKey(OptionValue<PinType>(OptionItem.QSpeech_Oky2SelectKey)))
                            {
                                GetPin(OptionValue<PinType>(OptionItem.QSpeech_Oky2SelectKey))?.SetRange(range_2nd.Value, StepTableType.OKY2, SentencesModeType.Second);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Hidden options are removed last, after the comparisons above have read them.
                // This lets callers hide option items that still serve as inputs.
                foreach (var hideOption in hideOptions)
                {
                    BaseViewBinFile.Option.Remove(hideOption);
                }
            }
        }
    }

    /// <summary>
    /// Microns系、bin读取用抽象类bytes为单位
    /// </summary>
    internal abstract class MicronsByteBinFileReader : MicronsBinFileReader
    {
        /// <summary>
        /// Created once per reader and thrown as this same instance for any failure in
        /// AnalysisAllOption other than a FaultException&lt;BinFileErrorCode&gt;. The caller
        /// therefore sees one fixed message.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno microns byte bin file format.");

        #region 构造函数

        /// <summary>
        /// 初始化文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        protected MicronsByteBinFileReader(string fileName) : base(fileName) { }

        /// <summary>
        /// 初始化文件
        /// </summary>
        /// <param name="stream">文件</param>
        /// <param name="releaseStream">是否释放文件</param>
        protected MicronsByteBinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream) { }

        #endregion

        /// <summary>
        /// 获取option设定
        /// </summary>
        protected override void AnalysisAllOption()
        {
            // The order matters. Options and pins are parsed from EvData before PinsCountFilter
            // can trim the pins. Chunk handlers and subclass settings then run on that trimmed
            // set, and QSpeech comparisons depend on the parsed options.
            try
            {
                AnalysisOption(EvData);

                AnalysisPinsOption(EvData);

                PinsCountFilter();

                ExternalToolOptionSetting();
                SpecialOptionSetting();

                SetFrequencyOption();

                ReadFileChecksum();
            }
            catch (FaultException<BinFileErrorCode> e)
            {
                // The fault is rebuilt from its Code, so the bin-file error code reaches the
                // caller unchanged.
                throw new FaultException<BinFileErrorCode>(e.Code);
            }
            catch
            {
                // Every other exception, including a cast or lookup failure, is replaced by the
                // fixed FormatException.
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// 分析Options返回数组
        /// </summary>
        /// <param name="datas">option数据</param>
        protected virtual void AnalysisOption(byte[] datas)
        {
            // Replaces the whole option set with the one parsed for the chip series using
            // OptionRegister. If BinFile is not a BaseViewBinFile, nothing is set.
            if (BinFile is BaseViewBinFile baseViewBinFile)
            {
                baseViewBinFile.Option = OptionFactory.AnalysisOption(BinFileInfo.ChipSeries, datas, OptionRegister);
            }
        }

        /// <summary>
        /// 分析Pins返回数组
        /// </summary>
        /// <param name="datas">Pins数据</param>
        protected virtual void AnalysisPinsOption(byte[] datas)
        {
            if (BinFile is BaseViewBinFile baseViewBinFile)
            {
                // Replaces the whole pin set in the same way using PinsOptionRegister.
                // PinsCountFilter depends on this having run first.
                baseViewBinFile.Pins = OptionFactory.AnalysisPinsOption(BinFileInfo.ChipSeries, datas, PinsOptionRegister);
            }
        }
    }
}
