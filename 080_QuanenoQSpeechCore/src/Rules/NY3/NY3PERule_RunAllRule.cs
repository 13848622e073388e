using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Re-runs every value-change rule against the current project state. It does nothing unless
    /// the option is an NY3Option.
    /// </summary>
    internal class NY3PERule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }
        protected RulesTable RuleTable { get; }
        public NY3PERule_RunAllRule(QSpeechProject project, RuleTable_NY3PE ruleTable)
        {
            this.Project = project;
            this.RuleTable = ruleTable;
        }
        public void Excuse()
        {
            NY3Option option = this.Project.Option as NY3Option;

            if (option == null)
            {
                return;
            }

            // Chip rules run first, then pin IO modes, then options, sections, pin settings and
            // steps. Later rules read state that the earlier ones set.
            RunRule<ICBody>(this.RuleTable.RuleTable_OnValueChange[ItemType.ICBody], this.Project.Chip);

            foreach (KeyValuePair<PinType, IPin> item in this.Project.Pins)
            {
                RunRule<PinIoModeType>(this.RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], item.Value.IO, item.Key);
            }

            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.Oky2Select], option.Oky2Select);
            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.Toggle], option.ToggleOnOff);
            RunRule<InternalFeedbackType>(this.RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback], option.InternalFeedback);
            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.LVR], option.LVR);
            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.POPInterrupt], option.POPInterrupt);
            RunRule<SwitchType>(this.RuleTable.RuleTable_OnValueChange[ItemType.OneWire], option.OneWire);
            RunRule<PinType>(this.RuleTable.RuleTable_OnValueChange[ItemType.OneWireInput], option.OneWire.Key);

            foreach (NY3Section item in this.Project.VoiceSection.Items)
            {
                if (!String.IsNullOrEmpty(item.Path.Value))
                {
                    // Ignore is set before the path rule runs, and Wait blocks until this section
                    // is processed before the next one starts.
                    item.Ignore = true;

                    RunRule<String>(this.RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], item.Path, item);

                    item.Wait();
                }
            }


            foreach (KeyValuePair<PinType, IPin> item in this.Project.Pins)
            {
                NY3Pin pin = item.Value as NY3Pin;

                if (pin != null)
                {

                    RunRule<PinOutputType>(this.RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], pin.OutputOption.OutputType, item.Key);
                    RunRule<DebounceType>(this.RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce], pin.InputOption.Debounce, item.Key);
                    RunRule<PinTriggerMode2>(this.RuleTable.RuleTable_OnValueChange[ItemType.UH], pin.InputOption.TriggerMode.UH, item.Key);
                    RunRule<PinTriggerMode3>(this.RuleTable.RuleTable_OnValueChange[ItemType.RI], pin.InputOption.TriggerMode.RI, item.Key);
                    RunRule<PinTriggerFunciton>(this.RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, item.Key);
                }
            }

            // Step rules run after every section has been loaded, so each step sees its section's
            // final state.
            foreach (NY3Step item in this.Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                RunRule<NY3Section>(this.RuleTable.RuleTable_OnValueChange[ItemType.StepSection], item.Section, item);
            }
            // Waits again so that work started by the step rules has finished before this method
            // returns.
            foreach (NY3Section item in this.Project.VoiceSection.Items)
            {
                if (!String.IsNullOrEmpty(item.Path.Value))
                {
                    item.Wait();
                }
            }
        }


        /// <summary>
        /// Value and ExValue are set to the same value, so the rule runs as if the value had been
        /// re-applied unchanged. A rule of another type is skipped silently by the cast.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            AbstractRule<T> abstractRule = rule as AbstractRule<T>;

            if (abstractRule != null)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                abstractRule.Excuse();
            }
        }

        /// <summary>
        /// Same as the overload above, but also sets which pin the rule applies to. Only
        /// AbstractPinRule instances run.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            AbstractPinRule<T> abstractRule = rule as AbstractPinRule<T>;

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
        /// Same as above, for a voice section. Only AbstractSectionRule instances run.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            AbstractSectionRule<T> abstractRule = rule as AbstractSectionRule<T>;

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
        /// Same as above, for a playback step. Only AbstractStepRule instances run.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            AbstractStepRule<T> abstractRule = rule as AbstractStepRule<T>;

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
}
