/*
 * Rule handlers for NY3MA project settings. Each class's Excuse re-applies the rules that depend
 * on one value, mostly through static helpers imported from NY3MARule and GlobalRule_NY3B. Option
 * and pin handlers read the shared NY3Option and pin table from Project and call these helpers in
 * a fixed order, and several then force OKY1 back to input. The two step handlers re-encode every
 * voice section when the step's section was encoded for a different QIO type than the project now
 * gives. Otherwise they rebuild that step's per-pin output signal lists and the total ROM size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3MARule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Reacts to a step's section changing. It passes itself as the INY3EncodeRule argument of
    /// EncodeFactory.EncodeVoiceFile, and EncodeFinally forwards the result to Encode_Finally_Rule.
    /// </summary>
    internal class NY3MARule_StepSectionChanged : AbstractStepRule<NY3Section>, INY3EncodeRule
    {
        public NY3MARule_StepSectionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            
            //自身聲音檔修改時編碼
            bool reencoded = false;
            // Only a real section (not null, not mute, not a virtual path) is checked for a QIO
            // mismatch; a null, mute or virtual section goes straight to the output signal rebuild
            // below.
            if (Step.Section.Value != null && Step.Section.Value.SectionType != SectionType.Mute && !Step.Section.Value.IsVirtualPath)
            {
                QIoType ioType = GetQIOType(Project);
                // A mismatch means this section was encoded for another QIO setting, so every
                // voice section in the project is re-encoded with ioType, not just the one on this
                // step.
                if (Step.Section.Value.QIO != ioType)
                {
                    foreach (NY3Section section in Project.VoiceSection.Items)
                    {
                        // Set inside the loop, so with an empty voice section list the flag stays
                        // false and the rebuild below still runs.
                        reencoded = true;
                        // Under the section's lock, any pending Configure is cancelled before a
                        // new encode starts, so two encodes of one section do not overlap.
                        lock (section)
                        {
                            section.Configure?.Cancel();
                            if (File.Exists(section.Path.Value))
                            {
                                EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, section, ioType), this,false);
                            }
                            else
                            {
                                // With no file on disk the section gets empty sample and data
                                // arrays and file type -1. No encode runs in this case, so its ROM
                                // size and dependent step output signals are recomputed here.
                                section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, (Quaneno.Core.FileType)(-1),0,0);
                                CalculateRomSize(Project, section);
                                ModifyStepOutputSignal(Project, section);
                            }
                        }
                    }
                }
            }

            // Without a re-encode, each pin's output signal list on this step is rebuilt. IO3 and
            // OKY2 have their own builders and every other pin uses the ICSeries-based one. The
            // step's signal for that pin is then adjusted to the new list, and the ROM total is
            // recalculated once after all pins.
            if (!reencoded)
            {
                //所有PIN的修改
                foreach (var item in Project.Pins)
                {
                    switch (item.Key)
                    {
                        case PinType.IO3:
                            ModifyOutputSignalList_IO3(Step, (NY3Pin)item.Value);
                            break;
                        case PinType.OKY2:
                            ModifyOutputSignalList_OKY2(Step, (NY3Pin)item.Value);
                            break;
                        default:
                            GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries,Step, (NY3Pin)item.Value);
                            break;
                    }
                    GlobalRule_NY3B.ModifyOutputSignal(Step, item.Key);
                }
                Project.CaculateTotalRomSize();
            }
        }

        public void EncodeFinally(NY3Section section,NY3EncodingResult result,bool isChangePlaySpeed=true,QIoType qio=QIoType.QIO_1M,AudioEncodeType audioEncodeType=AudioEncodeType.BIT4)
        {
            Encode_Finally_Rule(Project, section, result, isChangePlaySpeed,qio);
        }
    }

    /// <summary>
    /// Runs on a power-on-play switch change. The option-level adjustments run first, so the range,
    /// sentence and step table rules after them see the adjusted options.
    /// </summary>
    internal class NY3MARule_PowerOnPlayChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_PowerOnPlayChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            //特殊規格電源導通即播功能調整
            OPTION_PowerOnLoopRule(option);

            //特殊規格電源導通即播打斷功能調整
            OPTION_POPInterruptRule(option);

            //特殊規格電源導通即播打斷2功能調整
            OPTION_POPInterrupt_2ndRule(option);

            OPTION_LVRRule(option);

            //電源導通即播功能
            POPRangeRule(Project);

            //載入聲音
            SentenceRule(Project);

            //主要聲音
            Sentence2ndRule(Project);

            //各PIN其他聲音
            OKYStepTableRule(Project);
        }
    }

    internal class NY3MARule_ToggleOnOffChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_ToggleOnOffChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            OPTION_ToggleKeyRule(Project);
        }
    }

    internal class NY3MARule_LVRChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_LVRChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            //IC LVR Voltage影響
            OPTION_LVRVoltageRule(option);
        }
    }

    /// <summary>
    /// Re-applies OKY1's rules when the pause/resume switch changes.
    /// </summary>
    internal class NY3MARule_PauseResumeChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_PauseResumeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            NY3Pin oky1 = (NY3Pin)Project.Pins[PinType.OKY1];

            //交替開關影響
            OPTION_ToggleOnOffRule(Project);

            //和IO模式影響
            PIN_IOModeRule(oky1,option);

            // The trigger mode rules run only if OKY1 is an input after PIN_IOModeRule. The forced
            // Input for Off comes later, so for Off they run only when OKY1 was already an input.
            if (oky1.IO.Value == PinIoModeType.Input)
            {
                //觸發模式影響
                PIN_TriggerModeRule(oky1,option);
                PIN_TriggerMode_2ndRule(oky1, option);
            }

            //各項影響
            if (Value == SwitchType.Off)
            {
                // Switching the option off always leaves OKY1 as input, whatever PIN_IOModeRule
                // set.
                oky1.IO.Value = PinIoModeType.Input;
            }
        }
    }

    /// <summary>
    /// Re-applies OKY1's IO mode, input type and trigger function rules when table random changes.
    /// </summary>
    internal class NY3MARule_TableRandomChanged : AbstractRule<SwitchType>
    {
        public NY3MARule_TableRandomChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            NY3Pin oky1 = (NY3Pin)Project.Pins[PinType.OKY1];

            //和IO模式影響
            PIN_IOModeRule(oky1,option);

            // Input type and trigger function rules need OKY1 to be an input at this point; the
            // forced Input for Off is applied only after them.
            if (oky1.IO.Value == PinIoModeType.Input)
            {
                //偵測輸入Type
                PIN_InputTypeRule(oky1,option);

                //Trigger功能影響
                PIN_TriggerFunctionRule(oky1,option);
            }

            //各項影響
            if (Value == SwitchType.Off)
            {
                oky1.IO.Value = PinIoModeType.Input;
            }
        }
    }

    /// <summary>
    /// Reacts to an internal feedback change: debounce first, then OKY1's IO mode and trigger
    /// modes, then output signals on both sentence pages.
    /// </summary>
    internal class NY3MARule_InternalFeedbackChanged : AbstractRule<InternalFeedbackType>
    {
        public NY3MARule_InternalFeedbackChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3Option option = (NY3Option)Project.Option;
            //防干擾消除Debounce影響
            OPTION_AntiNoiseDebounceRule(Project);

            NY3Pin oky1 = (NY3Pin)Project.Pins[PinType.OKY1];

            //和IO模式影響
            PIN_IOModeRule(oky1,option);

            if (oky1.IO.Value == PinIoModeType.Input)
            {
                //觸發模式影響
                PIN_TriggerModeRule(oky1,option);
                PIN_TriggerMode_2ndRule(oky1,option);
            }
            // External feedback forces OKY1 to input, after the trigger mode checks have run.
            if (Value == InternalFeedbackType.External)
            {
                oky1.IO.Value = PinIoModeType.Input;
            }

            // Output signals are re-evaluated for both sentence pages using OKY1's final IO mode.
            OutputSignalRule(Project.Chip.ICSeries, Project.Sentences, option, oky1, Project);
            OutputSignalRule(Project.Chip.ICSeries, Project.Sentences_Page2, option, oky1, Project);
        }
    }

    /// <summary>
    /// A change of the UH trigger mode only re-runs the toggle option rule; the RI handler below
    /// does the same.
    /// </summary>
    internal class NY3MARule_PIN_UHChanged : AbstractRule<PinTriggerMode2>
    {
        public NY3MARule_PIN_UHChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            OPTION_ToggleOnOffRule(Project);
        }
    }

    internal class NY3MARule_PIN_RIChanged : AbstractRule<PinTriggerMode3>
    {
        public NY3MARule_PIN_RIChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            OPTION_ToggleOnOffRule(Project);
        }
    }

    internal class NY3MARule_PIN_DebounceChanged : AbstractRule<DebounceType>
    {
        public NY3MARule_PIN_DebounceChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            //防干擾消除Debounce影響
            OPTION_AntiNoiseDebounceRule(Project);
        }
    }

    /// <summary>
    /// Re-applies the reset on/off rule to the pin whose trigger function changed, looked up by
    /// Pin.
    /// </summary>
    internal class NY3MARule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
    {
        public NY3MARule_PIN_TriggerFunctionChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            PIN_ResetOnOffRule((NY3Pin)Project.Pins[Pin],Project);
        }
    }

    internal class NY3MARule_PIN_OutputTypeChanged : AbstractPinRule<PinOutputType>
    {
        public NY3MARule_PIN_OutputTypeChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // IO3 and OKY2 are left out entirely: no sink current update and no step signal update
            // for them.
            switch (Pin)
            {
                case PinType.IO3:
                case PinType.OKY2:
                    return;
            }
            NY3Pin pin = (NY3Pin)Project.Pins[Pin];
            //PinSinkCurrent
            PIN_SinkCurrentRule(pin);

            //sentence，sentence2nd內的OutputSignal
            StepOutputSignalType exStepOutputSignalType = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{ExValue}");
            // ExValue and Value are mapped to StepOutputSignalType by enum name. Every
            // PinOutputType name used here must therefore also exist in StepOutputSignalType, or
            // Enum.Parse throws ArgumentException.
            StepOutputSignalType stepOutputSignalType = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{Value}");
            // Only StepTable1 is updated. Page 1 is always updated, and page 2 only when it is
            // enabled.
            ModifyStepOutputSignal(Project.Sentences[StepTableType.StepTable1], exStepOutputSignalType, stepOutputSignalType);
            if (Project.Sentences_Page2.Enabled)
            {
                ModifyStepOutputSignal(Project.Sentences_Page2[StepTableType.StepTable1], exStepOutputSignalType, stepOutputSignalType);
            }
        }

        /// <summary>
        /// For each step, rebuilds the pin's output signal list, then moves the step's signal to
        /// value when it equals ex or is no longer in the list. None is never changed. Example with
        /// ex A and value B: a step on A becomes B, a step on None stays None, and a step on C
        /// stays C while C is still listed.
        /// </summary>
        private void ModifyStepOutputSignal(NY3StepTable items, StepOutputSignalType ex, StepOutputSignalType value)
        {
            //子底下的OutputSignalList變更
            foreach (NY3Step step in items)
            {
                GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries,step, (NY3Pin)(object)Project.Pins[Pin]);
                //OutputSignal改變
                if (step.OutputSignal[Pin].Value == ex || !step.OutputSignal[Pin].List.ContainsKey(step.OutputSignal[Pin].Value))
                {
                    if (step.OutputSignal[Pin].Value != StepOutputSignalType.None)
                    {
                        step.OutputSignal[Pin].Value = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when a step's output signal value changes, using the same re-encode-or-rebuild logic as
    /// NY3MARule_StepSectionChanged.
    /// </summary>
    internal class NY3MARule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>, INY3EncodeRule
    {
        public NY3MARule_StepOutputSignal(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            //自身聲音檔修改時編碼
            bool reencoded = false;
            if (Step.Section.Value != null && Step.Section.Value.SectionType != SectionType.Mute && !Step.Section.Value.IsVirtualPath)
            {
                QIoType ioType = GetQIOType(Project);
                if (Step.Section.Value.QIO != ioType)
                {
                    foreach (NY3Section section in Project.VoiceSection.Items)
                    {
                        reencoded = true;
                        lock (section)
                        {
                            section.Configure?.Cancel();
                            if (File.Exists(section.Path.Value))
                            {
                                EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, section, ioType), this,false);
                            }
                            else
                            {
                                section.ModifySectionData(new short[] { }, new byte[] { }, new byte[] { }, (Quaneno.Core.FileType)(-1),0,0);
                                CalculateRomSize(Project, section);
                                ModifyStepOutputSignal(Project, section);
                            }
                        }
                    }
                }
            }

            if (!reencoded)
            {
                //所有PIN的修改
                foreach (var item in Project.Pins)
                {
                    switch (item.Key)
                    {
                        case PinType.IO3:
                            ModifyOutputSignalList_IO3(Step, (NY3Pin)item.Value);
                            break;
                        case PinType.OKY2:
                            ModifyOutputSignalList_OKY2(Step, (NY3Pin)item.Value);
                            break;
                        default:
                            GlobalRule_NY3B.ModifyOutputSignalList_2(Project.Chip.ICSeries,Step, (NY3Pin)item.Value);
                            break;
                    }
                    GlobalRule_NY3B.ModifyOutputSignal(Step, item.Key);
                }
                Project.CaculateTotalRomSize();
            }
        }

        public void EncodeFinally(NY3Section section,NY3EncodingResult result, bool isChangePlaySpeed=true, QIoType qio= QIoType.QIO_1M, AudioEncodeType audioEncodeType=AudioEncodeType.BIT4)
        {
            Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio);
        }
    }
}
