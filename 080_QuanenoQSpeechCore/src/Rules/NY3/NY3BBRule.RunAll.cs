/*
 * Replays the NY3 rules in a fixed order, as if every value had just been entered, feeding each
 * rule the current value of its option. Each rule is looked up by ItemType in the table's
 * OnValueChange map. The order is: chip, play speed, pin IO modes, the power-on, toggle, internal
 * feedback and sentence sequence options, voice sections, pin output and trigger modes, and last
 * each step's section. Four RunRule overloads match the rule's base class (plain, pin, section or
 * step). Each one fills in the rule's values and target and then calls Excuse. Nothing runs unless
 * the project option is an NY3Option.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 2020/12/23 下午 11:35:29 Run All
    /// </summary>
    class NY3BBRule_RunAllRule :
        IRule
    {
        #region 建構式
        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="project"></param>
        /// <param name="ruleTable"></param>
        public NY3BBRule_RunAllRule(QSpeechProject project, RuleTable_NY3BB ruleTable)
        {
            // The project is shared with every rule that the table holds; this class only reads
            // its option, pins, sections and sentences.
            this.Project = project;
            // Accepts the NY3 table but keeps it under the general RulesTable type; only
            // RuleTable_OnValueChange is used from it.
            this.RuleTable = ruleTable;
        }
        #endregion


        #region 屬性

        /// <summary>
        /// 規則操作對象
        /// </summary>
        protected QSpeechProject Project { get; }

        /// <summary>
        /// 規則表
        /// </summary>
        protected RulesTable RuleTable { get; }
        #endregion


        /// <summary>
        /// 20211202 下午 02:00:27 all rule applies
        /// </summary>
        public void Excuse()
        {
            #region 條件判斷

            //選項
            var option = this.Project.Option as NY3Option;

            // The option values fed to the rules come from the NY3Option, so any other option type
            // runs no rule at all.
            if (option == null)
            {
                return;
            }
            #endregion


            //晶片訂製
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ICBody],
                    this.Project.Chip);

            //播放速度
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PlaySpeed],
                    option.PlaySpeed);

            //對應的IO
            foreach (var item in this.Project.Pins)
            {
                // Runs for every pin entry, including values that are not NY3Pin, unlike the later
                // pin loop that filters them.
                RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode],
                    item.Value.IO, item.Key);
            }
            //開機自動播放
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay],
                option.PowerOnPlay);

            //開機自動循環
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnLoop],
                option.PowerOnLoop);

            //Toggle_on_Off
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Toggle],
                option.ToggleOnOff);

           

            //內部回授
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback],
                option.InternalFeedback);

            //語句銜接
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq],
                option.SentenceSeq);
            
            //語音段落
            foreach (var item in this.Project.VoiceSection.Items)
            {
                // Play speed is replayed for every voice section; mute and path are replayed only
                // for sections with a non-empty path.
                RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.SectionPlaySpeed],
                    item.PlaySpeed, item);

                if (string.IsNullOrEmpty(item.Path.Value) == false)
                {
                    // Mute runs before Ignore is set and before the path rule. Wait is called
                    // after the path rule, so each section's file handling finishes before the
                    // next section starts.
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.SectionMute],
                        item.Mute, item);

                    //忽略
                    item.Ignore = true;

                    //路徑
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath],
                        item.Path, item);

                    //等待系統完成檔案處裡
                    item.Wait();
                }
            }
            
            //插腳
            foreach (var item in this.Project.Pins)
            {
                // Entries whose value is not an NY3Pin skip the output type and trigger mode
                // rules.
                var pin = item.Value as NY3Pin;

                if (pin != null)
                {
                    //輸出類型
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType],
                        pin.OutputOption.OutputType, item.Key);

                    //下緣觸發
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.EL],
                        pin.InputOption.TriggerMode.EL, item.Key);

                    //上緣觸發
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.UH],
                        pin.InputOption.TriggerMode.UH, item.Key);

                    //右邊觸發
                    RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.RI],
                        pin.InputOption.TriggerMode.RI, item.Key);
                }
            }

            //語句列表
            foreach (var listSentence in
                                         this.Project.Sentences.Items.
                                         SelectMany(sentences => sentences.Value))
            {
                // The step section rule is replayed for each step of each sentence table, after
                // all pin rules.
                RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.StepSection],
                    listSentence.Section, listSentence);
            }
        }

        #region 靜態method -- 執行規則


        /// <summary>
        /// For rules built on AbstractRule&lt;T&gt;. If the cast fails because the rule is another
        /// type or has another T, the call does nothing.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            var correctRule = rule as AbstractRule<T>;

            if (correctRule != null)
            {
                // Value and ExValue both get the current value, so a rule that acts only on a
                // change, such as the IO mode input-type reset, sees none.
                correctRule.Value = option.Value;
                correctRule.ExValue = option.Value;
                correctRule.Option = option;
                // Excuse is called last, after every field it reads has been filled in.
                correctRule.Excuse();
            }
        }

        /// <summary>
        /// For pin rules: besides the values, it sets Pin to the pin key so the rule knows which
        /// pin to work on.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            var correctRule = rule as AbstractPinRule<T>;

            if (correctRule != null)
            {
                // ExValue on the next line equals this Value, so old and new values match during a
                // replay.
                correctRule.Value = option.Value;
                correctRule.ExValue = option.Value;
                correctRule.Option = option;
                correctRule.Pin = pinType;
                // Runs the pin rule only after Pin is set, because the pin rules index the
                // project's pins by it.
                correctRule.Excuse();
            }
        }
        /// <summary>
        /// For voice section rules: sets Section to the section being replayed before running the
        /// rule.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            var correctRule = rule as AbstractSectionRule<T>;

            if (correctRule != null)
            {
                // Old and new values are the same current value, as in the other overloads.
                correctRule.Value = option.Value;
                correctRule.ExValue = option.Value;
                correctRule.Option = option;
                correctRule.Section = section;
                correctRule.Excuse();
            }
        }

        /// <summary>
        /// For sentence step rules: sets Step to the step being replayed before running the rule.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            var correctRule = rule as AbstractStepRule<T>;

            if (correctRule != null)
            {
                // Old and new values are the same current value, as in the other overloads.
                correctRule.Value = option.Value;
                correctRule.ExValue = option.Value;
                correctRule.Option = option;
                correctRule.Step = step;
                // Runs the rule last, once Value, ExValue, Option and Step are all set.
                correctRule.Excuse();
            }
        }

        #endregion
    }
}
