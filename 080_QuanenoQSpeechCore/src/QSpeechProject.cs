/*
 * Assembles one speech project for a chip series. It gets a series-specific rule table and bin
 * generator from the factory, then builds the chip, information, option, pin, voice-section,
 * mute-section and two sentence-page objects, all sharing that rule table and the rule switch.
 * Public methods edit sections and sentence steps by delegating to those objects. They notify the
 * sentence pages when sections shift and recompute ROM usage when sentences or steps are removed
 * or modified. Build and Demo hand the project to generators, and UpdateRomSize can take ROM sizes
 * from a saved result when file hashes show nothing changed.
 */
using Quaneno.Audio.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Quaneno.QSpeech.Core
{
    public class QSpeechProject
    {
        #region default factor
        /// <summary>
        /// Used when a section is added with VoiceEncodingFactor.Unknown; IxbeZo chips default to
        /// Option8, all other series to Option6.
        /// </summary>
        public VoiceEncodingFactor DefaultFactor => 
            Chip.Series == ChipSeries.IxbeZo ? VoiceEncodingFactor.Option8 : VoiceEncodingFactor.Option6;
        #endregion

        #region nested properties
        /// <summary>
        /// Created with this project before any other member is set, then passed to every option so
        /// that all of them share one set of rules.
        /// </summary>
        protected internal RulesTable RuleTable { get; }
        #endregion

        #region events
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<MessageEventArgs<string>> MessageChanged;
        #endregion

        #region readOnly Properties
        public ProjectInformation Info { get; }
        public ListRuleOption_Chip Chip { get; }
        public BaseOption<ItemType> Option { get; private set; }
        public PinsCollection Pins { get; }
        public Option_Section VoiceSection { get; }
        public Option_Section MuteSection { get; }
        public Option_Sentence Sentences { get; }
        public Option_Sentence Sentences_Page2 { get; }
        public BaseOption<SwitchType> PlaySpeedSync { get; }
        #endregion

        #region properties
        internal ScaleCodeType SCALE_CODE_TYPE { get; set; } = ScaleCodeType.Option4_1;
        #endregion

        #region internal Read-Only Properties
        internal bool RuleEnable { get; }
        #endregion

        #region Interface

        protected IBinFileGenerate BinGenerater { get; }

        #endregion Interface

        /// <summary>
        /// The rule table and generator are created first because every option takes the table;
        /// Initialize runs last so the initialize rule finds all members in place.
        /// </summary>
        public QSpeechProject(ChipSeries series, bool ruleEnable = true)
        {
            RuleEnable = ruleEnable;
            RuleTable = BinFileFactory.GetRulesTable(series, this);
            BinGenerater = BinFileFactory.GetBinGenerate(series);

            Chip = new ListRuleOption_Chip(series, RuleTable, ruleEnable);
            Info = new ProjectInformation(series, RuleTable, ruleEnable);
            Option = OptionFactory.GetOption(series, RuleTable, ruleEnable);
            Pins = OptionFactory.GetPins(series, RuleTable, ruleEnable);
            VoiceSection = new Option_Section(series, ItemType.VoiceSection, RuleTable, ruleEnable);
            MuteSection = new Option_Section(series, ItemType.MuteSection, RuleTable, ruleEnable);
            Sentences = new Option_Sentence(false, series, ItemType.Sentence, ItemType.SentenceType, RuleTable, Pins, ruleEnable);
            Sentences_Page2 = new Option_Sentence(false, series, ItemType.Sentence_Page2, ItemType.SentenceType_2nd, RuleTable, Pins, ruleEnable);
            PlaySpeedSync = new BaseOption<SwitchType>(SwitchType.Disable, true, series);

            Initialize();
        }
        public void Initialize()
        {
            RuleTable.InitializeRule.Excuse();
        }
        public void New()
        {
            Initialize();
            RuleTable.NewRule.Excuse();
        }
        /// <summary>
        /// The forwarding handler is attached only for this call and detached on both the normal
        /// and the error path, so repeated builds do not add duplicate subscriptions. Any failure,
        /// cancellation included, is rethrown as a plain Exception with the same message and the
        /// original as InnerException. If the series has no generator, nothing happens.
        /// </summary>
        public void Build(string path, QSpeechProjectBuildConfig config, CancellationToken cancellationToken = default)
        {
            try
            {
                if (BinGenerater != null)
                {
                    BinGenerater.ProgressChanged += BinGenerater_ProgressChanged;
                    BinGenerater.Build(path, this, config, cancellationToken);
                    BinGenerater.ProgressChanged -= BinGenerater_ProgressChanged;
                }
            }
            catch (Exception e)
            {
                if (BinGenerater != null)
                    BinGenerater.ProgressChanged -= BinGenerater_ProgressChanged;
                throw new Exception(e.Message, e);
            }
        }

        private void BinGenerater_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// The project check runs before the build; if the chip's series has no demo generator, the
        /// method returns without output.
        /// </summary>
        public void Demo(string path)
        {
            IDemoFileGenerate generate = BinFileFactory.GetDempFileGenerate(Chip.ICSeries);

            generate?.CheckProjectForBuild(this);

            if (generate == null)
                return;

            generate.Build(path, this);
        }

        public void Reload()
        {
            RuleTable.VoiceSectionReloadRule.Excuse();
        }
        /// <summary>
        /// Unknown is replaced by DefaultFactor here, and the empty-path overload below also ends
        /// up calling this one.
        /// </summary>
        public void AddVoiceSection(string path, VoiceEncodingFactor factor = VoiceEncodingFactor.Unknown)
        {
            VoiceSection.Add(path, factor == VoiceEncodingFactor.Unknown ? DefaultFactor : factor);
        }
        public void AddVoiceSection(VoiceEncodingFactor factor = VoiceEncodingFactor.Unknown)
        {
            AddVoiceSection(string.Empty, factor == VoiceEncodingFactor.Unknown ? DefaultFactor : factor);
        }
        public void ModifyVoiceSection(int index, NY3Section sourceSection)
        {
            VoiceSection.Move(sourceSection.Index, index);
        }
        public void AddMuteSection(int mute = 0, PlaySpeed speed = PlaySpeed.F9200)
        {
            MuteSection.Add(mute, speed);
        }

        /// <summary>
        /// Unlike adding, inserting passes the factor as given, with Unknown not replaced. It tells
        /// both sentence pages that sections changed, since later sections move.
        /// </summary>
        public void InsertVoiceSection(int index, string path, VoiceEncodingFactor factor)
        {
            VoiceSection.Insert(index, path, factor);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }
        public void InsertVoiceSection(int index, VoiceEncodingFactor factor)
        {
            InsertVoiceSection(index, string.Empty, factor);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }
        public void InsertMuteSection(int index, int mute, PlaySpeed speed = PlaySpeed.F9200)
        {
            MuteSection.Insert(index, mute, speed);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        public void RemoveVoiceSection(int index)
        {
            VoiceSection.RemoveAt(index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }
        public void RemoveMuteSection(int index)
        {
            MuteSection.RemoveAt(index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        public void AddStep(StepTableType tableType, int sentenceKey, NY3Section section = null)
        {
            Sentences.AddStep(tableType, sentenceKey, section);
        }

        public void InsertStep(StepTableType tableType, int stepIndex, NY3Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            Sentences.InsertStep(tableType, stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
        }
        /// <summary>
        /// Removing steps or sentences recomputes total ROM usage; adding and inserting steps
        /// through this class do not.
        /// </summary>
        public void RemoveStep(StepTableType tableType, int index)
        {
            Sentences.RemoveStep(tableType, index);
            CaculateTotalRomSize();
        }
        public void RemoveSentence(StepTableType tableType, int index)
        {
            Sentences.RemoveSentence(tableType, index);
            CaculateTotalRomSize();
        }
        /// <summary>
        /// Reuses cached ROM sizes only when everything still matches: the product version, the
        /// project file's MD5 against entry 0, and each voice file's MD5 against entries 1..n in
        /// order. result.Item2 must hold at least entry 0, which carries the project hash and the
        /// total ROM used.
        /// </summary>
        public void UpdateRomSize(string projectFilePath, Tuple<QuanenoRiffFileInfo.QuanenoRiffFileVersion, List<Tuple<string, int>>> result)
        {
            if (BinFileFactory.QuanenoProductVersion.FullVersion != result.Item1.FullVersion)
                return;
            if (!System.IO.File.Exists(projectFilePath))
                return;
            if (FileFactory.CalculateMD5Crypto(projectFilePath) != result.Item2[0].Item1)
                return;



            // One hash per voice section; a virtual, empty or missing path gives an empty string,
            // which later cancels the update.
            var samples = new List<string>();

            foreach (var section in VoiceSection.Items)
            {
                if (section.IsVirtualPath || string.IsNullOrEmpty(section.Path.Value) || !System.IO.File.Exists(section.Path.Value))
                    samples.Add(string.Empty);
                else
                    samples.Add(FileFactory.CalculateMD5Crypto(section.Path.Value));
            }
            // A trailing section with an empty path is left out of the comparison. For example,
            // sections A, B and an empty C give [hA, hB, ""] and then [hA, hB], which requires
            // exactly three result entries.
            if (VoiceSection.Items.Count > 0 && string.IsNullOrEmpty(VoiceSection.Items[VoiceSection.Items.Count - 1].Path.Value))
                samples.RemoveAt(samples.Count - 1);

            if (samples.Where(@file => string.IsNullOrEmpty(@file)).Count() > 0 || samples.Count != result.Item2.Count - 1)
                return;


            // Result entry i pairs with section i-1, because entry 0 describes the project itself.
            for (var i = 1; i < result.Item2.Count; i++)
            {
                if (samples[i - 1] != result.Item2[i].Item1)
                    return;
            }

            for (var i = 1; i < result.Item2.Count; i++)
            {
                // Section data is replaced with zero-filled arrays of the cached byte counts; e.g.
                // entry 1 sized 1200 gives section 0 two 1200-byte arrays, and its ROM size is
                // then recomputed from them.
                VoiceSection.Items[i - 1].ModifySectionData(
                    VoiceSection.Items[i - 1].SourceData,
                    new byte[result.Item2[i].Item2],
                    new byte[result.Item2[i].Item2],
                    VoiceSection.Items[i - 1].AudionType,
                    VoiceSection.Items[i - 1].SampleRate, 0);

                CalculateVoiceRomSize(VoiceSection.Items[i - 1]);
            }

            // Both the EV and OTP usage take the single total stored in entry 0.
            Chip.RomUsed_EV = result.Item2[0].Item2;
            Chip.RomUsed_OTP = result.Item2[0].Item2;
            Chip.RealRomUsed = true;

        }

        public void ModifySentence_Insert_Front(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            Sentences.ModifySentence_Insert_Front(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }
        public void ModifySentence_Insert_Back(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            Sentences.ModifySentence_Insert_Back(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }


        #region Page2 Ny3 Audio Source Setup

        public void AddStep_Page2(StepTableType tableType, int sentenceKey, NY3Section section = null)
        {
            Sentences_Page2.AddStep(tableType, sentenceKey, section);
        }

        public void InsertStep_Page2(StepTableType tableType, int stepIndex, NY3Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            Sentences_Page2.InsertStep(tableType, stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
        }

        public void RemoveStep_Page2(StepTableType tableType, int index)
        {
            Sentences_Page2.RemoveStep(tableType, index);
            CaculateTotalRomSize();
        }
        public void RemoveSentence_Page2(StepTableType tableType, int index)
        {
            Sentences_Page2.RemoveSentence(tableType, index);
            CaculateTotalRomSize();
        }

        public void ModifySentence_Insert_Front_Page2(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            Sentences_Page2.ModifySentence_Insert_Front(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }
        public void ModifySentence_Insert_Back_Page2(StepTableType tableType, NY3Step step, int sentenceNo)
        {
            Sentences_Page2.ModifySentence_Insert_Back(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }

        #endregion

        #region internal
        /// <summary>
        /// Lets code inside the assembly raise MessageChanged on the project's behalf.
        /// </summary>
        internal void RunMessageChanged(object sender, MessageEventArgs<string> e)
        {
            MessageChanged?.Invoke(sender, e);
        }
        /// <summary>
        /// Asks the generator for whole-project usage, stores the EV, OTP and OTP byte figures on
        /// the chip, then lets the chip update its recommended IC from them. BinGenerater must not
        /// be null here.
        /// </summary>
        internal void CaculateTotalRomSize()
        {
            RomsizeResult result = BinGenerater.CalculateTotalROMSize(this);

            Chip.RomUsed_EV = result.EV_ROMUsed;
            Chip.RomUsed_OTP = result.OTP_ROMUsed;
            Chip.RomUsed_OTP_Byte = result.OTP_ROMUsed_Byte;
            Chip.SetRecommedIC();
        }

        /// <summary>
        /// Stores all three per-section figures, then sets RomSize to the OTP or EV figure
        /// according to Chip.IsOTP.
        /// </summary>
        internal void CalculateVoiceRomSize(NY3Section section)
        {
            RomsizeResult result = BinGenerater.CalculateVoiceSize(Chip, section);
            section.RomSize_OTP = result.OTP_ROMUsed;
            section.RomSize_OTP_Byte = result.OTP_ROMUsed_Byte;
            section.RomSize_EV = result.EV_ROMUsed;
            section.RomSize = Chip.IsOTP ? result.OTP_ROMUsed : result.EV_ROMUsed;
        }
        #endregion

        /// <summary>
        /// Runs the table-wide rule only when RuleEnable is false, that is, when options were built
        /// with per-change rules switched off; a table without that rule is skipped.
        /// </summary>
        public void RunAllRule()
        {
            if (!RuleEnable)
                RuleTable.RunAllRule?.Excuse();
        }
        public void LanguageChange()
        {
            Info.LanguageChange();
            Sentences.LanguageChange();
            Sentences_Page2.LanguageChange();
        }
    }
}
