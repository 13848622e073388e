/*
 * Re-runs every value-change rule in the NY3 rule table against the project's current settings, so
 * each rule fires once as if its value had just been set. Excuse works through the chip, pin IO
 * modes, the global NY3 options, voice sections, the other NY3 pin settings and finally sentence
 * steps, in that order. Each RunRule overload checks that the table entry is the matching abstract
 * rule kind, loads it with the option and its context (pin, section or step), and then calls its
 * Excuse.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3LARule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }
        protected RulesTable RuleTable { get; }
        public NY3LARule_RunAllRule(QSpeechProject project, RuleTable_NY3LA ruleTable)
        {
            Project = project;
            RuleTable = ruleTable;
        }
        public void Excuse()
        {
            // The pattern both type-checks and binds option. Non-NY3 projects leave every rule
            // untouched.
            if (Project.Option is NY3Option option == false) return;

            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);
            // Runs for every pin regardless of its concrete type, unlike the later loop, which
            // skips pins that are not NY3Pin.
            foreach (var pin in Project.Pins) RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], pin.Value.IO, pin.Key);

            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PlaySpeed], option.PlaySpeed);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnLoop], option.PowerOnPlay);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.POPInterrupt], option.POPInterrupt);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], option.LoopOnOff);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], option.EdgeLoop);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], option.LoopEnd);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PWMToggle], option.PWMToggle);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PWMToggleKey], option.PWMToggle.Key);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PWMToggleDebounce], option.PWMToggle.Debounce);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], option.ToggleOnOff);

            foreach (var item in Project.VoiceSection.Items)
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlaySpeed], item.PlaySpeed, item);

                // Sections with a null or empty path get only the play-speed rule.
                if (string.IsNullOrEmpty(item.Path.Value) == false)
                {
                    // Ignore is set before the path rule runs. Wait is called before the loop
                    // moves on to the next section.
                    item.Ignore = true;
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], item.Path, item);
                    item.Wait();
                }
            }

            foreach (var item in Project.Pins)
            {
                if (item.Value is NY3Pin pin == false) continue;

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], pin.OutputOption.OutputType, item.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinNoiseTrigger], pin.NoiseTrigger, item.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce], pin.InputOption.Debounce, item.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, item.Key);
            }

            // SelectMany flattens the step lists of all sentences into one sequence. Each step
            // runs its section rule with the step as context.
            foreach (var item in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], item.Section, item);
            }
        }
        /// <summary>
        /// Used for project-wide settings that have no context. If the rule is not an
        /// AbstractRule&lt;T&gt; for this T, it returns without doing anything.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            if (rule is AbstractRule<T> abstractRule == false) return;
            // Value and ExValue both receive the current value, so the rule sees the same value as
            // both new and previous.
            abstractRule.Value = option.Value;
            abstractRule.ExValue = option.Value;
            abstractRule.Option = option;
            abstractRule.Excuse();
        }
        /// <summary>
        /// Same as the plain overload, plus the pin the setting belongs to. Rules that are not
        /// AbstractPinRule&lt;T&gt; are skipped.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> abstractRule == false) return;
            abstractRule.Value = option.Value;
            abstractRule.ExValue = option.Value;
            abstractRule.Option = option;
            abstractRule.Pin = pinType;
            abstractRule.Excuse();
        }
        /// <summary>
        /// Attaches the owning voice section. Rules that are not AbstractSectionRule&lt;T&gt; are
        /// skipped.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> abstractRule == false) return;
            abstractRule.Value = option.Value;
            abstractRule.ExValue = option.Value;
            abstractRule.Option = option;
            abstractRule.Section = section;
            abstractRule.Excuse();
        }
        /// <summary>
        /// Attaches the sentence step. Rules that are not AbstractStepRule&lt;T&gt; are skipped.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> abstractRule == false) return;
            abstractRule.Value = option.Value;
            abstractRule.ExValue = option.Value;
            abstractRule.Option = option;
            abstractRule.Step = step;
            abstractRule.Excuse();
        }

    }
}
