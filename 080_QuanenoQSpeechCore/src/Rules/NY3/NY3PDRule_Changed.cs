/*
 * Rule classes that react when one NY3PD project setting changes: a system option, a pin trigger
 * or output setting, a step's output signal, or the sentence or step table. Each class is built
 * with the shared QSpeechProject, and its Excuse override re-runs the dependent static NY3PDRule
 * checks in a fixed order. Handlers read Value and ExValue, which the code treats as the new and
 * previous setting, or Pin and Step from their base rule class. Several handlers end by running
 * NY3PDRule_SentenceChange or Project.CaculateTotalRomSize so that ranges and the ROM total follow
 * the change. Pins are looked up with OptionFactory.TryGetPin, and a missing pin usually ends the
 * handler early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    // NY3 用NY3PD規則為基礎

    #region 系統選項區    
    internal class NY3PDRule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_ToggleOnOffChanged(QSpeechProject project) : base(project) {

        }

        /// <summary>
        /// The toggle-key rule runs first, and the OneWire rule is re-evaluated after it against
        /// whatever the toggle rule left in the project.
        /// </summary>
        public override void Excuse() {
            // 選項-Reset&Set切換(觸發方式) 變更時
            NY3PDRule.OPTION_ToggleOnOffKeyRule(Project);

            // Relative To<B段輸出接腳>之OneWire選項
            NY3PDRule.OPTION_OneWireRule(Project);
        }
    }

    internal class NY3PDRule_OneWireChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_OneWireChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The handler re-runs the option rules that depend on OneWire, then the sentence count and
        /// POP range rules, then every pin range, then PInput0's output type. It ends with the
        /// sentence-change chain, which also recomputes ROM size. The direct cast throws
        /// InvalidCastException if Project.Option is not an NY3Option.
        /// </summary>
        public override void Excuse()
        {
            // 當選項-OneWire(One Wire Control)狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // 選項-OneWire
            NY3PDRule.OPTION_OneWireRule(Project);
            // 當 OneWire 狀態變更時相關選項的連動
            NY3PDRule.OPTION_OneWire_InputRule(Project);
            // Relative To<觸發方式設定選項>之Motor Recover選項
            NY3PDRule.OPTION_MotorRecoverRule(option);
            // Relative To<觸發方式設定選項>之Reset&Set選項
            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            // Refer to <Special SC(SPSC)>之Special SC選項
            NY3PDRule.OPTION_SpecialSCRule(option);
            // Relative to <Internal Feedback>選項
            NY3PDRule.OPTION_InternalFeedbackRule(option);
            // Relative To<發音描述OKY1>之輸出端口
            NY3PDRule.OPTION_OKY1Sentence(option);
            // Refer to Sentence 總數規則，OPTION_OneWire 改變時修改 Sentence 上限
            NY3PDRule.SENTENCE_MaxSentenceCountRule(Project);
            // Refer to Pop 編碼選項範圍規則，OPTION_OneWire 改變時修改 Pop 的範圍
            NY3PDRule.SENTENCE_POP_RangeRule(Project);

            // Refer to IO Pin 設定範圍規則，OPTION_Onewire 改變時修改 IO Pin 的範圍
            foreach (var item in OptionFactory.GetList<PinType>(ChipSeries.NY3PD, 
                ItemType.Pins))
            {
                // The pin types come from OptionFactory's NY3PD list, not from Project.Pins, so
                // every pin type the series defines gets its range rule.
                NY3PDRule.SENTENCE_PIN_RangeRule(item, Project);
            }

            // Refer to Output Type 規則，修改外部輸出腳的輸出方式 Enable/Disable
            if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PInput0, 
                out var pin))
            {
                // Only PInput0 gets the output-type rule, and it is skipped without error when the
                // project has no PInput0 pin.
                NY3PDRule.PIN_OutputTypeRule(pin, Project);
            }

            // Refer to <Change Sentence>
            // 更換聲音進度表，必須修改<接腳選項>與<觸發方式>
            new NY3PDRule_SentenceChange(Project).Excuse();
        }
    }

    internal class NY3PDRule_LVRChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_LVRChanged(QSpeechProject project) : base(project) {

        }

        /// <summary>
        /// Only the LVR voltage rule depends on this switch. No pin, sentence or ROM rules are
        /// re-run.
        /// </summary>
        public override void Excuse()
        {
            // 選項-LVR(Low Power Detect=ON)狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;
            // 選項-LVR
            NY3PDRule.OPTION_LVRVoltageRule(option);
        }
    }

    internal class NY3PDRule_SpecialSCChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_SpecialSCChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The Special SC key rule runs before the options that refer to it: Motor Recover,
        /// Reset&amp;Set, OneWire and Internal Feedback. No pin rules run here.
        /// </summary>
        public override void Excuse() {
            // 當選項-Special SC狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // 選項-SpecialSCKey
            NY3PDRule.OPTION_SpecialSC_KeyRule(Project);
            // Refer to Motor Recover
            NY3PDRule.OPTION_MotorRecoverRule(option);
            // Refer to Reset&Set
            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            // Refer to OneWire
            NY3PDRule.OPTION_OneWireRule(Project);
            // Refer to <Internal Feedback>
            NY3PDRule.OPTION_InternalFeedbackRule(option);
        }
    }

    internal class NY3PDRule_SpecialSCInputChanged : AbstractRule<PinType>
    {
        public NY3PDRule_SpecialSCInputChanged(QSpeechProject project) : base(project) {
        }

        public override void Excuse() {
            // 當選項-SpecialSCKeyInput狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // All the work happens only while Special SC is Off. With it On, changing the input
            // pin does nothing here.
            if (option.SpecialSC.Value == SwitchType.Off)
            {
                // Refer to Motor Recover
                NY3PDRule.OPTION_MotorRecoverRule(option);
                // Refer to Reset&Set
                NY3PDRule.OPTION_ToggleOnOffRule(Project);
                // Refer to OneWire
                NY3PDRule.OPTION_OneWireRule(Project);
                // Refer to <Internal Feedback>
                NY3PDRule.OPTION_InternalFeedbackRule(option);

                // Relative To <特殊SpecialSCKeyInput接腳>
                if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, ExValue, out var pinEx))
                {
                    // If the previous pin is missing, the new pin is not processed either, because
                    // the method returns.
                    return;
                }
                // The previous pin gets the IO mode, trigger mode and input type rules
                // unconditionally, so it is restored to its normal settings.
                NY3PDRule.PIN_IOModeRule(pinEx, option);
                NY3PDRule.PIN_TriggerModeRule(pinEx, option);
                NY3PDRule.PIN_InputTypeRule(pinEx, option);

                // Relative To <SpecialSCKeyInput接腳>
                if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Value, out var pin))
                {
                    return;
                }
                // The new pin's IO mode rule runs first. Its result decides whether the trigger
                // and input rules below apply.
                NY3PDRule.PIN_IOModeRule(pin, option);

                // Trigger mode and input type are re-checked only if the IO mode rule left the pin
                // in IO mode.
                if (pin.IO.Value == PinIoModeType.IO)
                {
                    NY3PDRule.PIN_TriggerModeRule(pin, option);
                    NY3PDRule.PIN_InputTypeRule(pin, option);
                }

                // After the rules, the new pin is forced to IO, whatever the IO mode rule chose.
                pin.IO.Value = PinIoModeType.IO;
            }
        }
    }

    internal class NY3PDRule_OneWireInputChanged : AbstractRule<PinType>
    {
        public NY3PDRule_OneWireInputChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// Pin restoring happens only while OneWire is Off. The option, sentence, pin-range,
        /// sentence-change and ROM steps after that block always run unless a pin lookup returned
        /// early.
        /// </summary>
        public override void Excuse() {
            // 選項-OneWireInput狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // 如果 ex value 為 input 則需考慮 value 是否為 input，以及如何設定 外部輸入腳 最後才設為 input
            if (option.OneWire.Value == SwitchType.Off)
            {
                // Relative To <OneWireInput接腳>
                if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, ExValue, out var pinEx))
                {
                    // This return leaves Excuse, so the option rules, sentence rules and ROM
                    // recompute below are skipped as well.
                    return;
                }

                // Only an IOInput1 previous pin gets the full restore set. Any other previous pin
                // is only looked up.
                if(ExValue == PinType.IOInput1)
                {
                    // Refer to IO
                    NY3PDRule.PIN_IOModeRule(pinEx, option);
                    // Refer to Trigger Mode
                    NY3PDRule.PIN_TriggerModeRule(pinEx, option);
                    // Refer to Antinoise Debounce Time
                    NY3PDRule.PIN_DebounceRule(pinEx, option);
                    // Refer to Trigger Function
                    NY3PDRule.PIN_TriggerFunctionRule(pinEx, option);
                    // Refer to Output Type
                    NY3PDRule.PIN_ResetOnOffRule(Project, pinEx.PinType);
                }

                // Relative To <IOInput接腳>
                foreach (var item in Value == PinType.PInput0 ? 
                    new PinType[1] { Value } : new PinType[2] { PinType.PInput0, Value })
                {
                    // For example, if Value is PInput0 the loop visits {PInput0}; if Value is
                    // IOInput1 it visits {PInput0, IOInput1}. PInput0 is always handled first.
                    if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, item, out var pin))
                    {
                        // This return exits the whole Excuse, not just the loop, so the remaining
                        // pins and all the later rules are skipped.
                        return;
                    }

                    // Refer to IO
                    NY3PDRule.PIN_IOModeRule(pin, option);
                    // The trigger, debounce, trigger-function and reset/set rules apply only when
                    // the IO mode rule kept the pin in IO mode.
                    if (pin.IO.Value == PinIoModeType.IO)
                    {
                        // Refer to Trigger Mode
                        NY3PDRule.PIN_TriggerModeRule(pin, option);
                        // Refer to Antinoise Debounce Time
                        NY3PDRule.PIN_DebounceRule(pin, option);
                        // Refer to Trigger Function
                        NY3PDRule.PIN_TriggerFunctionRule(pin, option);
                        // Refer to Output Type
                        NY3PDRule.PIN_ResetOnOffRule(Project, pin.PinType);
                    }

                    // The pin is set to IO after its rules, so the IO check above sees the rule's
                    // result, not this forced value.
                    pin.IO.Value = PinIoModeType.IO;
                }
            }

            // Refer to Reset&Set
            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            // Refer to <Special SC(SPSC)>
            NY3PDRule.OPTION_SpecialSCRule(option);

            // Refer to Sentence 總數規則，OPTION_OneWire 改變時修改 Sentence 上限
            NY3PDRule.SENTENCE_MaxSentenceCountRule(Project);
            // Refer to Pop 編碼選項範圍規則，OPTION_OneWire 改變時修改 Pop 的範圍
            NY3PDRule.SENTENCE_POP_RangeRule(Project);
            // Refer to IO Pin 設定範圍規則，OPTION_Onewire 改變時修改 IO Pin 的範圍
            foreach (var item in OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins))
            {
                // Every NY3PD pin type gets its range re-checked, because the OneWire input
                // affects which pins sentences may use.
                NY3PDRule.SENTENCE_PIN_RangeRule(item, Project);
            }
            // Refer to <Change Sentence>
            // 更換聲音進度表，必須修改<接腳選項>與<觸發方式>
            new NY3PDRule_SentenceChange(Project).Excuse();

            // Refer to <擴充/縮減 Output Signal 碼>
            Project.CaculateTotalRomSize();
        }
    }

    internal class NY3PDRule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_PauseResumeChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The handler works on PInput0. The Reset&amp;Set and OneWire rules run before that pin's
        /// rules.
        /// </summary>
        public override void Excuse() {
            // 當選項-Pause/Resume狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // Without a PInput0 pin nothing runs, including the Reset&Set and OneWire rules.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PInput0, 
                out var pin))
            {
                return;
            }

            // Refer to Reset&Set
            NY3PDRule.OPTION_ToggleOnOffRule(Project);
            // Refer to <OneWire>
            NY3PDRule.OPTION_OneWireRule(Project);

            // Refer to IO
            NY3PDRule.PIN_IOModeRule(pin, option);

            // Output type and trigger mode are re-checked only while the IO mode rule keeps
            // PInput0 in IO mode.
            if (pin.IO.Value == PinIoModeType.IO)
            {
                // Refer to Output Type
                NY3PDRule.PIN_OutputTypeRule(pin, Project);
                // Refer to Trigger Mode
                NY3PDRule.PIN_TriggerModeRule(pin, option);
            }

            // Turning Pause/Resume Off hands PInput0 back as IO. When it is On, the pin keeps
            // whatever mode the IO mode rule set.
            if (Value == SwitchType.Off)
            {
                pin.IO.Value = PinIoModeType.IO;
            }
        }
    }

    internal class NY3PDRule_TableRandomChanged : AbstractRule<SwitchType>
    {
        public NY3PDRule_TableRandomChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The structure matches the Pause/Resume handler on PInput0, but the OneWire rule runs
        /// last, after the pin has been reset.
        /// </summary>
        public override void Excuse() {
            // 當選項-Table Random Select(放音動作-剩餘可隨機放音機制)狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // A missing PInput0 ends the handler before any rule runs, including the closing
            // OneWire rule.
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PInput0, 
                out var pin))
            {
                return;
            }

            // Refer to IOMode
            NY3PDRule.PIN_IOModeRule(pin, option);

            // The output type, input type and trigger function rules apply only when PInput0
            // stayed in IO mode after the IO mode rule.
            if (pin.IO.Value == PinIoModeType.IO)
            {
                // Refer to Output Type
                NY3PDRule.PIN_OutputTypeRule(pin, Project);
                // Refer to Input Type
                NY3PDRule.PIN_InputTypeRule(pin, option);
                // Refer to TriggerFunction
                NY3PDRule.PIN_TriggerFunctionRule(pin, option);
            }

            // Turning Table Random Off forces PInput0 back to IO after its rules have run.
            if (Value == SwitchType.Off)
            {
                pin.IO.Value = PinIoModeType.IO;
            }

            // Refer to OneWire
            NY3PDRule.OPTION_OneWireRule(Project);
        }
    }

    internal class NY3PDRule_InternlFeedbackChanged : AbstractRule<InternalFeedbackType>
    {
        public NY3PDRule_InternlFeedbackChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The order is: dependent options, pin ranges, the OKY step table, ROM size, then the
        /// PInput0 and IOInput1 reset. After that come the feedback pin mapping and the output
        /// signal rules.
        /// </summary>
        public override void Excuse() {
            // 當選項-Internal Feedback狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;
            // 選項-Motor Recover
            NY3PDRule.OPTION_MotorRecoverRule(option);
            // 選項-Special SC
            NY3PDRule.OPTION_SpecialSCRule(option);
            // 選項-Antinoise Debounce Time
            NY3PDRule.OPTION_AntiNoiseDebounceRule(Project);

            // Only PInput0 and IOInput1 get their sentence pin range re-checked, the two pins
            // whose range follows the feedback setting here.
            foreach (var type in new PinType[2] { PinType.PInput0, PinType.IOInput1 })
            {
                // Refer to set allow sc pin (IO.Input == ExternalOutput or pin type is External Input()
                NY3PDRule.SENTENCE_PIN_RangeRule(type, Project);
            }

            // Refer to <Sound Progress Table OKY1>
            NY3PDRule.OKYStepTableRule(Project);

            // Refer to VoiceSection
            Project.CaculateTotalRomSize();

            // Reset Pin
            ResetPin(PinType.PInput0, option);
            // Both pins are reset before the mapping below, so a pin the new feedback type maps to
            // is then forced to IO.
            ResetPin(PinType.IOInput1, option);

            {
                // 目前支援的特性投射的腳位
                var pinMappings = new Dictionary<PinType, InternalFeedbackType[]>();
                // The table maps each pin to the feedback types that use it. For example, Value
                // TableEnd1 or TableEnd3 selects PInput0, TableEnd2 selects IOInput1, and Pause
                // selects PInput2. Any other value selects no pin.
                pinMappings.Add(PinType.PInput0, new InternalFeedbackType[] { InternalFeedbackType.TableEnd1, InternalFeedbackType.TableEnd3 });
                pinMappings.Add(PinType.IOInput1, new InternalFeedbackType[] { InternalFeedbackType.TableEnd2 });
                pinMappings.Add(PinType.PInput2, new InternalFeedbackType[] { InternalFeedbackType.Pause });

                // The query keeps the keys whose type array contains the new Value. With the table
                // above, at most one pin matches.
                foreach (var item in pinMappings
                            .Where(item => item.Value.Any(type => type == Value))
                            .Select(item => item.Key))
                {
                    // The pin is read through the Project.Pins indexer, not TryGetPin, and its IO
                    // value is set directly.
                    Project.Pins[item].IO.Value = PinIoModeType.IO;
                }


                // Refer to output Signal
                foreach (var kvp in Project.Pins.Keys)
                {
                    // The IO mode rule re-runs for every pin in the project after the mapping, so
                    // each pin's mode is checked against the new feedback type.
                    if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, kvp,
                        out var pin))
                    {
                        NY3PDRule.PIN_IOModeRule(pin, option);
                    }
                }

                // Only the NY3Pin entries whose PinType is PInput0 or IOInput1 get their output
                // signals rebuilt.
                foreach (var item in OptionFactory.GetPins<NY3Pin>(Project.Pins)
                                        .Where(kvp => new[] {
                                                            PinType.PInput0, PinType.IOInput1 }.Any(type => type == kvp.Value.PinType)))
                {
                    NY3PDRule.OutputSignalRule(Project.Chip.ICSeries, Project.Sentences, option, item.Value);
                }
            }
        }

        /// <summary>
        /// The pin is skipped if absent. The IO mode rule runs first, and only a pin left in IO
        /// mode gets its trigger mode, plus output type for PInput0, re-checked.
        /// </summary>
        private void ResetPin(PinType type, NY3Option option)
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, type, 
                out var pin))
            {
                return;
            }

            NY3PDRule.PIN_IOModeRule(pin, option);

            if (pin.IO.Value == PinIoModeType.IO)
            {
                if (type == PinType.PInput0)
                {
                    // Refer to Output Type
                    NY3PDRule.PIN_OutputTypeRule(pin, Project);
                }

                NY3PDRule.PIN_TriggerModeRule(pin, option);
            }
        }
    }

    internal class NY3PDRule_OKY1SentenceChanged : AbstractRule<OKYSentenceType>
    {
        public NY3PDRule_OKY1SentenceChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// IOInput1's IO mode is re-checked first, and only if that pin exists. Then the dependent
        /// options and the sentence limit run, followed by the sentence-change chain.
        /// </summary>
        public override void Excuse() {
            // 當選項-發音描述OKY1狀態修改時，進行規則連動。
            var option = (NY3Option)Project.Option;

            // Refer to IO Mode
            if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.IOInput1, 
                out var pinIO1)) {
                    NY3PDRule.PIN_IOModeRule(pinIO1, option);
            }

            // Refer to Special SC(SPSC)
            NY3PDRule.OPTION_SpecialSCRule(option);
            // Refer to <Internal Feedback>
            NY3PDRule.OPTION_InternalFeedbackRule(option);
            // Refer to OneWire
            NY3PDRule.OPTION_OneWireRule(Project);
            // Refer to Sentense 上限
            NY3PDRule.SENTENCE_MaxSentenceCountRule(Project);

            // Refer to Change Sentence Range
            new NY3PDRule_SentenceChange(Project).Excuse();
        }
    }

    internal class NY3PDRule_PIN_UHChanged : AbstractPinRule<PinTriggerMode2>
    {
        public NY3PDRule_PIN_UHChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// Pin comes from AbstractPinRule. A missing pin skips even the Reset&amp;Set rule.
        /// </summary>
        public override void Excuse() {
            // 當觸發方式_UH動作觸發狀態修改時，進行規則連動。
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin, 
                out var pinIO1)) {
                    return;
            }

            // The as cast yields null instead of throwing, so only the RI trigger rule below
            // depends on the option type.
            var option = Project.Option as NY3Option;

            // Refer to Reset&Set
            NY3PDRule.OPTION_ToggleOnOffRule(Project);

            // With a non-NY3 option, the Reset&Set rule above still runs and only the RI trigger
            // rule is skipped.
            if(option != null) {
                // Refer to Trigger Mode RI
                NY3PDRule.PIN_TriggerModeRule_RI(pinIO1, option);
            }
        }
    }

    internal class NY3PDRule_PIN_RIChanged : AbstractRule<PinTriggerMode3>
    {
        public NY3PDRule_PIN_RIChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// A change to an RI trigger only affects Reset&amp;Set. No pin lookup is needed.
        /// </summary>
        public override void Excuse() {
            // 當觸發方式_RI動作觸發狀態修改時，進行規則連動。
            // Refer to Reset&Set
            NY3PDRule.OPTION_ToggleOnOffRule(Project);
        }
    }

    internal class NY3PDRule_PIN_DebounceChanged : AbstractRule<DebounceType>
    {
        public NY3PDRule_PIN_DebounceChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The project-wide debounce option is re-derived from the pin debounce settings, with no
        /// per-pin rule.
        /// </summary>
        public override void Excuse() {
            // 當選項-Antinoise Debounce Time狀態修改時，進行規則連動。
            // Refer to Anitinoise Debounce 選項
            NY3PDRule.OPTION_AntiNoiseDebounceRule(Project);
        }
    }

    internal class NY3PDRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        public NY3PDRule_PIN_TriggerFunctionChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The changed Pin is passed on, so only that pin's reset/set rule is re-run.
        /// </summary>
        public override void Excuse() {
            // 當接腳-IO可選觸發選項狀態修改時，進行規則連動。
            // Refer to Reset/Set
            NY3PDRule.PIN_ResetOnOffRule(Project, Pin);
        }
    }
    #endregion

    #region 輸出接腳區
    internal class NY3PDRule_PIN_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3PDRule_PIN_OutputTypeChanged(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// A missing Pin ends the handler. Otherwise the sink current rule runs before the step
        /// output signals are remapped.
        /// </summary>
        public override void Excuse() {
            // 當輸出腳-Output Type狀態修改時，進行規則連動。
            if (!OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin,out var pin))
            {
                return;
            }

            // Refer to IOMode(Input)
            NY3PDRule.PIN_SinkCurrentRule(pin);

            // 修改 OutputSignal 的內容值、OutputSignal 的顯示方式
            var ex = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{ExValue}");
            // Both values are converted by enum name from PinOutputType to StepOutputSignalType.
            // Enum.Parse throws ArgumentException if a name is not defined in
            // StepOutputSignalType.
            var value = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{Value}");

            // Every step of every sentence is updated for this Pin, not just one step.
            ModifyStepTableOutputSignal(Project.Sentences, ex, value);
        }

        /// <summary>
        /// Items is flattened with SelectMany, so the loop visits each step of every sentence entry
        /// in order.
        /// </summary>
        private void ModifyStepTableOutputSignal(Option_Sentence sentence, 
            StepOutputSignalType ex, StepOutputSignalType value)
        {
            foreach (var step in sentence.Items.SelectMany(kvp=>kvp.Value))
            {
                // The same Pin is looked up again for each step. If it is missing, every step is
                // left unchanged.
                if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, Pin,out var pin))
                {// exValue 不是外部輸出，Value 是外部輸出
                    // IOInput1 rebuilds its step signal list with ModifyOutputSignalList_1. Every
                    // other pin uses ModifyOutputSignalList_2.
                    if(Pin == PinType.IOInput1) {// B段輸出接腳
                        GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, step, pin);
                    } else {// A段輸出接腳
                        GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, step, pin);
                    }

                    // 從具有全域選項裡面移除
                    if (step.OutputSignal[Pin].Value == ex || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                    {
                        // A step is switched to the new value if it held the old one, or if its
                        // value is no longer a key in the rebuilt list. For example, a step
                        // holding ex becomes value, while a step holding a different signal that
                        // is still listed keeps it.
                        step.OutputSignal[Pin].Value = value;
                    }
                }
            }
        }
    }

    internal class NY3PDRule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>, INY3EncodeRule
    {
        public NY3PDRule_StepOutputSignal(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// A QIO mismatch for a real, non-mute section re-encodes every voice section. Otherwise
        /// only the output signal lists of this step are rebuilt.
        /// </summary>
        public override void Excuse() {
            // The flag stays false when there is no mismatch or no voice sections. That choice
            // decides which branch below handles the output signals.
            var isChange = false;
            // 以 Step 所參考的 Section QIO 是否與 自身屬性相同，如果不同，則必須重新編碼檔案
            if (Step.Section.Value != null && 
                Step.Section.Value.SectionType != SectionType.Mute && !Step.Section.Value.IsVirtualPath)
            {
                var qio = NY3PDRule.GetQIOType(Project);
                // The step's section is compared with the project-wide QIO from GetQIOType. One
                // mismatch triggers work on all sections, not only this step's.
                if (Step.Section.Value.QIO != qio)
                {
                    // 標記 : 要重新編碼 Section
                    foreach (var section in Project.VoiceSection.Items)
                    {
                        // The flag is set inside the loop, so an empty VoiceSection list leaves it
                        // false and the step-only path below still runs.
                        isChange = true;
                        // Each section is locked while its pending configure is cancelled and it
                        // is re-encoded or cleared.
                        lock (section)
                        {
                            // Any running configure on the section is cancelled before
                            // re-encoding. The null-conditional call skips sections without one.
                            section.Configure?.Cancel();
                            // 重新編碼 Section
                            if (File.Exists(section.Path.Value))
                            {
                                // This rule is passed as the encode callback, so EncodeFinally
                                // below receives the section and result when encoding finishes.
                                EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, section, qio), this, false);
                            }else
                            {
                                // 還未編碼的 Section
                                section.ModifySectionData(new short[0], new byte[0], new byte[0], (FileType)(-1), 0, 0);
                                // The emptied section's ROM size and step output signals are
                                // recalculated right away, because no encode callback will do it.
                                NY3PDRule.CalculateRomSize(Project, section);
                                NY3PDRule.ModifyStepOutputSignal(Project, section);
                            }
                        }
                    }

                    // 必須進行同步修改，如果Step1 = 0 -> 40ms, step2 = 40ms 的 Section, 當 QIO 修改成 100ms時其中的 40ms轉200ms 而 80ms → NA
                }
            }

            // This branch runs only when nothing was re-encoded. Re-encoded sections are finished
            // through EncodeFinally.
            if (!isChange)
            {// 修改 OutputSignal 的內容值、OutputSignal 的顯示方式
                foreach (var item in OptionFactory.GetPins<NY3Pin>(Project.Pins))
                {
                    // IOInput1 uses list builder 1 and all other pins use builder 2, matching the
                    // pin split in the output-type handler.
                    if (item.Key == PinType.IOInput1)
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_1(Project.Chip.ICSeries, Step, item.Value);
                    }
                    else
                    {
                        GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries, Step, item.Value);
                    }
                }

                // The ROM total is recomputed after the lists change, because the output signal
                // codes count toward it.
                Project.CaculateTotalRomSize();
            }
        }

        /// <summary>
        /// The encode callback forwards the project, section, result, play-speed flag and qio to
        /// NY3PDRule.Encode_Finally_Rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = default(QIoType), AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3PDRule.Encode_Finally_Rule(Project, section,result, isChangePlaySpeed, qio);
        }
    }
    #endregion

    #region SentenceChanged
    internal class NY3PDRule_SentenceChange : AbstractRule<int>
    {
        public NY3PDRule_SentenceChange(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// The step table is rebuilt before the POP and PInput2 ranges and the range lists are
        /// reset. ROM size is recomputed last.
        /// </summary>
        public override void Excuse()
        {
            // 更換聲音進度表
            NY3PDRule.OKYStepTableRule(Project);
            NY3PDRule.SENTENCE_POP_RangeRule(Project);

            // Refer to Change Sentence
            // 更換聲音進度表，必須修改<接腳選項>與<觸發方式>
            NY3PDRule.SENTENCE_PIN_RangeRule(PinType.PInput2, Project);

            // Range List
            NY3PDRule.ResetRangeList_OKY1(Project);
            // All four range lists are reset here: OKY1, IO2, OKY2 and POP.
            NY3PDRule.ResetRangeList_IO2(Project);
            NY3PDRule.ResetRangeList_OKY2(Project);
            NY3PDRule.ResetRangeList_POP(Project);

            // Refer to <擴充/縮減 Output Signal 碼>
            Project.CaculateTotalRomSize();
        }
    }

    internal class NY3PDRule_SentenceTypeChange : AbstractRule<StepTableType>
    {
        public NY3PDRule_SentenceTypeChange(QSpeechProject project) : base(project) {
        }

        /// <summary>
        /// This handler is a subset of the sentence-change chain. It rebuilds the step table and
        /// the POP and PInput2 ranges but resets only the IO2 and POP range lists.
        /// </summary>
        public override void Excuse()
        {
            // 更換聲音進度表
            NY3PDRule.OKYStepTableRule(Project);
            NY3PDRule.SENTENCE_POP_RangeRule(Project);
            NY3PDRule.SENTENCE_PIN_RangeRule(PinType.PInput2, Project);

            // Range List
            NY3PDRule.ResetRangeList_IO2(Project);
            // The OKY1 and OKY2 range lists are not reset here, unlike NY3PDRule_SentenceChange.
            NY3PDRule.ResetRangeList_POP(Project);

            // Refer to <擴充/縮減 Output Signal 碼>
            Project.CaculateTotalRomSize();
        }
    }
    #endregion
}
