/*
 * Builds the NY2AA rule table that maps each editable item type to the rule object run when that
 * item changes, plus before-change rules for the two section paths. The run-all rule replays many
 * of these on-change rules in a fixed order over the project's current state, so dependent options
 * settle without any user edit. The sentence rules rebuild the sentence lists offered by the OKY
 * pin, IO1 pin, power-on-play and jump ranges, using the main step table's sentence count and
 * capacity. The trigger-function and key-changed rules re-apply shared rules from the static
 * NY2AARule helper to affected pins.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Fills the inherited lookup dictionaries in the constructor; callers read a rule by item type
    /// and run it, so each item type has at most one NY2AA rule per dictionary.
    /// </summary>
    class RuleTable_NY2AA : RulesTable
    {
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule ModifyRecommedIC { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }
        /// <summary>
        /// Every rule receives the same project, and the run-all rule also receives this table so
        /// it can fetch the other rules from it.
        /// </summary>
        public RuleTable_NY2AA(QToneProject project) : base(project)
        {
            InitializeRule = new NY2AARule_Initialize(project);
            ModifyRecommedIC = new NY2AARule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY2AARule_ReloadSection(project);
            RunAllRule = new NY2AARule_RunAllRule(project, this);

            // Assigning by indexer replaces any entry already stored for that key.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY2AARule_ICBody_Changed(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY2AARule_IOMode_Changed(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY2AARule_PowerOnPlay_Changed(project);
            RuleTable_OnValueChange[ItemType.InternalFeedback] = new NY2AARule_InternalFeedback_Changed(project);
            RuleTable_OnValueChange[ItemType.InternalFeedbackKey] = new NY2AARule_InternalFeedback_Key_Changed(project);
            RuleTable_OnValueChange[ItemType.VoiceSelect] = new NY2AARule_VoiceSelect_Changed(project);
            RuleTable_OnValueChange[ItemType.AlarmSnooze] = new NY2AARule_AlarmSnooze_Changed(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY2AARule_PIN_PinOutputType_Changed(project);
            RuleTable_OnValueChange[ItemType.UH] = new NY2AARule_PIN_UH_Changed(project);
            RuleTable_OnValueChange[ItemType.LevelSequential] = new NY2AARule_LevelSequential_Changed(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new NY2AARule_Toggle_Changed(project);
            RuleTable_OnValueChange[ItemType.EdgeLoop] = new NY2AARule_EdgeLoop_Changed(project);
            RuleTable_OnValueChange[ItemType.ToggleKey] = new NY2AARule_Toggle_Key_Changed(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY2AARule_PIN_TriggerFunction_Changed(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY2AARule_VoiceSectionPath_Changed(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY2AARule_Factor_Changed(project);
            RuleTable_OnValueChange[ItemType.MidiSectionPath] = new NY2AARule_MidiSectionPath_Changed(project);
            RuleTable_OnValueChange[ItemType.SectionPlayTempo] = new NY2AARule_SectionPlayTempo_Changed(project);
            RuleTable_OnValueChange[ItemType.StepSection] = new NY2AARule_StepSection_Changed(project);
            RuleTable_OnValueChange[ItemType.PatchSetting] = new NY2AARule_PatchSetting_Changed(project);
            RuleTable_OnValueChange[ItemType.Tone2PatchAsTone1] = new NY2AARule_Tone2PatchAsTone1_Changed(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY2AARule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY2AARule_SectionPlaySpeedChanged(project);
            RuleTable_OnValueChange[ItemType.Sentence] = new NY2AARule_Sentence_Changed(project);
            RuleTable_OnValueChange[ItemType.SentenceRange] = new NY2AARule_Sentence_Range_Changed(project);

            // Only the voice and MIDI section paths have a before-change rule.
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY2AARule_Before_VoiceSectionPath_Changed(project);
            RuleTable_BeforeValueChange[ItemType.MidiSectionPath] = new NY2AARule_Before_MidiSectionPath_Changed(project);
        }

        /// <summary>
        /// Re-runs on-change rules against existing values, as if each item had just been set to
        /// what it already holds.
        /// </summary>
        internal class NY2AARule_RunAllRule : IRule
        {
            protected QToneProject Project { get; }
            protected Collection.RulesTable RuleTable { get; }
            public NY2AARule_RunAllRule(QToneProject project, RuleTable_NY2AA ruleTable)
            {
                this.Project = project;
                RuleTable = ruleTable;
            }

            /// <summary>
            /// Order matters: chip body first, then pin IO modes, sections, global options, per-pin
            /// output and trigger settings, and finally step sections, so later rules see states
            /// already adjusted by earlier ones.
            /// </summary>
            public void Excuse()
            {
                // Non-NY2 options end the method before any rule runs.
                if(!(this.Project.Option is NY2Option option))
                {
                    return;
                }

                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], this.Project.Chip);
                // The IO mode rule runs once for every pin in the project, with the pin type
                // passed as its key.
                foreach (KeyValuePair<PinType, IPin> item in this.Project.Pins)
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], item.Value.IO, item.Key);
                }

                // Only MIDI sections of type NY2MidiSection are visited; other section types are
                // skipped.
                foreach (NY2MidiSection section in this.Project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    // The tempo is saved before the path rule and put back after the wait, so
                    // whatever the path rule and its pending work leave in PlayTempo is replaced
                    // by the value the section had before, and the tempo rule then runs on that
                    // restored value.
                    var tempTempo = section.PlayTempo.Value;
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MidiSectionPath], section.Path, section);
                    // Blocks until the section's pending work finishes, so the restore below is
                    // not overwritten afterwards.
                    section.Wait();
                    section.PlayTempo.Value = tempTempo;
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlayTempo], section.PlayTempo, section);
                }

                foreach (NY2VoiceSection section in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    // Voice sections with an empty or null path are skipped entirely, and no tempo
                    // rule is run for any voice section.
                    if (!string.IsNullOrEmpty(section.Path.Value))
                    {
                        // Same save, wait and restore pattern as for MIDI sections, applied to
                        // PlaySpeed.
                        var tempSpeed = section.PlaySpeed.Value;
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                        section.Wait();
                        section.PlaySpeed.Value = tempSpeed;
                    }
                }

                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);

                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.AlarmSnooze], option.AlarmSnooze);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], option.ToggleOnOff);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], option.EdgeLoop);

                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternalFeedback], option.InternalFeedback);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSelect], option.VoiceSelect);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LevelSequential], option.LevelSequential);
                // Key rules run after their parent switch rules, so they read the already-updated
                // switch values.
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternalFeedbackKey], option.InternalFeedback.Key);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ToggleKey], option.ToggleOnOff.Key);
                
                foreach (KeyValuePair<PinType, IPin> item in this.Project.Pins)
                {
                    // Pins that are not NY2Pin have no output or input options here and are
                    // skipped.
                    if (item.Value is NY2Pin pin)
                    {
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], pin.OutputOption.OutputType, item.Key);
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, item.Key);
                    }
                }

                // Flattens every step table in the sentence collection, not only the main one, and
                // re-runs the step section rule on each step.
                foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
                }

            }

            /// <summary>
            /// Seeds the rule with the option's current value as both new and previous value, then
            /// runs it; if the stored rule is not of the matching generic type, nothing happens.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option)
            {
                if(rule is AbstractRule<T> valueRule)
                {
                    valueRule.Value = option.Value;
                    valueRule.ExValue = option.Value;
                    valueRule.Option = option;
                    valueRule.Excuse();
                }
            }

            /// <summary>
            /// Same seeding as above, plus the pin the option belongs to.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
            {
                if (rule is AbstractPinRule<T> valueRule)
                {
                    valueRule.Value = option.Value;
                    valueRule.ExValue = option.Value;
                    valueRule.Option = option;
                    valueRule.Pin = pinType;
                    valueRule.Excuse();
                }
            }

            /// <summary>
            /// Same seeding as above, plus the section the option belongs to.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Section section)
            {
                if (rule is AbstractSectionRule<T> valueRule)
                {
                    valueRule.Value = option.Value;
                    valueRule.ExValue = option.Value;
                    valueRule.Option = option;
                    valueRule.Section = section;
                    valueRule.Excuse();
                }
            }

            /// <summary>
            /// Same seeding as above, plus the step the option belongs to.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Step step)
            {
                if (rule is AbstractStepRule<T> valueRule)
                {
                    valueRule.Value = option.Value;
                    valueRule.ExValue = option.Value;
                    valueRule.Option = option;
                    valueRule.Step = step;
                    valueRule.Excuse();
                }
            }

        }
    }

    /// <summary>
    /// Reuses the parent's list resets but skips the OKY list itself, since the change came from
    /// the OKY range.
    /// </summary>
    class NY2AARule_Sentence_Range_Changed : NY2AARule_Sentence_Changed
    {
        public NY2AARule_Sentence_Range_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            //只有OKY編輯區範圍改變才需要進行此規則
            if(Pin == PinType.P0)
            {
                ResetRangeList_IO1();
                ResetRangeList_POP();
                ResetRangeList_JUMP();
            }
        }

    }

    /// <summary>
    /// Runs for a sentence change and rebuilds all four range lists, OKY first so the others read
    /// its updated value.
    /// </summary>
    class NY2AARule_Sentence_Changed : AbstractPinRule<int>
    {
        public NY2AARule_Sentence_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            ResetRangeList_OKY();
            ResetRangeList_IO1();
            ResetRangeList_POP();
            ResetRangeList_JUMP();
        }

        /// <summary>
        /// The OKY range is passed both as the list to rebuild and as the reference range, so it is
        /// compared against itself.
        /// </summary>
        protected void ResetRangeList_OKY()
        {
            if(Project.Pins[PinType.P0] is NY2Pin okyPin)
            {
                var range = okyPin.Range;
                int sentenceCount = Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                // The reserved index here equals MaxSentenceCount, one past the highest sentence
                // index, so the first branch of ResetRangeList is taken unless the main table
                // holds more sentences than that.
                ResetRangeList(range, Project.Sentences[StepTableType.Main].MaxSentenceCount, sentenceCount, okyPin.Range);
            }
        }

        /// <summary>
        /// IO1 reserves the sentence two below the main table capacity; runs only when both P0 and
        /// P1 are NY2Pin.
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            if(Project.Pins[PinType.P1] is NY2Pin io1Pin && Project.Pins[PinType.P0] is NY2Pin okyPin)
            {
                var range = io1Pin.Range;
                int sentenceCount = Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                // Example: with MaxSentenceCount 8, IO1 reserves index 6, POP 7 and JUMP 5.
                int index = Project.Sentences[StepTableType.Main].MaxSentenceCount - 2;
                ResetRangeList(range, index, sentenceCount, okyPin.Range);
            }
        }

        /// <summary>
        /// The power-on-play range lives on the sentence collection, not on a pin, but still
        /// depends on the OKY pin's range.
        /// </summary>
        protected void ResetRangeList_POP()
        {
            if(Project.Pins[PinType.P0] is NY2Pin okyPin)
            {
                var range = Project.Sentences.POPSentence;
                int sentenceCount = Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                int index = Project.Sentences[StepTableType.Main].MaxSentenceCount - 1;
                ResetRangeList(range, index, sentenceCount, okyPin.Range);
            }
        }

        /// <summary>
        /// The jump range reserves the sentence three below capacity.
        /// </summary>
        protected void ResetRangeList_JUMP()
        {
            if(Project.Pins[PinType.P0] is NY2Pin okyPin)
            {
                var range = Project.Sentences.JumpSentence;
                int sentenceCount = Project.Sentences[StepTableType.Main].SentenceCollection.Count;
                int index = Project.Sentences[StepTableType.Main].MaxSentenceCount - 3;
                ResetRangeList(range, index, sentenceCount, okyPin.Range);
            }
        }

        /// <summary>
        /// Either opens the range to every existing sentence or restricts it to the single reserved
        /// index, then keeps the range's value consistent with the resulting list.
        /// </summary>
        private void ResetRangeList(RuleOption_SentenceRange<int> range, int index,int sentenceCount, RuleOption_SentenceRange<int> okyRange)
        {
            // The first branch runs when the reserved index is not yet a valid sentence, or when
            // the OKY value, treated as -1 if not in its own list, is below the reserved index.
            // Example: index 7 and 5 sentences gives 5 < 8, so the first branch runs; 8 sentences
            // with OKY at 7 goes to the else branch.
            if (sentenceCount < index + 1 || (okyRange.SentenceList.Contains(okyRange.Value) ? okyRange.Value : -1) < index)
            {
                // Adds each existing sentence index 0 to sentenceCount-1 once, leaving duplicates
                // out.
                for (int i = 0; i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }
                // Walks backwards so RemoveAt does not shift entries still to be checked, dropping
                // indices for sentences that no longer exist.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }
                // An enabled range falls back to -1; a disabled one takes the list count minus
                // one, which is the last sentence index once the list holds exactly 0 to
                // sentenceCount-1.
                if (!range.SentenceList.Contains(range.Value))
                {
                    range.Value = range.Enabled ? -1 : (range.SentenceList.Count - 1);
                }
            }
            else
            {
                // The reserved index is added before trimming, so the list ends up holding exactly
                // that one entry.
                if (!range.SentenceList.Contains(index))
                {
                    range.SentenceList.Add(index);
                }
                // A disabled range is pinned to the reserved index; an enabled one keeps its value
                // only if it is still listed.
                if (!range.Enabled)
                {
                    range.Value = index;
                }
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }
                // Any enabled value other than the reserved index is cleared to -1.
                if (range.Enabled && !range.SentenceList.Contains(range.Value))
                {
                    range.Value = -1;
                }
            }
        }
    }

    /// <summary>
    /// Runs when a pin's trigger function changes, but does nothing unless the option is NY2Option
    /// and the pin key exists and maps to an NY2Pin.
    /// </summary>
    class NY2AARule_PIN_TriggerFunction_Changed : AbstractPinRule<PinTriggerFunciton>
    {
        public NY2AARule_PIN_TriggerFunction_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY2Option option = Project.Option as NY2Option;
            NY2Pin pin = this.Project.Pins.ContainsKey(this.Pin) ? Project.Pins[this.Pin] as NY2Pin : null;
            if (option != null && pin != null)
            {
                // The on/off reset for the changed pin is applied before the global edge loop
                // rule.
                NY2AARule.PIN_ResetOnOff_Rule(Project, option, pin);
                NY2AARule.OPTION_EdgeLoop_Rule(Project, option);
            }
        }
    }

    /// <summary>
    /// Changing the internal-feedback key can affect any pin, so three shared rules are re-applied
    /// to every NY2Pin in order.
    /// </summary>
    class NY2AARule_InternalFeedback_Key_Changed : AbstractRule<PinType>
    {
        public NY2AARule_InternalFeedback_Key_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY2Option option = Project.Option as NY2Option;
            if (option != null)
            {
                foreach (NY2Pin pin in this.Project.Pins.Select((localPin => localPin.Value)).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2AARule.PIN_ResetOnOff_Rule(Project, option, pin);
                    NY2AARule.SENTENCE_SentenceRange_Rule(option, pin);
                }
            }
        }
    }

    /// <summary>
    /// Changing the toggle key re-applies the alarm snooze rule once, then four pin rules to every
    /// NY2Pin.
    /// </summary>
    class NY2AARule_Toggle_Key_Changed : AbstractRule<PinType>
    {
        public NY2AARule_Toggle_Key_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY2Option option = Project.Option as NY2Option;

            NY2AARule.OPTION_AlarmSnooze_Rule(option);

            if (option != null)
            {
                foreach (NY2Pin pin in this.Project.Pins.Select((localPin => localPin.Value)).OfType<NY2Pin>())
                {
                    // The IO mode rule runs first, and the trigger mode rules follow with UH
                    // before IR.
                    NY2AARule.PIN_PinIOMode_Rule(option, pin);
                    NY2AARule.PIN_TriggerMode_EL_Rule(option, pin);
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, pin);
                    NY2AARule.PIN_TriggerMode_IR_Rule(option, pin);
                }
            }
        }
    }

}
