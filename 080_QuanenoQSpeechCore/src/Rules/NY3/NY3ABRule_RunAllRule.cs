/*
 * Re-applies the NY3 rule set to a whole project by feeding each current setting to the rule
 * registered for it in the rule table, as if it had just changed. The order is chip body, play
 * speed, each pin's IO mode, power-on play, power-on loop, each section's play speed, mute and
 * path, each pin's UH trigger mode, and finally every step's section. Projects whose option is not
 * an NY3Option are left untouched.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }

        protected RulesTable RuleTable { get; }

        public NY3ABRule_RunAllRule(QSpeechProject project, RuleTable_NY3AB ruleTable)
        {
            this.Project = project;
            this.RuleTable = ruleTable;
        }

        public void Excuse()
        {
            NY3Option option = Project.Option as NY3Option;
            if (option is null)
            {
                return;
            }

            this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);

            this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PlaySpeed], option.PlaySpeed);

            foreach (var item in Project.Pins)
            {
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], item.Value.IO, item.Key);
            }

            this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);

            this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnLoop], option.PowerOnLoop);

            foreach (NY3Section section in Project.VoiceSection.Items)
            {
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlaySpeed], section.PlaySpeed, section);
                // Sections without a path get only the play speed rule; the mute and path rules
                // run only when a path is set.
                if (!string.IsNullOrEmpty(section.Path.Value))
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionMute], section.Mute, section);
                    // Ignore is set before the path rule runs. NY3ABRule_SectionPathChanged and
                    // NY3ABRule_ReloadSection read this flag, clear it, and pass false as the last
                    // EncodeVoiceFile argument when it was set.
                    section.Ignore = true;
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                    // Wait is called on each section before the next section is processed.
                    section.Wait();
                }
            }

            // Only pins that are NY3Pin instances reach the UH rule; other pin types are skipped.
            foreach (KeyValuePair<PinType, IPin> item in Project.Pins)
            {
                if (item.Value is NY3Pin pin)
                {
                    this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH], pin.InputOption.TriggerMode.UH, item.Key);
                }
            }

            // Steps from every sentence table are visited, not only the LSB table.
            foreach (NY3Step step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                this.RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
            }
        }

        /// <summary>
        /// Each overload hands a setting to a rule only if the table entry has the matching generic
        /// base type; any other entry is skipped without error. Value and ExValue both receive the
        /// current value, so a rule that compares them sees no change.
        /// </summary>
        private void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            if (rule is AbstractRule<T> item)
            {
                item.Value = option.Value;
                item.ExValue = option.Value;
                item.Option = option;
                item.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> item)
            {
                item.Value = option.Value;
                item.ExValue = option.Value;
                item.Option = option;
                item.Pin = pinType;
                item.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> item)
            {
                item.Value = option.Value;
                item.ExValue = option.Value;
                item.Option = option;
                item.Section = section;
                item.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> item)
            {
                item.Value = option.Value;
                item.ExValue = option.Value;
                item.Option = option;
                item.Step = step;
                item.Excuse();
            }
        }
    }
}
