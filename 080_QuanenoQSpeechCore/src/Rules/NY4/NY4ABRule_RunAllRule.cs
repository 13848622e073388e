/*
 * Re-runs every NY4 rule once against the values the project holds now. Excuse walks the items in
 * a fixed order: chip body, pin IO modes, the option settings, voice section paths, each pin's two
 * input option sets, and then every sentence step. For each item it looks up the rule from
 * RuleTable_OnValueChange and hands it to a RunRule overload. That overload loads the rule with
 * the current value and its context (a pin, a section or a step), then calls the rule's own
 * Excuse.
 */
using System.Linq;

using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Runs through the whole NY4AB rule table in one pass, where other callers would each run a
    /// single rule for a single item.
    /// </summary>
    internal class NY4ABRule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }

        /// <summary>
        /// Supplies the rule for each ItemType through RuleTable_OnValueChange.
        /// </summary>
        protected RulesTable RuleTable { get; }

        public NY4ABRule_RunAllRule(QSpeechProject project, RuleTable_NY4AB ruleTable)
        {
            Project = project;
            RuleTable = ruleTable;
        }

        /// <summary>
        /// Returns before running any rule, including the chip body rule, unless the project option
        /// is an NY4Option.
        /// </summary>
        public void Excuse()
        {
            if (!(Project.Option is NY4Option option))
                return;

            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);

            // Runs the PinIOMode rule once per project pin, with the pin key as its context.
            foreach (var pinInfo in Project.Pins)
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], pinInfo.Value.IO, pinInfo.Key);

            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky1Select], option.Oky1Select);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Oky2Select], option.Oky2Select);

            // The Input rules get the Key of each selection option, not the selection itself.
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
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MatrixCombination], option.MatrixCombination);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MatrixGnd], option.MatrixGnd);

            // Sections are handled one at a time: Ignore is set, the path rule runs, and Wait is
            // called on the section before the next one starts.
            foreach (var section in Project.VoiceSection.Items)
            {
                // Sections with a null or empty path get no rule run and keep their Ignore flag as
                // it was.
                if (string.IsNullOrEmpty(section.Path.Value))
                    continue;

                section.Ignore = true;
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                section.Wait();
            }

            // Pins that are not NY4Pin are skipped here. Every other pin gets each of its six
            // rules run twice, first for InputOption and then for InputOption_2nd, with the same
            // pin key both times.
            foreach (var pinInfo in Project.Pins)
            {
                if (!(pinInfo.Value is NY4Pin target))
                    continue;

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], target.InputOption.EdgeLoop, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], target.InputOption_2nd.EdgeLoop, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], target.InputOption.LoopEnd, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], target.InputOption_2nd.LoopEnd, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], target.InputOption.LoopOnOff, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], target.InputOption_2nd.LoopOnOff, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], target.InputOption.Toggle, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], target.InputOption_2nd.Toggle, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], target.InputOption.SentenceSeq, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], target.InputOption_2nd.SentenceSeq, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], target.InputOption.TriggerFunction, pinInfo.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], target.InputOption_2nd.TriggerFunction, pinInfo.Key);
            }

            // SelectMany flattens the step lists of all sentences into one sequence, so the
            // StepSection rule runs once per step across every sentence.
            foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
            }
        }


        /// <summary>
        /// The base overload, used for items that need no context. A rule that is not an
        /// AbstractRule of the option's value type is skipped without an error.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            if (rule is AbstractRule<T> targetRule)
            {
                // Value and ExValue get the same current value, so the rule is evaluated as it
                // stands now and not against an earlier value.
                targetRule.Value = option.Value;
                targetRule.ExValue = option.Value;
                targetRule.Option = option;
                targetRule.Excuse();
            }
        }

        /// <summary>
        /// Chosen when a pin key is passed. It runs only if the rule is an AbstractPinRule of
        /// matching T, and sets Pin before Excuse so the rule knows which pin it is checking.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> targetRule)
            {
                targetRule.Value = option.Value;
                targetRule.ExValue = option.Value;
                targetRule.Option = option;
                targetRule.Pin = pinType;
                targetRule.Excuse();
            }
        }

        /// <summary>
        /// Chosen when an NY3Section is passed. It runs only for an AbstractSectionRule of matching
        /// T, with Section set before Excuse.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> targetRule)
            {
                targetRule.Value = option.Value;
                targetRule.ExValue = option.Value;
                targetRule.Option = option;
                targetRule.Section = section;
                targetRule.Excuse();
            }
        }

        /// <summary>
        /// Chosen when an NY3Step is passed. It runs only for an AbstractStepRule of matching T,
        /// with Step set before Excuse.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> targetRule)
            {
                targetRule.Value = option.Value;
                targetRule.ExValue = option.Value;
                targetRule.Option = option;
                targetRule.Step = step;
                targetRule.Excuse();
            }
        }
    }
}
