/*
 * Rules that keep pin and power-on-play sentence ranges within bounds after the sentence lists
 * change, for page 1 and page 2, plus a rule that replays the NY3MA rule table against the
 * project's current values. The two sentence-change rules clamp each range against the sentence
 * count and an offset maximum, then rerun POPRangeRule and SentenceRangeRule for IO1 and IO2.
 * NY3MARule_RunAllRule looks up each item in RuleTable_OnValueChange and gives the rule the
 * current value as both Value and ExValue. It works in a fixed order: chip, pin IO modes, options,
 * voice section paths, pin options, then step sections, and waits on the voice sections at the
 * end.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3MARule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Re-bounds the page 1 ranges after a sentence change and re-applies the range rules that read
    /// them.
    /// </summary>
    internal class NY3MARule_SentenceChange : AbstractRule<int>
    {

        public NY3MARule_SentenceChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            //MaxRangeCount,MinRangeCount
            ResetRangeList_OKY();
            ResetRangeList_IO1();
            ResetRangeList_IO2();
            ResetRangeList_POP();
            //POPRange
            POPRangeRule(Project);
            SentenceRangeRule((NY3Pin)Project.Pins[PinType.IO1], Project);
            SentenceRangeRule((NY3Pin)Project.Pins[PinType.IO2], Project);
        }

        /// <summary>
        /// 初始化OKY_Page1的Range
        /// </summary>
        protected void ResetRangeList_OKY()
        {
            // Skipped when OKY1 is not an NY3Pin. OKY1 always uses StepTable1 with its full
            // MaxSentenceCount, while IO1, IO2 and POP use the table selected by their range's
            // SentenceType.
            if (Project.Pins[PinType.OKY1] is NY3Pin pin)
            {
                var range = pin.Range;
                var sentenceCount = Project.Sentences[StepTableType.StepTable1].SentenceCollection.Count;
                //修正range最大值
                ResetRangeList(range, Project.Sentences[StepTableType.StepTable1].MaxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化IO1_Page1的Range
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            if (Project.Pins[PinType.IO1] is NY3Pin pin)
            {
                var range = pin.Range;
                var sentenceCount = Project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
                // IO1's limit is four below the selected table's maximum; for example,
                // MaxSentenceCount 16 gives 12.
                var maxSentenceCount = Project.Sentences[range.SentenceType.Value].MaxSentenceCount - 4;
                //修正range最大值
                ResetRangeList(range,maxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化IO2_Page1的Range
        /// </summary>
        protected void ResetRangeList_IO2()
        {
            if (Project.Pins[PinType.IO2] is NY3Pin pin)
            {
                var range = pin.Range;
                var sentenceCount = Project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
                // IO2's limit is three below the maximum; for example, 16 gives 13.
                var maxSentenceCount = Project.Sentences[range.SentenceType.Value].MaxSentenceCount - 3;
                //修正range最大值
                ResetRangeList(range, maxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化MA_POPRange_Page1
        /// </summary>
        protected void ResetRangeList_POP()
        {
            // The power-on-play range belongs to the sentences, not a pin, so there is no type
            // check. Its limit is one below the selected table's maximum, so 16 gives 15.
            var range = Project.Sentences.POPSentence;
            var sentenceCount = Project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
            var maxSentenceCount = Project.Sentences[range.SentenceType.Value].MaxSentenceCount - 1;
            //修正range最大值
            ResetRangeList(range, maxSentenceCount, sentenceCount);
        }
    }

    /// <summary>
    /// Page 2 counterpart of NY3MARule_SentenceChange, with the same order and offsets but using
    /// Range_2nd and Sentences_Page2.
    /// </summary>
    internal class NY3MARule_SentenceChange_2nd : AbstractRule<int>
    {
        public NY3MARule_SentenceChange_2nd(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            //MaxRangeCount,MinRangeCount
            ResetRangeList_OKY();
            ResetRangeList_IO1();
            ResetRangeList_IO2();
            ResetRangeList_POP();
            //POPRange
            POPRangeRule(Project);
            // These project-wide POP and IO range rules are the same calls the page 1 rule makes.
            SentenceRangeRule((NY3Pin)Project.Pins[PinType.IO1], Project);
            SentenceRangeRule((NY3Pin)Project.Pins[PinType.IO2], Project);
        }

        /// <summary>
        /// 初始化OKY_Page2的Range
        /// </summary>
        protected void ResetRangeList_OKY()
        {
            if (Project.Pins[PinType.OKY1] is NY3Pin pin)
            {
                var range = pin.Range_2nd;
                var sentenceCount = Project.Sentences_Page2[StepTableType.StepTable1].SentenceCollection.Count;
                //修正range最大值
                ResetRangeList(range, Project.Sentences_Page2[StepTableType.StepTable1].MaxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化IO1_Page2的Range
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            if (Project.Pins[PinType.IO1] is NY3Pin pin)
            {
                var range = pin.Range_2nd;
                var sentenceCount = Project.Sentences_Page2[range.SentenceType.Value].SentenceCollection.Count;
                var maxSentenceCount = Project.Sentences_Page2[range.SentenceType.Value].MaxSentenceCount - 4;
                //修正range最大值
                ResetRangeList(range, maxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化IO2_Page2的Range
        /// </summary>
        protected void ResetRangeList_IO2()
        {
            if (Project.Pins[PinType.IO2] is NY3Pin pin)
            {
                var range = pin.Range_2nd;
                var sentenceCount = Project.Sentences_Page2[range.SentenceType.Value].SentenceCollection.Count;
                var maxSentenceCount = Project.Sentences_Page2[range.SentenceType.Value].MaxSentenceCount - 3;
                //修正range最大值
                ResetRangeList(range, maxSentenceCount, sentenceCount);
            }
        }

        /// <summary>
        /// 初始化MA_POPRange_Page2
        /// </summary>
        protected void ResetRangeList_POP()
        {
            var range = Project.Sentences_Page2.POPSentence;
            var sentenceCount = Project.Sentences_Page2[range.SentenceType.Value].SentenceCollection.Count;
            var maxSentenceCount = Project.Sentences_Page2[range.SentenceType.Value].MaxSentenceCount - 1;
            //修正range最大值
            ResetRangeList(range, maxSentenceCount, sentenceCount);
        }
    }

    /// <summary>
    /// Re-runs the project's rules with current values, for example to bring dependent settings in
    /// line with the whole project in one pass.
    /// </summary>
    internal class NY3MARule_RunAllRule : IRule
    {
        protected QSpeechProject Project
        {
            get;
        }

        protected RulesTable RuleTable
        {
            get;
        }

        public NY3MARule_RunAllRule(QSpeechProject project,RuleTable_NY3MA ruleTable)
        {
            Project = project;
            RuleTable = ruleTable;
        }

        public void Excuse()
        {
            NY3Option option = Project.Option as NY3Option;
            // Runs nothing when the project's option is not an NY3Option.
            if (option == null) return;

            RunRule<ICBody>(RuleTable.RuleTable_OnValueChange[ItemType.ICBody], Project.Chip);
            // IO mode rules run for every pin, keyed by pin type, before any option rule.
            foreach (var pin in Project.Pins) RunRule<PinIoModeType>(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], pin.Value.IO, pin.Key);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay],option.PowerOnPlay);
            RunRule<InternalFeedbackType>(RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback], option.InternalFeedback);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.LVR],option.LVR);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.PauseResume], option.PauseResume);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.TableRandom], option.TableRandom);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitch], option.ModeSwitch);
            RunRule<PinType>(RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitchInput], option.ModeSwitch.Key);
            RunRule<SwitchType>(RuleTable.RuleTable_OnValueChange[ItemType.Toggle],option.ToggleOnOff);
            foreach (var item in Project.VoiceSection.Items)
            {
                if (!string.IsNullOrEmpty(item.Path.Value))
                {
                    // Each section with a path is handled in turn: Ignore is set, the path rule
                    // runs, and Wait is called before the next section starts. Sections with a
                    // null or empty path are skipped.
                    item.Ignore = true;
                    RunRule<string>(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], item.Path, item);
                    item.Wait();
                }
            }
            foreach (var item in Project.Pins)
            {
                if (item.Value is NY3Pin pin)
                {
                    // Only NY3Pin entries are visited. UH and RI use one table entry for both the
                    // page 1 and page 2 input options, while debounce has a separate _2nd entry.
                    RunRule<PinOutputType>(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], pin.OutputOption.OutputType, item.Key);
                    RunRule<DebounceType>(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce], pin.InputOption.Debounce, item.Key);
                    RunRule<DebounceType>(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce_2nd], pin.InputOption_2nd.Debounce, item.Key);
                    RunRule<PinTriggerMode2>(RuleTable.RuleTable_OnValueChange[ItemType.UH], pin.InputOption.TriggerMode.UH, item.Key);
                    RunRule<PinTriggerMode3>(RuleTable.RuleTable_OnValueChange[ItemType.RI], pin.InputOption.TriggerMode.RI, item.Key);
                    RunRule<PinTriggerMode2>(RuleTable.RuleTable_OnValueChange[ItemType.UH], pin.InputOption_2nd.TriggerMode.UH, item.Key);
                    RunRule<PinTriggerMode3>(RuleTable.RuleTable_OnValueChange[ItemType.RI], pin.InputOption_2nd.TriggerMode.RI, item.Key);
                    RunRule<PinTriggerFunciton>(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], pin.InputOption.TriggerFunction, item.Key);
                }
            }
             
            // Step section rules run for every step table in Project.Sentences; steps of
            // Sentences_Page2 are not visited by this loop.
            foreach (var item in Project.Sentences.Items)
            {
                foreach (var step in item.Value)
                {
                    RunRule<NY3Section>(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
                }
            }
            
            // A last Wait on each section with a path, after the step rules. A step section rule
            // such as NY3MARule_StepSectionChanged can start new encodes when the QIO type does
            // not match.
            foreach (var item in Project.VoiceSection.Items)
            {
                if (!string.IsNullOrEmpty(item.Path.Value))
                {
                    item.Wait();
                }
            }
        }

        /// <summary>
        /// Each RunRule overload applies the rule only if it has the matching abstract base type;
        /// any other rule is skipped without error. Value and ExValue both get the current value,
        /// so a rule that compares them sees no change. For example,
        /// NY3MARule_PIN_OutputTypeChanged maps both to one signal type and only moves steps whose
        /// signal has left the list.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option)
        {
            if (rule is AbstractRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                abstractRule.Excuse();
            }
        }

        /// <summary>
        /// Pin variant: also sets Pin, so the rule reads and writes the right entry in
        /// Project.Pins.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
        {
            if (rule is AbstractPinRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                abstractRule.Pin = pinType;
                abstractRule.Excuse();
            }
        }

        /// <summary>
        /// Section variant: also sets Section, the voice section whose option is being replayed.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
        {
            if (rule is AbstractSectionRule<T> abstractRule)
            {
                abstractRule.Value = option.Value;
                abstractRule.ExValue = option.Value;
                abstractRule.Option = option;
                abstractRule.Section = section;
                abstractRule.Excuse();
            }
        }

        /// <summary>
        /// Step variant: also sets Step, the step whose section or signal the rule re-checks.
        /// </summary>
        private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
        {
            if (rule is AbstractStepRule<T> abstractRule)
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
