/*
 * Replays the NY3 on-value-change rules against the project's current settings so that derived
 * lists, encodings and sizes are recomputed. The order is the chip body, each pin's IO mode, the
 * global NY3 options, each voice section that has a path, the per-pin output and trigger settings,
 * and the section of each step in the first sentence table. Each call goes through a RunRule
 * overload that loads the current value into the rule's Value and ExValue, attaches the option and
 * its pin, section or step, then calls Excuse. Sections with a path are waited on after their own
 * rule and again at the end.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Implements IRule, so this whole replay can itself be stored and run like any single rule.
    /// </summary>
    class NY3DBRule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }
        protected RulesTable RuleTable { get; }

        /// <summary>
        /// The table passed in must be the NY3 rule table; it is kept through its base type
        /// RulesTable.
        /// </summary>
        public NY3DBRule_RunAllRule(QSpeechProject project, RuleTable_NY3DB ruleTable)
        {
            Project = project;
            RuleTable = ruleTable;
        }

        public void Excuse()
        {
            NY3Option Option_NY3 = Project.Option as NY3Option;
            // If the project's option is not an NY3Option, no rule runs at all.
            if (Option_NY3 == null)
            {
                return;
            }


            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);

            // 引脚
            foreach (var kvp in Project.Pins)
            {
                // The IO-mode rule runs once per project pin, with the pin key telling the rule
                // which pin it is handling.
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], kvp.Value.IO, kvp.Key);
            }
            // 上电开始
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], Option_NY3.PowerOnPlay);
            // 内反馈
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback], Option_NY3.InternalFeedback);
            // 电压检测
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LVR], Option_NY3.LVR);
            // 暂停/继续
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PauseResume], Option_NY3.PauseResume);
            // 穿插播放
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TableRandom], Option_NY3.TableRandom);
            // OKY句子
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.OKY1Sentence], Option_NY3.OKY1Sentence);
            // 电机恢复模式
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover], Option_NY3.MotorRecover);
            // 电机恢复模式/输入引脚
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover_SeneorInput], Option_NY3.MotorRecover.InputPin);
            // 特殊SC
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SC], Option_NY3.SpecialSC);
            // 特殊SC输入引脚
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SCInput], Option_NY3.SpecialSC.Key);
            // 模式转换
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitch], Option_NY3.ModeSwitch);
            // 模式转换
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitchInput], Option_NY3.ModeSwitch.Key);
            // Toggle
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle], Option_NY3.ToggleOnOff);
            // OneWire
            RunRule(RuleTable.RuleTable_OnValueChange[ItemType.OneWire], Option_NY3.OneWire);
            // 语音剪辑
            foreach (NY3Section section in Project.VoiceSection.Items)
            {
                // Sections without a file path are skipped entirely here and in the final wait
                // loop.
                if (!string.IsNullOrEmpty(section.Path.Value))
                {
                    // Ignore is set before the path rule runs and is not cleared in this method.
                    section.Ignore = true;
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);
                    // Waiting here means the next section's path rule starts only after this
                    // section's Wait returns.
                    section.Wait();
                }
            }
            // 触发设置
            foreach (var kvp in OptionFactory.GetPins<NY3Pin>(Project.Pins))
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], kvp.Value.OutputOption.OutputType, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce], kvp.Value.InputOption.Debounce, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce_2nd], kvp.Value.InputOption_2nd.Debounce, kvp.Key);
                // The UH and RI rules each run twice per pin, once for the primary input option
                // and once for the second input option, with the same pin key.
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH], kvp.Value.InputOption.TriggerMode.UH, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.RI], kvp.Value.InputOption.TriggerMode.RI, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH], kvp.Value.InputOption_2nd.TriggerMode.UH, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.RI], kvp.Value.InputOption_2nd.TriggerMode.RI, kvp.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], kvp.Value.InputOption.TriggerFunction, kvp.Key);
            }

            // 句子步骤
            foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
            }

            // After all other rules have run, each section with a path is waited on again before
            // Excuse returns.
            foreach (NY3Section section in Project.VoiceSection.Items)
            {
                if (!string.IsNullOrEmpty(section.Path.Value))
                {
                    section.Wait();
                }
            }

        }

        /// <summary>
        /// A rule of another type is skipped without error. Value and ExValue both receive the
        /// current value, so the rule sees no change. For example, an output-type rule then maps
        /// the current type onto itself. That leaves matching steps unchanged but still resets
        /// steps whose signal is missing from the rebuilt list.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            if (rule is AbstractRule<T> aRule)
            {
                aRule.Value = option.Value;
                aRule.ExValue = option.Value;
                aRule.Option = option;
                aRule.Excuse();
            }
        }

        /// <summary>
        /// Overload used for pin rules; besides the value it sets Pin so the rule knows which pin
        /// to act on.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> aRule)
            {
                aRule.Value = option.Value;
                aRule.ExValue = option.Value;
                aRule.Option = option;
                aRule.Pin = pinType;
                aRule.Excuse();
            }
        }

        /// <summary>
        /// Overload used for section rules; the section itself is attached so the rule can work on
        /// it directly.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> aRule)
            {
                aRule.Value = option.Value;
                aRule.ExValue = option.Value;
                aRule.Option = option;
                aRule.Section = section;
                aRule.Excuse();
            }
        }

        /// <summary>
        /// Overload used for step rules; the step is attached, and this is chosen when the third
        /// argument is an NY3Step.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> aRule)
            {
                aRule.Value = option.Value;
                aRule.ExValue = option.Value;
                aRule.Option = option;
                aRule.Step = step;
                aRule.Excuse();
            }
        }
    }
}
