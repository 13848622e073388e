/*
 * Aggregates one chip project: chip choice, pins, MIDI, voice and mute sections, two sentence
 * pages, two tone envelopes and patches, and build output. The constructor obtains the rule table
 * and bin generator for the chip series from ChipSeriesFactory, gives every option the same rule
 * table and ruleEnable flag, and finally runs the initialize rule. Section insert, remove and move
 * methods edit the section list first and then call OnSectionChanged on both sentence pages. Step
 * and sentence removals and modifications recompute the total ROM size through the bin generator,
 * which also writes the used sizes back to Chip. Build relays the generator's progress through
 * ProgressChanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Coro;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Quaneno.QTone.Core
{
    public class QToneProject
    {
        protected IBinFileGenerate BinGenerater { get; }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<MessageEventArgs<string>> MessageChanged;
        /// <summary>
        /// Shared by every option so their value-change rules come from one table.
        /// </summary>
        protected internal RulesTable RuleTable { get; }
        public ProjectInformation Info { get; }
        public IOption Option { get; private set; }
        public ListRuleOption_Chip Chip { get; }
        public PinsCollection Pins { get; }
        public Option_Section MidiSection { get; }
        public Option_Section VoiceSection { get; }
        public Option_Section MuteSection { get; }
        public Option_Sentence Sentences { get; }
        public Option_Sentence Sentences_Page2 { get; }
        public Envelope Tone1Envelope { get; private set; }
        public Envelope Tone2Envelope { get; private set; }
        public Patch Tone1Patch { get; private set; }
        public Patch Tone2Patch { get; private set; }
        public BaseOption<SwitchType> PlaySpeedSync { get; }
        /// <summary>
        /// When false, options do not run their rules as values change; RunAllRule is the way to
        /// apply them afterwards.
        /// </summary>
        internal bool RuleEnable { get; }
        internal object Lock { get; } = new object();

        public QToneProject(ChipSeries series, bool ruleEnable = true)
        {
            RuleEnable = ruleEnable;
            // The rule table receives this project before any other property is assigned, so at
            // that moment Chip, Pins and the sections are still null.
            RuleTable = ChipSeriesFactory.GetRulesTable(series, this);
            BinGenerater = ChipSeriesFactory.GetBinGenerater(series);

            Chip = new ListRuleOption_Chip(series, RuleTable, ruleEnable);
            Info = new ProjectInformation(series, RuleTable, ruleEnable);
            Option = OptionFactory.GetOption(series, RuleTable, ruleEnable);
            // Pins must exist before the sentence pages below, which receive it.
            Pins = OptionFactory.GetPins(series, RuleTable, ruleEnable);
            MidiSection = new Option_Section(series, ItemType.MidiSection, RuleTable, ruleEnable);
            VoiceSection = new Option_Section(series, ItemType.VoiceSection, RuleTable, ruleEnable);
            MuteSection = new Option_Section(series, ItemType.MuteSection, RuleTable, ruleEnable);
            // The two pages differ in their item types and in the page flag: false here, true for
            // page 2.
            Sentences = new Option_Sentence(false, series, ItemType.Sentence, ItemType.SentenceType, Pins, RuleTable, false, ruleEnable);
            Sentences_Page2 = new Option_Sentence(false, series, ItemType.Sentence_Page2, ItemType.SentenceType_2nd, Pins, RuleTable, true, ruleEnable);
            // Each tone gets its own envelope and patch instances, built against the same rule
            // table.
            Tone1Envelope = new Envelope(series, RuleTable, ruleEnable);
            Tone2Envelope = new Envelope(series, RuleTable, ruleEnable);
            Tone1Patch = new Patch(series, RuleTable, ruleEnable);
            Tone2Patch = new Patch(series, RuleTable, ruleEnable);
            PlaySpeedSync = new BaseOption<SwitchType>(SwitchType.On, true, series);
            // Runs last, once every option the rules might touch has been assigned.
            Initialize();
        }

        /// <summary>
        /// Language changed
        /// </summary>
        public void LanguageChange() 
        {
            // Refreshes display text only for the project information and the two sentence pages.
            Info.LanguageChange();
            Sentences.LanguageChange();
            Sentences_Page2.LanguageChange();
        }

        /// <summary>
        /// Initialization project
        /// </summary>
        public void Initialize()
        {
            // Run Initialize rule.
            RuleTable.InitializeRule.Excuse();
        }

        /// <summary>
        /// Make bin
        /// </summary>
        public void Build(string path, bool generatecheckList = false, CancellationToken cancellationToken = default)
        {
            try
            {
                // Without a generator for the series, Build returns without doing anything.
                if(BinGenerater is not null)
                {
                    // The progress relay is attached only for the duration of one build and
                    // detached on both the normal and the failing path, so repeated builds do not
                    // stack handlers.
                    BinGenerater.ProgressChanged += BinGenerater_ProgressChanged;
                    BinGenerater.Build(path, this, generatecheckList, cancellationToken);
                    BinGenerater.ProgressChanged -= BinGenerater_ProgressChanged;


                }
            }
            catch(Exception ex)
            {
                if(BinGenerater is not null)
                {
                    BinGenerater.ProgressChanged -= BinGenerater_ProgressChanged;
                }

                // Rewraps the failure with the same message and keeps the original, including a
                // cancellation, as the inner exception.
                throw new Exception(ex.Message, ex);
            }
        }

        private void BinGenerater_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards the generator as sender, not this project.
            ProgressChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Add mute section
        /// </summary>
        /// <param name="mute"></param>
        /// <param name="tempo"></param>
        public void AddMuteSection(int mute = 0, PlayTempo tempo = PlayTempo.F117)
        {
            // Only appends the section; the insert, remove and move methods are the ones that also
            // refresh the sentence pages.
            MuteSection.Add(mute, tempo);
        }

        /// <summary>
        /// Insert mute section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="mute"></param>
        /// <param name="tempo"></param>
        public void InsertMuteSection(int index, int mute, PlayTempo tempo = PlayTempo.F117)
        {
            MuteSection.Insert(index, mute, tempo);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Remove mute section
        /// </summary>
        /// <param name="index"></param>
        public void RemoveMuteSection(int index)
        {
            MuteSection.RemoveAt(index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Add voice section
        /// </summary>
        /// <param name="factor"></param>
        public void AddVoiceSection(VoiceEncodingFactor factor = VoiceEncodingFactor.High)
        {
            AddVoiceSection(string.Empty, factor);
        }

        /// <summary>
        /// An empty path adds a section with no source file, as the parameterless overload does.
        /// </summary>
        public void AddVoiceSection(string path, VoiceEncodingFactor factor)
        {
            VoiceSection.Add(path, factor);
        }

        /// <summary>
        /// Add midi section
        /// </summary>
        /// <param name="tempo"></param>
        public void AddMidiSection(PlayTempo tempo = PlayTempo.F117)
        {
            AddMidiSection(string.Empty, tempo);
        }

        /// <summary>
        /// Add midi section
        /// </summary>
        /// <param name="path"></param>
        /// <param name="temp"></param>
        public void AddMidiSection(string path, PlayTempo temp)
        {
            MidiSection.Add(path, temp);
        }

        public void InsertMidiSection(int index, PlayTempo tempo)
        {
            // Delegates with an empty path.
            InsertMidiSection(index, string.Empty, tempo);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }
        /// <summary>
        /// Insert midi section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="path"></param>
        /// <param name="tempo"></param>
        public void InsertMidiSection(int index, string path, PlayTempo tempo)
        {
            MidiSection.Insert(index, path, tempo);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Insert voice section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="path"></param>
        /// <param name="factor"></param>
        public void InsertVoiceSection(int index, string path, VoiceEncodingFactor factor)
        {
            VoiceSection.Insert(index, path, factor);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Insert voice section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="factor"></param>
        public void InsertVoiceSection(int index, VoiceEncodingFactor factor)
        {
            // Delegates with an empty path.
            InsertVoiceSection(index, string.Empty, factor);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Remove midi section
        /// </summary>
        /// <param name="index"></param>
        public void RemoveMidiSection(int index)
        {
            MidiSection.RemoveAt(index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Remove voice section
        /// </summary>
        /// <param name="index"></param>
        public void RemoveVoiceSection(int index)
        {
            VoiceSection.RemoveAt(index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Modify Midi Section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sourceSection"></param>
        public void ModifyMidiSection(int index, NY2Section sourceSection)
        {
            // Moves the section from its current index to the target index; the sentence pages are
            // refreshed because section indexes shift.
            MidiSection.Move(sourceSection.Index, index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        /// <summary>
        /// Modify Voice Section
        /// </summary>
        /// <param name="index"></param>
        /// <param name="sourceSection"></param>
        public void ModifyVoiceSection(int index, NY2Section sourceSection)
        {
            // Moves the voice section from its current index to the target index, as the MIDI
            // variant does.
            VoiceSection.Move(sourceSection.Index, index);
            Sentences.OnSectionChanged();
            Sentences_Page2.OnSectionChanged();
        }

        public void AddStep(StepTableType tableType, int sentenceKey, NY2Section section = null)
        {
            // Adding or inserting steps forwards to the page without recomputing the ROM size;
            // removals and sentence modifications do recompute it.
            Sentences.AddStep(tableType, sentenceKey, section);
        }

        public void InsertStep(StepTableType tableType, int stepIndex, NY2Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            Sentences.InsertStep(tableType, stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
        }

        public void RemoveStep(StepTableType tableType, int index)
        {
            Sentences.RemoveStep(tableType, index);
            // Recomputed after the removal so the totals reflect the reduced step table.
            CaculateTotalRomSize();
        }

        public void RemoveSentence(StepTableType tableType, int index)
        {
            Sentences.RemoveSentence(tableType, index);
            CaculateTotalRomSize();
        }

        public void ModifySentence_Insert_Front(StepTableType tableType, NY2Step step, int sentenceNo)
        {
            Sentences.ModifySentence_Insert_Front(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }

        public void ModifySentence_Insert_Back(StepTableType tableType, NY2Step step, int sentenceNo)
        {
            Sentences.ModifySentence_Insert_Back(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }

        #region 2nd Page
        public void AddStep_Page2(StepTableType tableType, int sentenceKey, NY2Section section = null)
        {
            Sentences_Page2.AddStep(tableType, sentenceKey, section);
        }

        public void InsertStep_Page2(StepTableType tableType, int stepIndex, NY2Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            Sentences_Page2.InsertStep(tableType, stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
        }

        public void RemoveStep_Page2(StepTableType tableType, int index)
        {
            try
            {
                Sentences_Page2.RemoveStep(tableType, index);
                CaculateTotalRomSize();
            }
            catch(Exception ex)
            {
                // Any failure is rewrapped with the original exception kept as inner.
                throw new Exception(ex.Message, ex);
            }

            
        }

        public void RemoveSentence_Page2(StepTableType tableType, int index)
        {
            Sentences_Page2.RemoveSentence(tableType, index);
            CaculateTotalRomSize();
        }

        public void ModifySentence_Insert_Front_Page2(StepTableType tableType, NY2Step step, int sentenceNo)
        {
            Sentences_Page2.ModifySentence_Insert_Front(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }

        public void ModifySentence_Insert_Back_Page2(StepTableType tableType, NY2Step step, int sentenceNo)
        {
            Sentences_Page2.ModifySentence_Insert_Back(tableType, step, sentenceNo);
            CaculateTotalRomSize();
        }
        #endregion

        #region Internal Function
        /// <summary>
        /// Lets internal collaborators raise this project's MessageChanged event.
        /// </summary>
        internal void RunMessageChanged(object sender, MessageEventArgs<string> e)
        {
            MessageChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Stores both the OTP and the EV size on the section, then picks the one matching the
        /// chip. For example, OTP 1000 and EV 1200 with Chip.IsOTP true give RomSize 1000.
        /// </summary>
        internal void CalculateVoiceRomSize(NY2Section section)
        {
            var size = BinGenerater.CalculateVoiceSize(Chip, section);

            section.RomSize_OTP = size.OTP_ROMUsed;
            section.RomSize_EV = size.EV_ROMUsed;

            section.RomSize = Chip.IsOTP ? size.OTP_ROMUsed : size.EV_ROMUsed;
        }

        internal void CaculateTotalRomSize()
        {
            var size = BinGenerater.CalculateTotalROMSize(this);

            // Refresh project infomation.
            Chip.RomUsed_EV = size.EV_ROMUsed;
            Chip.RomUsed_OTP = size.OTP_ROMUsed;

            Chip.SetRecommedIC();
        }
        #endregion

        /// <summary>
        /// Reload tone
        /// </summary>
        public void Reload()
        {
            // Delegates to the voice-section reload rule.
            RuleTable.VoiceSectionReloadRule.Excuse();
        }

        public void RunAllRule()
        {
            // Runs the full rule set only when the project was created with ruleEnable false; with
            // live rules it does nothing.
            if(!RuleEnable)
            {
                RuleTable.RunAllRule.Excuse();
            }
        }
    }
}
