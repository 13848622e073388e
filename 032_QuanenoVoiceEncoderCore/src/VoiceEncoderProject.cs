/*
 * The central project object. It owns the chip information, the sentence collection and the
 * section and command options, and passes encoding and bin building to generators chosen for each
 * ChipSeries. The RulesTable and both generators come from ProjectFactory and are replaced
 * together by ChangeRuleTable, which then rebinds Info and Sentences to the new table. Step and
 * sentence edits go through Sentences, with the current IC body passed along whenever a step is
 * added or inserted. Long-running calls report progress through ProgressChanged, and Build also
 * reports warnings through WarningMessage.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Quaneno.VoiceEncoder.Core
{
    public class VoiceEncoderProject
    {
        /// <summary>
        /// Can be set from inside the assembly but read only here; a null generator makes Encode
        /// and RampUpDownEncode do nothing.
        /// </summary>
        internal IEncodeGenerater EncodeGenerater { private get; set; }
        /// <summary>
        /// A null value makes Build do nothing and makes VerifySection return false.
        /// </summary>
        internal IBinFileGenerater BinFileGenerater { private get; set; }
        public ProjectInformation Info { get; }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<ErrorEventArgs> WarningMessage;

        internal RulesTable RuleTable { get; set; }
        public Option_Section VoiceSection { get; }
        public Option_Commands Command { get; }
        public SentenceCollection Sentences { get; }

        public VoiceEncoderProject(ChipSeries series)
        {
            // The rule table is created first, with this project passed in, because Info and
            // Sentences are built against it below.
            RuleTable = ProjectFactory.GetRulesTable(series, this);
            EncodeGenerater = ProjectFactory.GetEncodeGenerater(series);
            BinFileGenerater = ProjectFactory.GetBinFileGenerater(series);

            Info = new ProjectInformation(series, RuleTable);
            VoiceSection = new Option_Section();
            Sentences = new SentenceCollection(series, RuleTable);
            Command = new Option_Commands(series);
        }

        /// <summary>
        /// The constructor does not run this rule; it runs only when Initialize is called.
        /// </summary>
        public void Initialize()
        {
            RuleTable.InitializeRule.Excuse();
        }

        /// <summary>
        /// Info.ICBody.Value is read at call time and passed with the section, so each added step
        /// receives the body that is current when it is added.
        /// </summary>
        public void AddStep(int sentenceIndex, Section section)
        {
            try
            {
                Sentences.AddStep(sentenceIndex, Info.ICBody.Value, section);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Mute and MixCtrl steps are added as new Sections of that type, which DemoBody later
        /// writes using the step's MuteLength or MixCtrl value.
        /// </summary>
        public void AddMuteStep(int sentenceIndex)
        {
            try
            {
                Sentences.AddStep(sentenceIndex, Info.ICBody.Value, new Section(SectionType.Mute));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void AddMixCtrlStep(int sentenceIndex)
        {
            try
            {
                Sentences.AddStep(sentenceIndex, Info.ICBody.Value, new Section(SectionType.MixCtrl));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void InsertStep(Section section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            try
            {
                Sentences.InsertStep(Info.ICBody.Value, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void RemoveStep(Step step)
        {
            try
            {
                Sentences.RemoveStep(step);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// sentenceIndex selects the sentence whose ModifyMove is called; the source step's own
        /// SentenceIndex and the target index are its arguments.
        /// </summary>
        public void ModifyStep(int sentenceIndex, int index, Step sourceStep)
        {
            try
            {
                Sentences[sentenceIndex].ModifyMove(sourceStep.SentenceIndex, index);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void AddSentence()
        {
            try
            {
                Sentences.AddSentence();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void RemoveSentence(Sentence sentence)
        {
            try
            {
                Sentences.RemoveSentence(sentence);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The table and generators are swapped before Info and Sentences are rebound, and
        /// Sentences receives the Info.ICBody.Value read after Info.ChangeRuleTable has run.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries series)
        {
            RuleTable = ProjectFactory.GetRulesTable(series, this);
            EncodeGenerater = ProjectFactory.GetEncodeGenerater(series);
            BinFileGenerater = ProjectFactory.GetBinFileGenerater(series);

            Info.ChangeRuleTable(series, RuleTable);
            Sentences.ChangeRuleTable(series, Info.ICBody.Value, RuleTable);
        }

        /// <summary>
        /// Without a token source, a new one is created and never cancelled, so the run cannot be
        /// cancelled; each progress report is raised as ProgressChanged with this project as the
        /// sender.
        /// </summary>
        public void Encode(CancellationTokenSource cancellationTokenSource = null)
        {
            EncodeGenerater?.Encode(this, (cancellationTokenSource ?? new CancellationTokenSource()).Token, new RelayProgressHandler((progress, state) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, state))));
        }

        /// <summary>
        /// Handles progress and cancellation the same way as Encode, but only for the given
        /// sections.
        /// </summary>
        public void RampUpDownEncode(IList<IGuiVoiceSection> section, CancellationTokenSource cancellationTokenSource = null)
        {
            EncodeGenerater?.RampUpDown(this, section, (cancellationTokenSource ?? new CancellationTokenSource()).Token, new RelayProgressHandler((progress, state) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, state))));
        }

        /// <summary>
        /// Unlike Encode, this passes on the CancellationTokenSource itself. Warnings are re-raised
        /// as WarningMessage with a new ErrorEventArgs that wraps the same exception. onlyBuild
        /// forces ExportTypes.WithBinFile; otherwise Info.Export.Value decides the export, so
        /// Build(path, onlyBuild: true) ignores Export.
        /// </summary>
        public void Build(string qcPath, CancellationTokenSource cancellationTokenSource = null, bool onlyBuild = false, bool download = false)
        {
            BinFileGenerater?.Build(this, qcPath, cancellationTokenSource ?? new CancellationTokenSource(), new RelayProgressHandler((progress, state) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, state))),
                (errorEventArgs) => WarningMessage?.Invoke(this, new ErrorEventArgs(errorEventArgs.GetException())), onlyBuild ? ExportTypes.WithBinFile : Info.Export.Value, download);
        }

        public bool VerifySection() => BinFileGenerater?.VerifySection(this) ?? false;

        /// <summary>
        /// Stores the generator's computed total in Info.TotalRomSize, which starts at zero.
        /// </summary>
        internal void CaculateTotalRomSize() => Info.TotalRomSize.Value = EncodeGenerater.CalculateTotalRomSize(this);

        /// <summary>
        /// Refreshes the option texts in Info, then passes the status strings to VoiceSection;
        /// Sentences and Command are not refreshed here.
        /// </summary>
        public void LanguageChange(Dictionary<StatusType, string> statusLanguage)
        {
            Info.LanguageChange();
            VoiceSection.LanguageChange(statusLanguage);
        }
    }
}
