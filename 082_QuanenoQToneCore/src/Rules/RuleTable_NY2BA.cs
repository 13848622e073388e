/*
 * Builds the NY2BA rule table. Each ItemType is bound to a rule instance for value changes, and
 * the two path items also get before-change rules. Four fixed rules cover initialization,
 * recommended-IC changes, section reload and a run-all pass. The nested run-all rule replays the
 * change rules over the whole project in a fixed order. It feeds each rule the current value of
 * its setting as both Value and ExValue, together with the pin, section or step the rule applies
 * to, so every derived setting is recomputed from the present state.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class RuleTable_NY2BA : RulesTable
    {
        /// <summary>
        /// Holds the project and the table it reads rules from. Its Excuse is a full recompute
        /// rather than a reaction to one edit.
        /// </summary>
        internal class NY2BARule_RunAllRule : IRule
        {
            protected QToneProject Project { get; }
            protected RulesTable RuleTable { get; }
            public NY2BARule_RunAllRule(QToneProject project, RuleTable_NY2BA ruleTable)
            {
                this.Project = project;
                this.RuleTable = ruleTable;
            }
            public void Excuse()
            {
                var option = this.Project.Option as NY2Option;
                // With a non-NY2 option the pass ends before any rule runs.
                if (option == null)
                {
                    return;
                }
                // The chip rule runs first, then each pin's IO mode, so the later pin, section and
                // step rules run with the chip and IO state already applied.
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], this.Project.Chip);

                foreach (var localPin in this.Project.Pins)
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], localPin.Value.IO, localPin.Key);
                }

                foreach (var section in this.Project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    // PlayTempo is saved before the path rule re-encodes the section and Wait is
                    // called. The saved tempo is written back before the tempo rule runs, so the
                    // pass ends with the tempo the section had before.
                    var playTemp = section.PlayTempo.Value;
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MidiSectionPath], section.Path, section);
                    section.Wait();
                    section.PlayTempo.Value = playTemp;
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlayTempo], section.PlayTempo, section);
                }


                foreach (var section in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    // Voice sections with an empty path are skipped. For the rest, PlaySpeed is
                    // kept across the re-encode in the same way, but no play-speed rule runs
                    // afterwards.
                    if (!string.IsNullOrEmpty(section.Path.Value))
                    {
                        var playSpeed = section.PlaySpeed.Value;
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                        section.Wait();
                        section.PlaySpeed.Value = playSpeed;
                    }
                }





                // Option switches come next, then the two key items, which read
                // InternalFeedback.Key and ToggleOnOff.Key, after their switches are settled.
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.AlarmSnooze], option.AlarmSnooze);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], option.ToggleOnOff);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], option.EdgeLoop);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternalFeedback], option.InternalFeedback);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSelect], option.VoiceSelect);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LevelSequential], option.LevelSequential);

                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternalFeedbackKey], option.InternalFeedback.Key);
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ToggleKey], option.ToggleOnOff.Key);

                foreach (var localPin in this.Project.Pins)
                {
                    // The as-cast skips pins that are not NY2Pin before the output type and
                    // trigger function rules run.
                    var pin = localPin.Value as NY2Pin;
                    if (pin != null)
                    {
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], pin.OutputOption.OutputType, localPin.Key);
                        this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, localPin.Key);

                    }
                }
                // Last, every step of every sentence table gets the step-section rule with its
                // current section.
                foreach (var step in this.Project.Sentences.Items.SelectMany(sentences => sentences.Value))
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
                }
            }
            /// <summary>
            /// Each RunRule overload casts the table entry to the matching abstract rule type and
            /// does nothing on a mismatch, so an entry with a different value type or rule kind is
            /// skipped without error. Value and ExValue both get the current value, so the rule
            /// sees no difference between old and new.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option)
            {
                var abstractRule = rule as AbstractRule<T>;
                if (abstractRule != null)
                {
                    abstractRule.Value = option.Value;
                    abstractRule.ExValue = option.Value;
                    abstractRule.Option = option;
                    abstractRule.Excuse();
                }
            }
            /// <summary>
            /// Also sets Pin, for pin-scoped rules.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
            {
                var abstractRule = rule as AbstractPinRule<T>;
                if (abstractRule != null)
                {
                    abstractRule.Value = option.Value;
                    abstractRule.ExValue = option.Value;
                    abstractRule.Option = option;
                    abstractRule.Pin = pinType;
                    abstractRule.Excuse();
                }
            }
            /// <summary>
            /// Also sets Section to the NY2Section being processed.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Section section)
            {
                var abstractRule = rule as AbstractSectionRule<T>;
                if (abstractRule != null)
                {
                    abstractRule.Value = option.Value;
                    abstractRule.ExValue = option.Value;
                    abstractRule.Option = option;
                    abstractRule.Section = section;
                    abstractRule.Excuse();
                }

            }
            /// <summary>
            /// Also sets Step.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Step step)
            {
                var abstractRule = rule as AbstractStepRule<T>;
                if (abstractRule != null)
                {
                    abstractRule.Value = option.Value;
                    abstractRule.ExValue = option.Value;
                    abstractRule.Option = option;
                    abstractRule.Step = step;
                    abstractRule.Excuse();
                }

            }
        }

        /// <summary>
        /// Sealed overrides with protected setters, assigned once in the constructor.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule ModifyRecommedIC { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }
        public RuleTable_NY2BA(QToneProject project) : base(project)
        {

            // Rule objects are created once per table and reused. Each run overwrites their Value,
            // ExValue, Option and target before Excuse, so they keep state between calls.
            InitializeRule = new NY2BARule_Initialize(project);
            ModifyRecommedIC = new NY2BARule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY2BARule_ReloadSection(project);
            RunAllRule = new NY2BARule_RunAllRule(project, this);
            // Some registered items, such as Factor, UH, PatchSetting, Sentence and
            // SectionPlaySpeed, are not replayed by RunAllRule.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY2BARule_ICBody_Changed(project);

            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY2BARule_IOMode_Changed(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY2BARule_PowerOnPlay_Changed(project);
            RuleTable_OnValueChange[ItemType.InternalFeedback] = new NY2BARule_InternalFeedback_Changed(project);
            RuleTable_OnValueChange[ItemType.InternalFeedbackKey] = new NY2BARule_InternalFeedback_Key_Changed(project);
            RuleTable_OnValueChange[ItemType.VoiceSelect] = new NY2BARule_VoiceSelect_Changed(project);
            RuleTable_OnValueChange[ItemType.AlarmSnooze] = new NY2BARule_AlarmSnooze_Changed(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY2BARule_PIN_PinOutputType_Changed(project);
            RuleTable_OnValueChange[ItemType.LevelSequential] = new NY2BARule_LevelSequential_Changed(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new NY2BARule_Toggle_Changed(project);
            RuleTable_OnValueChange[ItemType.EdgeLoop] = new NY2BARule_EdgeLoop_Changed(project);
            RuleTable_OnValueChange[ItemType.ToggleKey] = new NY2BARule_Toggle_Key_Changed(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY2BARule_PIN_TriggerFunction_Changed(project);
            RuleTable_OnValueChange[ItemType.UH] = new NY2BARule_PIN_UH_Changed(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY2BARule_VoiceSectionPath_Changed(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY2BARule_Factor_Changed(project);
            RuleTable_OnValueChange[ItemType.MidiSectionPath] = new NY2BARule_MidiSectionPath_Changed(project);
            RuleTable_OnValueChange[ItemType.SectionPlayTempo] = new NY2BARule_SectionPlayTempo_Changed(project);
            RuleTable_OnValueChange[ItemType.StepSection] = new NY2BARule_StepSection_Changed(project);
            RuleTable_OnValueChange[ItemType.PatchSetting] = new NY2BARule_PatchSetting_Changed(project);
            RuleTable_OnValueChange[ItemType.Tone2PatchAsTone1] = new NY2BARule_Tone2PatchAsTone1_Changed(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY2BARule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY2BARule_SectionPlaySpeedChanged(project);
            RuleTable_OnValueChange[ItemType.Sentence] = new NY2BARule_Sentence_Changed(project);
            RuleTable_OnValueChange[ItemType.SentenceRange] = new NY2BARule_Sentence_Range_Changed(project);


            // Only the two path items have before-change rules.
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY2BARule_Before_VoiceSectionPath_Changed(project);
            RuleTable_BeforeValueChange[ItemType.MidiSectionPath] = new NY2BARule_Before_MidiSectionPath_Changed(project);

        }
    }
}
