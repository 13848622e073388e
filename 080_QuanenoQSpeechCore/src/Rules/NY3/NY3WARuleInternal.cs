/*
 * Holds the NY3WA rules for internal feedback, the per-pin option changes (UH, RI, debounce,
 * trigger function, output type), a step's output signal, and sentence-count changes on page 1 and
 * page 2. It also holds NY3WARule_RunAllRule, which replays the table's rules against the
 * project's current values. The rules share the project's NY3Option, pins, sentence tables and
 * voice sections. RunAllRule drives them by setting Value, ExValue, Option and a pin, section or
 * step target on each rule before calling its Excuse. It calls Wait on sections that have a path
 * after the option rules and again after the step rules.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// OptionRule - InternalFeedback
    /// </summary>
    class NY3WARule_InternalFeedbackChanged : AbstractRule<InternalFeedbackType>
    {

        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_InternalFeedbackChanged(QSpeechProject project)
            : base(project)
        {

        }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;

            // The debounce rule runs before the switch pin's IO mode and trigger modes are
            // recomputed.
            NY3WARule.OPTION_AntiNoiseDebounceRule(this.Project);

            var switchPin = (NY3Pin)this.Project.Pins[PinType.SwitchInput];
            NY3WARule.PIN_IOModeRule(switchPin, option);

            // Trigger-mode rules apply only while the switch pin is INPUT after PIN_IOModeRule.
            if (switchPin.IO.Value == PinIoModeType.INPUT)
            {
                NY3WARule.PIN_TriggerModeRule(switchPin, option);
                NY3WARule.PIN_TriggerMode_2ndRule(switchPin, option);
            }

            // With no internal feedback, the switch pin is forced to INPUT, overriding the IO mode
            // rule.
            if (this.Value == InternalFeedbackType.NONE)
            {
                switchPin.IO.Value = PinIoModeType.INPUT;
            }
            // Output signals are recomputed for both sentence collections, page 1 and page 2, with
            // the final switch pin state.
            NY3WARule.OutputSignalRule(this.Project.Sentences, option, switchPin, this.Project);
            NY3WARule.OutputSignalRule(this.Project.Sentences_Page2, option, switchPin, this.Project);
        }
    }

    /// <summary>
    /// PinOptionRule - PIN_UHChanged
    /// </summary>
    class NY3WARule_PIN_UHChanged : AbstractRule<PinTriggerMode2>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PIN_UHChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3WARule.OPTION_ToggleOnOffRule(this.Project);
        }
    }

    /// <summary>
    /// PinOptionRule - PIN_RIChanged
    /// </summary>
    class NY3WARule_PIN_RIChanged : AbstractRule<PinTriggerMode3>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PIN_RIChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3WARule.OPTION_ToggleOnOffRule(this.Project);
        }
    }

    /// <summary>
    /// PinOptionRule - PIN_DebounceChanged
    /// </summary>
    class NY3WARule_PIN_DebounceChanged : AbstractRule<DebounceType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PIN_DebounceChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3WARule.OPTION_AntiNoiseDebounceRule(this.Project);
        }
    }

    /// <summary>
    /// PinOptionRule - PIN_TriggerFunctionChanged
    /// </summary>
    class NY3WARule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PIN_TriggerFunctionChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            NY3WARule.PIN_ResetOnOffRule((NY3Pin)this.Project.Pins[this.Pin], this.Project);
        }
    }

    /// <summary>
    /// PinOptionRule - PIN_OutputTypeChanged
    /// </summary>
    class NY3WARule_PIN_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_PIN_OutputTypeChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Output type changes on the SwitchOutput and Reset pins are ignored here.
            if (this.Pin == PinType.SwitchOutput || Pin == PinType.Reset)
            {
                return;
            }

            NY3WARule.PIN_SinkCurrentRule((NY3Pin)Project.Pins[Pin]);

            // Maps the old and new PinOutputType values to the StepOutputSignalType members with
            // the same names. Enum.Parse throws ArgumentException if a name has no matching
            // member.
            StepOutputSignalType ex = ((StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", ExValue)));
            StepOutputSignalType value = ((StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", Value)));

            ModifyStepOutputSignal(Project.Sentences[StepTableType.T1], ex, value);
            // Page-2 T1 steps are updated only while page 2 is enabled.
            if (Project.Sentences_Page2.Enabled)
            {
                ModifyStepOutputSignal(Project.Sentences_Page2[StepTableType.T1], ex, value);
            }
        }

        /// <summary>
        /// For each step, the pin's allowed signal list is rebuilt first. The step's signal is then
        /// replaced with the new value if it equalled the old value or is no longer in the list,
        /// but None is never replaced. Example with ex=A and value=B: a step on A becomes B, a step
        /// on None stays None, and a step on C that is no longer listed becomes B.
        /// </summary>
        void ModifyStepOutputSignal(NY3StepTable items, StepOutputSignalType ex, StepOutputSignalType value)
        {
            foreach (NY3Step item in items)
            {
                NY3WARule.ModifyStepOutputSignalList((NY3Option)Project.Option, item, Project.Pins[Pin]);
                if (item.OutputSignal[Pin].Value == ex || !(item.OutputSignal[Pin].List.ContainsKey(item.OutputSignal[Pin].Value)))
                {
                    if (item.OutputSignal[Pin].Value != StepOutputSignalType.None)
                    {
                        item.OutputSignal[Pin].Value = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// StepRule - StepOutputSignal
    /// </summary>
    class NY3WARule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>, INY3EncodeRule
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_StepOutputSignal(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Same flow as the step-section rule: if this step's section QIO differs from the
            // project's, all sections are re-encoded or cleared. Otherwise only this step's pin
            // output signals and the total ROM size are refreshed.
            bool isActive = false;

            if ((Step.Section.Value != null) && (Step.Section.Value.SectionType != SectionType.Mute))
            {
                if (!Step.Section.Value.IsVirtualPath)
                {
                    var qioType = NY3WARule.GetQIOType(Project);

                    // Only a QIO mismatch on this step's own section triggers the project-wide
                    // re-encode.
                    if (Step.Section.Value.QIO != qioType)
                    {
                        foreach (var section in this.Project.VoiceSection.Items)
                        {
                            isActive = true;
                            lock (section)
                            {
                                section.Configure?.Cancel();
                                if (System.IO.File.Exists(section.Path.Value))
                                {
                                    Factory.EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(this.Project, section, qioType), this, false);
                                }
                                else
                                {
                                    section.ModifySectionData(new short[0], new byte[0], new byte[0], Quaneno.Core.FileType.NULL, 0, 0);

                                    NY3WARule.CalculateRomSize(this.Project, section);
                                    NY3WARule.ModifyStepOutputSignal(this.Project, section);
                                }
                            }

                        }
                    }
                }
            }

            if (isActive == false)
            {
                var options = (NY3Option)Project.Option;

                // SwitchOutput and Reset are skipped. Each other pin gets its signal list rebuilt
                // before its signal is set for the current encode type.
                foreach (var pin in this.Project.Pins.Where(kvp => kvp.Key != PinType.SwitchOutput && kvp.Key != PinType.Reset))
                {
                    NY3WARule.ModifyStepOutputSignalList(options, this.Step, (NY3Pin)pin.Value);
                    NY3WARule.ModifyOutputSignal(this.Step, pin.Key, options.EncodeType.Value);
                }

                Project.CaculateTotalRomSize();
            }
        }

        #region INY3EncodeRule 成員

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = (QIoType)0, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3WARule.Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }

        #endregion
    }

    /// <summary>
    /// OptionRule - SentenceChange
    /// </summary>
    class NY3WARule_SentenceChange : AbstractRule<int>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_SentenceChange(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The OKY, IO1, IO2 and POP range lists are rebuilt from page-1 sentence counts first,
            // and then the POP and IO1/IO2 sentence range rules are applied.
            ResetRangeList_OKY();
            ResetRangeList_IO1();
            ResetRangeList_IO2();
            ResetRangeList_POP();

            NY3WARule.POPRangeRule(this.Project);
            NY3WARule.SentenceRangeRule((NY3Pin)this.Project.Pins[PinType.IO1], this.Project);
            NY3WARule.SentenceRangeRule((NY3Pin)this.Project.Pins[PinType.IO2], this.Project);
        }

        /// <summary>
        /// ResetRangeList_OKY
        /// </summary>
        protected void ResetRangeList_OKY()
        {
            // The pin is skipped if it is not an NY3Pin, since the as cast then yields null.
            NY3Pin pin = this.Project.Pins[PinType.SwitchInput] as NY3Pin;

            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range;
                // OKY always uses the T1 table and passes its MaxSentenceCount with no offset,
                // together with T1's current sentence count.
                int segments = Project.Sentences[StepTableType.T1].SentenceCollection.Count;
                NY3WARule.ResetRangeList(option, Project.Sentences[StepTableType.T1].MaxSentenceCount, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_IO1
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            NY3Pin pin = this.Project.Pins[PinType.IO1] as NY3Pin;
            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range;
                int segments = Project.Sentences[option.SentenceType.Value].SentenceCollection.Count;
                // IO1 uses the table chosen by its own SentenceType and passes MaxSentenceCount
                // minus 4; for example, a maximum of 32 gives 28.
                int idx = Project.Sentences[option.SentenceType.Value].MaxSentenceCount - 4;
                NY3WARule.ResetRangeList(option, idx, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_IO2
        /// </summary>
        protected void ResetRangeList_IO2()
        {
            NY3Pin pin = this.Project.Pins[PinType.IO2] as NY3Pin;
            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range;
                int segments = Project.Sentences[option.SentenceType.Value].SentenceCollection.Count;
                // IO2 passes MaxSentenceCount minus 3; for example, 32 gives 29.
                int idx = Project.Sentences[option.SentenceType.Value].MaxSentenceCount - 3;
                NY3WARule.ResetRangeList(option, idx, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_POP
        /// </summary>
        protected void ResetRangeList_POP()
        {
            // POP has no null check. It uses the table named by its own SentenceType and passes
            // MaxSentenceCount minus 1; for example, 32 gives 31.
            RuleOption_SentenceRange<int> option = Project.Sentences.POPSentence;
            int segments = Project.Sentences[option.SentenceType.Value].SentenceCollection.Count;
            int idx = Project.Sentences[option.SentenceType.Value].MaxSentenceCount - 1;
            NY3WARule.ResetRangeList(option, idx, segments);
        }
    }

    /// <summary>
    /// OptionRule - SentenceChange_2nd
    /// </summary>
    class NY3WARule_SentenceChange_2nd : AbstractRule<int>
    {
        /// <summary>
        /// 構造
        /// </summary>
        public NY3WARule_SentenceChange_2nd(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Mirrors the page-1 sentence-change rule, but reads Range_2nd and the Sentences_Page2
            // tables for the same offsets (0, -4, -3, -1).
            ResetRangeList_OKY();
            ResetRangeList_IO1();
            ResetRangeList_IO2();
            ResetRangeList_POP();

            NY3WARule.POPRangeRule(this.Project);
            NY3WARule.SentenceRangeRule((NY3Pin)this.Project.Pins[PinType.IO1], this.Project);
            NY3WARule.SentenceRangeRule((NY3Pin)this.Project.Pins[PinType.IO2], this.Project);
        }

        /// <summary>
        /// ResetRangeList_OKY
        /// </summary>
        protected void ResetRangeList_OKY()
        {
            NY3Pin pin = this.Project.Pins[PinType.SwitchInput] as NY3Pin;

            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range_2nd;
                int segments = Project.Sentences_Page2[StepTableType.T1].SentenceCollection.Count;
                NY3WARule.ResetRangeList(option, Project.Sentences_Page2[StepTableType.T1].MaxSentenceCount, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_IO1
        /// </summary>
        protected void ResetRangeList_IO1()
        {
            NY3Pin pin = this.Project.Pins[PinType.IO1] as NY3Pin;
            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range_2nd;
                int segments = Project.Sentences_Page2[option.SentenceType.Value].SentenceCollection.Count;
                int idx = Project.Sentences_Page2[option.SentenceType.Value].MaxSentenceCount - 4;
                NY3WARule.ResetRangeList(option, idx, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_IO2
        /// </summary>
        protected void ResetRangeList_IO2()
        {
            NY3Pin pin = this.Project.Pins[PinType.IO2] as NY3Pin;
            if (pin != null)
            {
                RuleOption_SentenceRange<int> option = pin.Range_2nd;
                int segments = Project.Sentences_Page2[option.SentenceType.Value].SentenceCollection.Count;
                int idx = Project.Sentences_Page2[option.SentenceType.Value].MaxSentenceCount - 3;
                NY3WARule.ResetRangeList(option, idx, segments);
            }
        }

        /// <summary>
        /// ResetRangeList_POP
        /// </summary>
        protected void ResetRangeList_POP()
        {
            RuleOption_SentenceRange<int> option = Project.Sentences_Page2.POPSentence;
            int segments = Project.Sentences_Page2[option.SentenceType.Value].SentenceCollection.Count;
            int idx = Project.Sentences_Page2[option.SentenceType.Value].MaxSentenceCount - 1;
            NY3WARule.ResetRangeList(option, idx, segments);
        }


    }

    /// <summary>
    /// Replays the rules from the table against the project's current values. The order is: chip,
    /// pin IO modes, options, pin options, then each step's section.
    /// </summary>
    class NY3WARule_RunAllRule : IRule
    {
        protected QSpeechProject Project { get; }
        /// <summary>
        /// Stores the RuleTable_NY3WA passed to the constructor, typed as RulesTable; its
        /// RuleTable_OnValueChange entries are looked up by ItemType.
        /// </summary>
        protected RulesTable RuleTable { get; }

        public NY3WARule_RunAllRule(QSpeechProject project, RuleTable_NY3WA ruleTable)
        {
            this.Project = project;
            this.RuleTable = ruleTable;
        }

        public void Excuse()
        {
            NY3Option option = this.Project.Option as NY3Option;
            // Does nothing for projects whose option is not an NY3Option.
            if (option == null) return;

            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ICBody], this.Project.Chip);

            foreach (var kvp in Project.Pins)
            {
                RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], kvp.Value.IO, kvp.Key);
            }

            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback], option.InternalFeedback);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PauseResume], option.PauseResume);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.TableRandom], option.TableRandom);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitch], option.ModeSwitch);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitchInput], option.ModeSwitch.Key);
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Toggle], option.ToggleOnOff);
            // EncodeType runs last among the options, just before the wait below.
            RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.EncodeType], option.EncodeType);

            //等待編碼完成
            foreach (var section in this.Project.VoiceSection.Items)
            {
                // Only sections with a non-empty path are waited on; they are waited on before the
                // pin rules run.
                if (!string.IsNullOrEmpty(section.Path.Value))
                {
                    section.Wait();
                }
            }

            foreach (var pin in this.Project.Pins)
            {
                // Pins that are not NY3Pin are skipped.
                NY3Pin nyPin = pin.Value as NY3Pin;

                if (nyPin != null)
                {
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType], nyPin.OutputOption.OutputType, pin.Key);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce], nyPin.InputOption.Debounce, pin.Key);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce_2nd], nyPin.InputOption_2nd.Debounce, pin.Key);

                    // The UH and RI table entries each run twice per pin, once with the primary
                    // input option and once with the 2nd input option.
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH], nyPin.InputOption.TriggerMode.UH, pin.Key);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.RI], nyPin.InputOption.TriggerMode.RI, pin.Key);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH], nyPin.InputOption_2nd.TriggerMode.UH, pin.Key);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.RI], nyPin.InputOption_2nd.TriggerMode.RI, pin.Key);

                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], nyPin.InputOption.TriggerFunction, pin.Key);
                }
            }

            // Runs the StepSection rule for each step of every table in Sentences; the steps in
            // Sentences_Page2 are not visited here.
            foreach (var step in this.Project.Sentences.Items.SelectMany(sentences => sentences.Value))
            {
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
            }

            //等待編碼完成
            foreach (var section in this.Project.VoiceSection.Items)
            {
                if (!string.IsNullOrEmpty(section.Path.Value))
                {
                    section.Wait();
                }
            }
        }

        /// <summary>
        /// If the rule is not an AbstractRule&lt;T&gt;, the as cast yields null and nothing runs.
        /// Value and ExValue both get the current value, so the rule sees old equal to new. For
        /// example, in the output-type rule with ex and value both A, steps on A stay A and only
        /// steps whose signal dropped out of the list are set to A.
        /// </summary>
        static void RunRule<T>(IRule rule, RuleOption<T> option)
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
        /// Pin variant: sets the target pin before Excuse and does nothing unless the rule is an
        /// AbstractPinRule&lt;T&gt;.
        /// </summary>
        static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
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
        /// Section variant: sets the target section and runs only for an
        /// AbstractSectionRule&lt;T&gt;.
        /// </summary>
        static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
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
        /// Step variant: sets the target step and runs only for an AbstractStepRule&lt;T&gt;.
        /// </summary>
        static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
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
