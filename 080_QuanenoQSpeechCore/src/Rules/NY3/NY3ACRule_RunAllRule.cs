/*
 * Replays the value-changed rules of the NY3AC rule table over the whole project, in a fixed
 * order. It runs power-on play, chip body, play speed and power-on loop first. Then it handles
 * each voice section, each pin's UH trigger mode and each sentence step's section. Each RunRule
 * overload loads the option's current value into the rule, attaches the option and its context
 * (section, pin or step), and calls Excuse. A rule not derived from the matching base type is
 * skipped without error. Nothing runs when the project option is not an NY3Option.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_RunAllRule : IRule {
        protected QSpeechProject Project { get; }
        protected RulesTable RuleTable { get; }

        public NY3ACRule_RunAllRule(QSpeechProject project, RuleTable_NY3AC ruleTable) {
            Project = project;
            RuleTable = ruleTable;
        }

        public void Excuse() {
            if (!(Project.Option is NY3Option option))
                return;

            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay],
                    (RuleOption<SwitchType>)option.PowerOnPlay);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody],
                    (RuleOption<ICBody>)Project.Chip);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PlaySpeed],
                    (RuleOption<PlaySpeed>)option.PlaySpeed);
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnLoop],
                    (RuleOption<SwitchType>)option.PowerOnLoop);

            // Section play speed runs for every section. Mute and path rules run only for sections
            // with a non-empty path.
            foreach (var section in Project.VoiceSection.Items) {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlaySpeed],
                        (RuleOption<PlaySpeed>)section.PlaySpeed, section);

                if (string.IsNullOrEmpty(section.Path.Value))
                    continue;

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionMute],
                        (RuleOption<int>)section.Mute, section);

                //// NY3ACRule_VoiceSectionPathChanged는 인코딩하는 기능만 있으므로 불필요한 루틴을 호출하지 않도록 한다.
                section.Ignore = true;

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath],
                        (RuleOption<string>)section.Path, section);

                section.Wait(); // Task를 상용하므로 순차적으로 적용하기 위해
            }

            // Pins whose value is not an NY3Pin are skipped. The dictionary key is passed on as
            // the rule's Pin.
            foreach (var pin in Project.Pins) {
                if (!(pin.Value is NY3Pin nPin))
                    continue;

                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH],
                        (RuleOption<PinTriggerMode2>)nPin.InputOption.TriggerMode.UH,
                        pin.Key);
            }

            // Steps from every sentence table are flattened into one sequence, so each step of
            // each table is replayed.
            foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value)) {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection],
                        (RuleOption<NY3Section>)step.Section, step);
            }
        }

        /// <summary>
        /// Value and ExValue are both set to the current value. A rule that compares them, such as
        /// the IO mode rule, therefore sees the replay as no change.
        /// </summary>
        private void RunRule<T>(IRule rule, RuleOption<T> option) {
            if (rule is AbstractRule<T> abRule) {
                abRule.Value    = option.Value;
                abRule.ExValue  = option.Value;
                abRule.Option   = option;

                abRule.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType) {
            if (rule is AbstractPinRule<T> abRule) {
                abRule.Value    = option.Value;
                abRule.ExValue  = option.Value;
                abRule.Option   = option;
                abRule.Pin      = pinType;

                abRule.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section) {
            if (rule is AbstractSectionRule<T> abRule) {
                abRule.Value    = option.Value;
                abRule.ExValue  = option.Value;
                abRule.Option   = option;
                abRule.Section  = section;

                abRule.Excuse();
            }
        }

        private void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step) {
            if (rule is AbstractStepRule<T> abRule) {
                abRule.Value    = option.Value;
                abRule.ExValue  = option.Value;
                abRule.Option   = option;
                abRule.Step     = step;

                abRule.Excuse();
            }
        }
    }
}
