/*
 * Re-runs every value-change rule of an NY4 project against the current values, which brings
 * dependent state back in line as a whole. It takes the rule for each item type from the rule
 * table and applies it in a fixed order: chip, pin IO modes, options, voice sections with a path,
 * the first and second input options of each NY4 pin, and finally every step's section. Each
 * RunRule overload fills the rule with the option, the current value and its target (pin, section
 * or step), then calls Excuse. Projects whose option is not NY4Option are left untouched.
 */
using Quaneno.Audio.Core;
using Quaneno.Bin.Core.Options;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_RunAllRule : IRule
    {
        protected QSpeechProject Project
        { get; }

        protected RulesTable RuleTable
        { get; }

        public IxbeZoRule_RunAllRule(QSpeechProject project, RuleTable_IxbeZo ruleTable)
        {
            Project = project;
            // The table is typed as RuleTable_IxbeZo in the constructor but stored through its
            // RulesTable base.
            RuleTable = ruleTable;
        }

        public void Excuse()
        {
            if (Project.Option is NY4Option option)
            {
                #region Chip and Pins

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);

                foreach (var pinPair in Project.Pins)
                {
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], pinPair.Value.IO, pinPair.Key);
                }

                #endregion Chip and Pins

                #region Options

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky1Select], option.Oky1Select);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky2Select], option.Oky2Select);
                // The Key members of these options are passed as their own rule options, so each
                // key input has its own rule.
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky1Input], option.Oky1Select.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky2Input], option.Oky2Select.Key);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitch], option.ModeSwitch);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitchInput], option.ModeSwitch.Key);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1], option.MotorRecover1);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2], option.MotorRecover2);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1_SeneorInput], option.MotorRecover1.InputPin);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2_SeneorInput], option.MotorRecover2.InputPin);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1_MotorOutput], option.MotorRecover1.OutputPin);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2_MotorOutput], option.MotorRecover2.OutputPin);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay_2nd], option.PowerOnPlay_2nd);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PauseResume], option.PauseResume);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PauseResumeInput], option.PauseResume.Key);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TestMode], option.TestMode);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TestMode_Output], option.TestMode.Key);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Reset], option.Reset);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VolumeSelect], option.VolumeSelect);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VolumeSelectInput], option.VolumeSelect.Key);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.KeyTrigger], option.KeyTrigger);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MatrixCombination], option.MatrixCombination);

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MatrixGnd], option.MatrixGnd);

                #endregion Options

                #region Voice Section

                foreach (var section in Project.VoiceSection.Items)
                {
                    // Sections with an empty or null path have no audio to process and are
                    // skipped.
                    if (!string.IsNullOrEmpty(section.Path.Value))
                    {
                        // Ignore is set before the path rule runs. Wait is called after each
                        // section, so sections are handled one at a time rather than overlapping.
                        section.Ignore = true;
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                        section.Wait();
                    }
                }

                #endregion Voice Section

                #region Input Option

                foreach (var pinPair in Project.Pins)
                {
                    if (pinPair.Value is NY4Pin pin)
                    {
                        // The first and second input options of each pin go through the same rule
                        // and use the same pin key. Pins that are not NY4Pin are skipped.
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], pin.InputOption.EdgeLoop, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], pin.InputOption_2nd.EdgeLoop, pinPair.Key);

                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], pin.InputOption.LoopEnd, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], pin.InputOption_2nd.LoopEnd, pinPair.Key);

                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], pin.InputOption.LoopOnOff, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], pin.InputOption_2nd.LoopOnOff, pinPair.Key);

                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], pin.InputOption.Toggle, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], pin.InputOption_2nd.Toggle, pinPair.Key);

                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], pin.InputOption.SentenceSeq, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], pin.InputOption_2nd.SentenceSeq, pinPair.Key);

                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, pinPair.Key);
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption_2nd.TriggerFunction, pinPair.Key);
                    }
                }

                #endregion Input Option

                #region Step Table

                // Flattens every sentence collection into a single sequence of steps, so each
                // step's section rule runs once.
                foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
                {
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
                }

                #endregion Step Table
            }
        }

        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            // A rule whose type does not match the expected abstract rule is silently skipped.
            if (rule is AbstractRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                // ExValue receives the same value as Value, so the rule sees the old and new
                // values as equal while it re-evaluates.
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                abstractRule.Excuse();
            }
        }

        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                // The pin rule also needs to know which pin the option belongs to.
                abstractRule.Pin = pinType;
                abstractRule.Excuse();
            }
        }

        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                // The section rule is given the section that owns the path option.
                abstractRule.Section = section;
                abstractRule.Excuse();
            }
        }

        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                // The step rule is given the step that owns the section option.
                abstractRule.Step = step;
                abstractRule.Excuse();
            }
        }
    }
}
