/*
 * Routes NY3WA OTP and EV build and size requests to other NY3 generators according to the
 * project's encode type. The EV class also assembles the NY3WABinFile that goes with the generated
 * bytes. A build validates the project, encodes the EV data, and then GenerateBinFile copies
 * sections, mute sections, sentences for both pages, pin and POP ranges and the supplied EV and
 * OTP bytes into the bin file. Building and sizing do not always choose the same generator: for
 * OTP, BIT5 builds through the MA generator but is sized through the DB generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;


namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// NY3WA OTP 產生器
    /// </summary>
    internal class NY3WAOTPGenerater : IOTPBuilder
    {

        /// <summary>
        /// ROM 對齊單元
        /// </summary>
        public int ALIGNMENT_STEP
        {
            // The alignment step is a fixed 16 and has no setter.
            get { return 16; }
        }

        /// <summary>
        /// 依編碼格式呼叫對應 OTP 產生器
        /// </summary>
        /// <param name="project">專案</param>
        /// <returns>bytes</returns>
        public byte[] Build(QSpeechProject project)
        {
            // The "as" cast yields null for any option that is not an NY3Option, so such projects
            // fall through to the CB generator.
            NY3Option option = project.Option as NY3Option;
            // Only BIT5 goes to the MA generator; BIT4 ADPCM, LP9000, PCM and any other value go
            // to the CB generator.
            return (option != null && option.EncodeType.Value == AudioEncodeType.BIT5) ?
                new NY3MAOTPGenerater().Build(project) : //BIT 5
                new NY3CBOTPGenerater().Build(project); //BIT4 ADPCM, LP9000, PCM
        }


        /// <summary>
        /// 計算聲音資料區之大小
        /// </summary>
        /// <param name="body">晶片，沒用到</param>
        /// <param name="section">單元資料</param>
        /// <param name="sizeAlignment">是否要對齊</param>
        /// <returns>bytes</returns>
        public int CaculateVoiceSize(ICBody body, NY3Section section, bool sizeAlignment = true)
        {
            // The body argument is ignored and NY3P065B is always passed. The BIT4 branch forces
            // alignment to true whatever sizeAlignment says; every other encode type goes to the
            // DB generator, which honours sizeAlignment.
            return (section.EncdoeType == AudioEncodeType.BIT4) ?
                new NY3CBOTPGenerater().CaculateVoiceSize(ICBody.NY3P065B, section, true) : //NY3C065B = NY3P065B 
                new NY3DBOTPGenerater().CaculateVoiceSize(ICBody.NY3P065B, section, sizeAlignment); //NY3D065B = NY3P065B 
        }


        /// <summary>
        /// 計算 OTP 用了多少 rom
        /// </summary>
        /// <param name="project"></param>
        /// <param name="sizeAlignment"></param>
        /// <returns>bytes</returns>
        public int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            NY3Option option = project.Option as NY3Option;
            // A null or non-NY3 option takes the DB branch here, whereas Build sends it to CB.
            // BIT4 again forces alignment on.
            return (option != null && option.EncodeType.Value == AudioEncodeType.BIT4) ?
                new NY3CBOTPGenerater().CaculateTotalROMSize(project, true) : //NY3C065B = NY3P065B
                new NY3DBOTPGenerater().CaculateTotalROMSize(project, sizeAlignment); //NY3D065B = NY3P065B
        }
    }

    /// <summary>
    /// NY3WA EV 產生器
    /// </summary>
    internal class NY3WAEVGenerate : AbstractNY3BGenerater
    {
        #region override
        /// <summary>
        /// 依編碼格式呼叫 EV 產生器產生 EV
        /// </summary>
        /// <param name="project">專案</param>
        /// <returns>bytes</returns>
        public override byte[] Build(QSpeechProject project)
        {
            // Validation runs before any encoding, so an invalid project throws before any EV
            // bytes are produced.
            CheckProjectForBuild(project);
            NY3Option option = project.Option as NY3Option;
            // BIT4 uses the CB EV generator. BIT5, every other encode type and a non-NY3 option
            // all use the MA EV generator.
            return (option != null && option.EncodeType.Value == AudioEncodeType.BIT4) ?
                new NY3CBEVGenerater().Build(project) : //BIT4
                new NY3MAEVGenerater().Build(project);
        }

        /// <summary>
        /// 實際創造板號檔物件的地方
        /// </summary>
        /// <param name="project">專案</param>
        /// <param name="ev">已經產生的EV bytes</param>
        /// <param name="otp">已經產生的OTP bytes</param>
        /// <returns></returns>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            // This is a direct cast, so a non-NY3 option throws InvalidCastException here instead
            // of falling back as in Build. BIT5 maps to series NY3B12303D and everything else to
            // NY3B12303.
            var chipSeries = (((NY3Option)project.Option).EncodeType.Value == AudioEncodeType.BIT5) ?
                Quaneno.Core.ChipSeries.NY3B12303D : Quaneno.Core.ChipSeries.NY3B12303;

            // The chip value is formatted to text for the bin-file info, and the Q-Speech product
            // attribute and factory version are attached.
            var binFile = new NY3WABinFile(new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, chipSeries, project.Info.Client.Value),
                new AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion);

            binFile.QSpeechBinFileInfo.RecommendedIC = string.Empty;

            binFile.QSpeechBinFileInfo.UsedRom = project.Chip.RomUsed;

            // bin is the same object as binFile; both names are used below, and bin is what is
            // returned.
            NY3WABinFile bin = binFile;
            var tool = new QuanenoRiffToolInfo();
            // The factory version is copied into a ProductVersion to obtain its FullVersion text
            // for the tool entry.
            var ver = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor,
    BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);
            tool.Tools.Add(String.Format("{0} {1}", "Q-Speech", ver.FullVersion));
            bin.ExternChunk.Add(tool);

            #region 加入 section
            // Only sections that have a file name or a positive mute are written, which skips
            // empty slots; the order of Items is kept.
            var voiceSections = project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0);
            foreach (NY3Section section in voiceSections)
            {
                NY3VoiceSection voiceSection = new NY3VoiceSection();
                voiceSection.FilePath = section.Path.Value;
                voiceSection.FileName = section.FileName;
                voiceSection.SampleRate = section.SampleRate;
                voiceSection.PlaySpeed = (int)section.PlaySpeed.Value;
                voiceSection.Factor = section.Factor.Value.GetDescription();
                voiceSection.SourceLength = section.SourceData.Length;
                // The jump size includes the trailing mute: 1000 encoded EV bytes plus a mute of
                // 32 give 1032. TestJumpRomSize below uses only the 1000.
                voiceSection.JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value;
                voiceSection.TestJumpRomSize = section.EncodeData_EV.Length;
                // This is integer division: a RomSize_EV of 4096 with an alignment of 16 gives
                // 256, and any remainder is dropped.
                voiceSection.SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment;
                voiceSection.RomSize = section.RomSize_EV;
                voiceSection.OtpRomSize = section.RomSize_OTP;
                // The byte cast keeps only the low 8 bits of BaseMute.
                voiceSection.BaseMute = (byte)section.BaseMute;
                binFile.VoiceSections.Add(voiceSection);
            }
            #endregion

            #region 加入 mute section
            // Mute sections with a zero mute length are left out of the bin file.
            var muteSections = project.MuteSection.Items.Where(section => section.Mute.Value > 0);
            foreach (NY3Section section in muteSections)
            {
                MuteSection muteSection = new MuteSection();
                muteSection.MuteLength = section.Mute.Value;
                muteSection.PlaySpeed = (int)section.PlaySpeed.Value;
                binFile.MuteSections.Add(muteSection);
            }
            #endregion

            #region 加入 sentence
            Dictionary<NY3StepTable, 
                List<IStep>> sent = new Dictionary<NY3StepTable, List<IStep>>(); //因為不同模式下的sentence不能共用，在 1st page 要的member 在2nd page會是null
            sent.Add(project.Sentences[StepTableType.Normarl], binFile.Sentences[StepTableType.Normarl]);
            sent.Add(project.Sentences_Page2[StepTableType.Normarl], binFile.Sentences_2nd[StepTableType.Normarl]);
            foreach (KeyValuePair<NY3StepTable,
                List<IStep>> kp in sent)
            {
                // A disabled table adds nothing, so its destination list stays as the bin file
                // created it.
                if (kp.Key.Enabled)
                {
                    // Each step is converted by GetStep in the table's enumeration order.
                    foreach (NY3Step step in kp.Key)
                        kp.Value.Add(GetStep(step));

                }
            }
            #endregion

            #region 加入 Range
            // Only the TRG pin is mapped, to the Normal table.
            Dictionary<PinType, StepTableType> paes = new Dictionary<PinType, StepTableType>();
            paes.Add(PinType.TRG, StepTableType.Normarl);

            foreach (KeyValuePair<PinType, StepTableType> kp in paes)
            {
                NY3Pin pin = project.Pins[kp.Key] as NY3Pin;
                // -1 marks "no range": it is used when the pin is missing, is not an NY3Pin, or
                // has its range disabled, and the same applies to each page separately.
                binFile.Range[kp.Value] = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;
                binFile.Range_2nd[kp.Value] = (pin != null && pin.Range_2nd.Enabled) ? pin.Range_2nd.Value : -1;
            }
            #endregion

            #region Add Option

            #region For Pin & POP
            // OT0 and OT1 get per-pin sentence ranges for both pages, following the same -1
            // convention.
            foreach (PinType p in new PinType[] { PinType.OT0, PinType.OT1 }) /* vs. Base Option */
            {
                NY3Pin pin = project.Pins[p] as NY3Pin;
                binFile.Pin_Sentence[p].Range = (pin != null && pin.Range.Enabled) ? pin.Range.Value : -1;
                binFile.Pin_Sentence_2nd[p].Range = (pin != null && pin.Range_2nd.Enabled) ? pin.Range_2nd.Value : -1;
            }

            // The POP sentence range for each page is its value when enabled and -1 otherwise.
            binFile.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ?
                project.Sentences.POPSentence.Value : -1;

            binFile.POP_Sentence_2nd.Range = project.Sentences_Page2.POPSentence.Enabled ?
                project.Sentences_Page2.POPSentence.Value : -1;
            #endregion

            #endregion

            // The EV and OTP arrays are stored exactly as the caller passed them.
            binFile.EvData = ev;
            binFile.OtpData = otp;
            return bin;
        }

        /// <summary>
        /// 計算ROM空間
        /// </summary>
        /// <param name="project">專案</param>
        /// <returns>bytes</returns>
        public override int CaculateTotalROMSize(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // The dispatch matches the EV build except that non-BIT4 projects are sized through
            // the DB EV generator, not the MA one.
            return (option != null && option.EncodeType.Value == AudioEncodeType.BIT4) ?
                new NY3CBEVGenerater().CaculateTotalROMSize(project) :
                    new NY3DBEVGenerater().CaculateTotalROMSize(project);
        }

        /// <summary>
        /// 計算聲音區之大小
        /// </summary>
        /// <param name="body">晶片</param>
        /// <param name="section">聲音單元</param>
        /// <returns>bytes</returns>
        public override int CaculateVoiceSize(ICBody body, NY3Section section)
        {
            // The body argument is ignored. BIT4 is sized against NY3C065B and every other type
            // against NY3D065B.
            return (section.EncdoeType == AudioEncodeType.BIT4) ?
                new NY3CBEVGenerater().CaculateVoiceSize(ICBody.NY3C065B, section) :
                    new NY3DBEVGenerater().CaculateVoiceSize(ICBody.NY3D065B, section);
        }
        #endregion

        /// <summary>
        /// 檢查資料正確性
        /// </summary>
        /// <param name="project">專案</param>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            // Base checks run first, so their errors take priority over the NY3WA-specific ones.
            base.CheckProjectForBuild(project);
            // Every pin value is cast directly to NY3Pin, so a non-NY3 pin throws here. Later
            // lookups of TRG, OT0 or OT1 throw KeyNotFoundException if the pin is absent.
            Dictionary<PinType, NY3Pin> ny3pin = project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);

            #region section 檢查

            //檢查總步數
            var sentence = project.Sentences[StepTableType.Normarl];
            // The sentence-count and step-count limits are checked against the first-page Normal
            // table.
            if (sentence.SentenceCount > sentence.MaxSentenceCount)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052,
                string.Format("{0}", sentence.MaxSentenceCount)));

            //檢查句子步數不可大於最大步數
            if (sentence.SentenceCollection.Any(sentence0 => sentence0.Count > sentence.MaxStepCount))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053,
                string.Format("{0}", sentence.MaxStepCount)));
            #endregion

            #region  range

            //檢查 Sentence
            if (!CheckForSetneceRange(ny3pin[PinType.TRG].Range))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024,
                    ny3pin[PinType.TRG].Text, ny3pin[PinType.TRG].InputOption.TriggerFunction.List[ny3pin[PinType.TRG].InputOption.TriggerFunction.Value].Text, string.Empty));
            
            // The TRG range is checked for each page. The error message carries the pin text, the
            // selected trigger-function text, and " (2nd Mode)" for the second page.
            if (!CheckForSetneceRange(ny3pin[PinType.TRG].Range_2nd))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024,
                    ny3pin[PinType.TRG].Text, ny3pin[PinType.TRG].InputOption.TriggerFunction.List[ny3pin[PinType.TRG].InputOption.TriggerFunction.Value].Text, " (2nd Mode)"));
            
            //檢查 Pin of OT0 , OT1
                foreach (PinType p in new PinType[] { PinType.OT0, PinType.OT1 }) /* vs. Base Option */
                {
                    // OT0 and OT1 ranges on both pages report E0033 with the pin's text.
                    if (!CheckForSetneceRange(ny3pin[p].Range))
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, ny3pin[p].Text, string.Empty));

                    if (!CheckForSetneceRange(ny3pin[p].Range_2nd))
                        throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, ny3pin[p].Text, " (2nd Mode)"));
                }

            //檢查 POP
            if (!CheckForSetneceRange(project.Sentences.POPSentence))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));

                // Both POP sentences are checked, with "POP" as the name and the second-page
                // suffix on the latter.
                if (!CheckForSetneceRange(project.Sentences_Page2.POPSentence))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", " (2nd Mode)"));
            #endregion

            // Output signals are checked last, after all range checks have passed.
            CheckStepOutputSignal(project);
        }

        /// <summary>
        /// 將 Step 序列化，回傳步數物件
        /// </summary>
        /// <param name="step">步數實際資料</param>
        /// <returns>序列化後的步數</returns>
        static NY3WAStep GetStep(NY3Step step)
        {
            // Sentence numbers become one-based, so SentenceNO 0 is written as 1. SectionType is 1
            // when the section's type equals the enum default and 0 otherwise.
            var tempStep = new NY3WAStep 
            {
                Sentence = step.SentenceNO + 1,
                SectionType = (byte)((step.Section.Value.SectionType == default(SectionType)) ? 1 : 0),
                SectionIndex = step.Section.Value.Index,
                PlaySpeed = (int)step.PlaySpeed.Value,
                IsEnd = step.IsEndStep,
                Invert = step.Invert.Value.GetDescription()
            };

            // Only OT0, OT1 and TRG output signals are copied, each as its description string.
            tempStep.OutputSignal[PinType.OT0] = step.OutputSignal[PinType.OT0].Value.GetDescription();
            tempStep.OutputSignal[PinType.OT1] = step.OutputSignal[PinType.OT1].Value.GetDescription();
            tempStep.OutputSignal[PinType.TRG] = step.OutputSignal[PinType.TRG].Value.GetDescription();
            return tempStep;
        }

    }
}
