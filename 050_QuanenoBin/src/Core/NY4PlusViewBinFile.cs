/*
 * Holds the decoded contents of an NY4Plus BIN that carries QSpeech data and turns them into view
 * data for the configuration GUI. A reader calls one of the two Convert overloads. The
 * config-block overload hands the work to the base conversion. The QSpeech overload copies the
 * voice, mute, sentence, range, pin-sentence and POP data into the properties, builds Option and
 * Pins from the raw option data, and strips every pin not listed in the display set. GetSections
 * and GetSentences then expose that state filtered by element type, and GetOtpBuffer checks the
 * target OTP before applying the configured settings to the buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY4Plus BIN中某些在配置工具内是不存在的设定，转化后的View BIN类<br/>
    /// 实际上NY4Plus BIN可以直接保存为Configure Setup，只不过二者无法区分<br/>
    /// 在IO/OTP上BIN ViewServices设置不依赖配置工具，这样IO分页读取操作也不统一<br/>
    /// 所以NY4Plus BIN文件流程是BIN -> 转化BIN -> 数据流转化成Configure Setup -> GUI -> 保存Configure Setup
    /// </summary>
    internal class NY4PlusViewBinFile : IxbeZoViewBinFile, IQSpeechBinFile
    {
        /// <summary>
        /// QSpeech基础信息
        /// </summary>
        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; private set; }

        /// <summary>
        /// Voice区块
        /// </summary>
        public List<NY3VoiceSection> VoiceSections { get; private set; }

        /// <summary>
        /// Mute区块
        /// </summary>
        public List<MuteSection> MuteSections { get; private set; }

        /// <summary>
        /// Sentences表
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; }

        /// <summary>
        /// Sentences Second表(Dual表时使用)
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; private set; }

        /// <summary>
        /// Sentence区块范围
        /// </summary>
        public Dictionary<StepTableType, int> Range { get; private set; }

        /// <summary>
        /// Sentence区块范围(Dual表时使用)
        /// </summary>
        public Dictionary<StepTableType, int> Range_2nd { get; private set; }

        /// <summary>
        /// Pin区块
        /// </summary>
        public Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        /// <summary>
        /// Pin区块(Dual表时使用)
        /// </summary>
        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }

        /// <summary>
        /// POP区块
        /// </summary>
        public IRange POP_Sentence { get; private set; }

        /// <summary>
        /// POP区块(Dual表时使用)
        /// </summary>
        public IRange POP_Sentence_2nd { get; private set; }

        /// <summary>
        /// NY4Plus View BIN构造函数
        /// </summary>
        /// <param name="binFileReader"></param>
        internal NY4PlusViewBinFile(BinFileReader binFileReader) : base(binFileReader) { }

        /// <summary>
        /// 根据选项获取含有设定值的OTP buffer
        /// </summary>
        /// <param name="id"></param>
        /// <param name="revision"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only OTP bodies of the NY4PLUSCODE and IXBEZO_B families can take this image; any
            // other id is rejected before the buffer is touched.
            if (OtpManager.GetBodies(ChipFamily.NY4PLUSCODE, ChipFamily.IXBEZO_B).All(otp => otp.Id != id))
            {
                // The OTP id goes into the error parameters under OTP_ID; a null description is
                // replaced by an empty string.
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            // Without an OTP image there is nothing to size-check or modify, so this is reported
            // before any body lookup.
            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
            }
            // The body for this id and revision supplies the ROM size and the function set checked
            // next.
            var targetOtp = OtpManager.GetBody(id, revision);

            // An image larger than the target ROM is refused, e.g. a 4096-byte buffer against a
            // 2048-byte ROM; equal sizes pass.
            if (targetOtp.RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
            //配置工具创建的NY4PlusBin，在芯片是NY3P系列时，只要Reset禁用，就会创建没有ExternalReset的OTP
            if (!targetOtp.Supports(OtpFunction.ExternalReset) && TryGetOption(OptionItem.ExternalReset, out Option<SwitchType> ExternalReset) && ExternalReset.Value == SwitchType.Disabled)
            {
                // A target without ExternalReset support combined with a stored Reset option of
                // Disabled is refused, and the option is reported under the name Reset.
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_OPTION, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() }, { "OPTION_NAME", "Reset" } });
            }

            // The modifier is built only after every check passes; Execute applies the config to
            // it, and its OtpBuffer becomes the successful result.
            var otpModify = GetOtpModify(id, revision, config);
            otpModify.Execute();
            return new BinBufferResult(otpModify.OtpBuffer);
        }

        #region NY4Plus BIN

        /// <summary>
        /// NY4Plus BIN内部信息转化
        /// </summary>
        /// <param name="configBlockInfo"></param>
        internal bool Convert(QuanenoRiffNY4ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // The cast selects the base-class overload that takes the abstract block info.
                // Without it, overload resolution would pick this same method again and recurse.
                return Convert((QuanenoRiffAbstractConfigBlockInfo)configBlockInfo);
            }
            catch
            {
                // Any exception raised during conversion is swallowed and reported to the caller
                // as false.
                return false;
            }
        }

        #endregion NY4Plus BIN

        #region QSpeech BIN

        /// <summary>
        /// QSpeech BIN内部信息转化
        /// </summary>
        /// <param name="qSpeechInfo"></param>
        internal bool Convert(QuanenoRiffNY4QSpeechInfo qSpeechInfo)
        {
            try
            {
                // The check keeps CodeGenerator from being added twice when it is already present.
                if (!ApplicationIds.Contains(ToolId.CodeGenerator))
                {
                    // NY4Plus BIN内部可能含有QSpeech信息，如果BIN是有QSpeech信息的NY4Plus Bin，则不/会生成
                    ApplicationIds.Add(ToolId.CodeGenerator);
                }

                // The properties take the parsed data as returned by qSpeechInfo. The removals
                // below then edit these collections in place.
                QSpeechBinFileInfo = qSpeechInfo.BinFileBaseInfo;
                VoiceSections = qSpeechInfo.VoiceSections;
                MuteSections = qSpeechInfo.MuteSections;
                Sentences = qSpeechInfo.Sentences;
                Sentences_2nd = qSpeechInfo.Sentences_2nd;
                Range = qSpeechInfo.Range;
                Range_2nd = qSpeechInfo.Range_2nd;
                Pin_Sentence = qSpeechInfo.Pin_Sentence;
                Pin_Sentence_2nd = qSpeechInfo.Pin_Sentence_2nd;
                POP_Sentence = qSpeechInfo.POP_Sentence;
                POP_Sentence_2nd = qSpeechInfo.POP_Sentence_2nd;
                // Option must be built before Pins, because the pin conversion takes the finished
                // Option as input.
                Option = new MicronsQSpeechOption(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.OptionData);
                Pins = new MicronsQSpeechPins(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.PinsData, Option);

                //外部IO信号控制显示/隐藏的信号
                List<PinType> infoOutput = null;
                // For the first table set, the hidden pins are taken from the first NY4plusStep
                // met: every OutputSignal key that is absent from DisplayPins. That list is then
                // removed from every step. For example, with DisplayPins {A, B} and a first step
                // that outputs A, B and C, C is stripped from all steps.
                foreach (var table in Sentences)
                {
                    foreach (var step in table.Value.OfType<NY4plusStep>())
                    {
                        if (infoOutput == null)
                        {
                            infoOutput = step.OutputSignal.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList();
                        }
                        foreach (var pinType in infoOutput)
                        {
                            step.OutputSignal.Remove(pinType);
                        }
                    }
                }
                // Resetting the list makes the second table set compute its hidden pins from its
                // own first step instead of reusing those of the first set.
                infoOutput = null;
                // A null Sentences_2nd is treated as an empty dictionary, so the loop is skipped.
                foreach (var table in Sentences_2nd ?? new Dictionary<StepTableType, List<IStep>>())
                {
                    foreach (var step in table.Value.OfType<NY4plusStep>())
                    {
                        if (infoOutput == null)
                        {
                            infoOutput = step.OutputSignal.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList();
                        }
                        foreach (var pinType in infoOutput)
                        {
                            step.OutputSignal.Remove(pinType);
                        }
                    }
                }

                //infoOutputRange
                infoOutput = Pin_Sentence.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList();
                // The keys are collected into a list first so that the dictionary is not modified
                // while it is being enumerated.
                foreach (var pinType in infoOutput)
                {
                    Pin_Sentence.Remove(pinType);
                }

                infoOutput = Pin_Sentence_2nd.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList();
                foreach (var pinType in infoOutput)
                {
                    Pin_Sentence_2nd.Remove(pinType);
                }

                //infoPins
                infoOutput = Pins.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList();
                // Pins are pruned by the same DisplayPins rule as the sentences and the pin
                // sentences.
                foreach (var pinType in infoOutput)
                {
                    Pins.Remove(pinType);
                }
                return true;
            }
            catch
            {
                // Properties assigned before a failure keep their new values, so a false result
                // can leave the object partly converted.
                return false;
            }
        }

        /// <summary>
        /// 获取Voice/Mute区块
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<T> GetSections<T>()
        {
            // Voice sections come first, followed by mute sections when MuteSections is not null.
            // OfType keeps only the elements that are of type T.
            var temp = VoiceSections.OfType<T>().ToList();
            if (MuteSections != null)
            {
                temp.AddRange(MuteSections.OfType<T>().ToList());
            }

            return temp;
        }

        /// <summary>
        /// 获取Sentences
        /// </summary>
        /// <returns></returns>
        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>()
        {
            // Both mode keys are always present, so callers can index Second even when no second
            // table exists; that entry is then empty.
            Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> result = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>()
            {
                { SentencesModeType.First, new Dictionary<StepTableType, List<T>>() },
                { SentencesModeType.Second, new Dictionary<StepTableType, List<T>>() },
            };


            foreach (var table in Sentences)
            {
                // Add would throw on a duplicate key, but the keys come from a dictionary and are
                // therefore unique.
                result[SentencesModeType.First].Add(table.Key, table.Value.OfType<T>().ToList());
            }

            // When Sentences_2nd is null, the Second entry stays an empty dictionary.
            if (Sentences_2nd != null)
            {
                foreach (var table in Sentences_2nd)
                {
                    result[SentencesModeType.Second].Add(table.Key, table.Value.OfType<T>().ToList());
                }
            }
            return result;
        }


        #endregion QSpeech BIN
    }
}
