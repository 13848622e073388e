/*
 * Keeps an NY3BB project's options, pin settings, sentence tables and step output signals
 * consistent with one another. Most rules compute a setting's Enabled flag from the current values
 * of other settings, and force a fixed default value whenever that flag ends up false. The option
 * rules read each other's results (ToggleOnOff, InternalFeedback, SentenceSeq, PowerOnPlay,
 * PowerOnLoop), so the outcome depends on the order in which the caller runs them.
 * Encode_Finally_Rule is the path after an encode: it stores the encoded data in the section,
 * clamps its mute length, recomputes ROM size, and then rewrites the output signals of every step
 * that plays that section, taking locks on sections, tables and steps.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Every member is static and changes the option, pin, step or project objects it is given in
    /// place; the only state held by the class itself is ROMS.
    /// </summary>
    internal class NY3BBRule
    {
        /// <summary>
        /// One shared instance of the NY3BB ROM size collection, created once for the class.
        /// </summary>
        public static readonly RomSizeCollection_NY3BB ROMS = new RomSizeCollection_NY3BB();

        /// <summary>
        /// DIP 3 Toggle on/off 規則
        /// </summary>
        /// <param name="option"></param>
        public static void OPTION_ToogleOnOffRule(NY3Option option)
        {
            // ToggleOnOff can be edited only while InternalFeedback is Disable and both
            // PowerOnLoop and SentenceSeq are On.
            option.ToggleOnOff.Enabled = option.InternalFeedback.Value == InternalFeedbackType.Disable && option.PowerOnLoop.Value == SwitchType.On && option.SentenceSeq.Value == SwitchType.On;

            // A locked toggle is forced back to On. For example, turning PowerOnLoop Off locks the
            // toggle and makes it On.
            if (option.ToggleOnOff.Enabled == false) option.ToggleOnOff.Value = SwitchType.On;
        }

        /// <summary>
        /// DIP21 Internal Feedback 規則
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pins"></param>
        public static void OPTION_InternalFeedbackRule(NY3Option option, Dictionary<PinType, NY3Pin> pins)
        {
            // Needs all three switches On and at least one of PortB0/PortB1 set as input. Both
            // pins must be keys in the dictionary, or the indexer throws KeyNotFoundException.
            option.InternalFeedback.Enabled = option.ToggleOnOff.Value == SwitchType.On && option.SentenceSeq.Value == SwitchType.On && option.PowerOnLoop.Value == SwitchType.On &&
                                              (pins[PinType.PortB0].IO.Value == PinIoModeType.Input || pins[PinType.PortB1].IO.Value == PinIoModeType.Input);

            // With PortB0 driven as an output and PowerOnPlay Off, the two feedback modes that use
            // PortB0 (Idle_Back, PBask_Idle) cannot be kept. Any other feedback value is left as
            // it is.
            if (pins[PinType.PortB0].IO.Value == PinIoModeType.Output && option.PowerOnPlay.Value == SwitchType.Off)
            {
                if (option.InternalFeedback.Value == InternalFeedbackType.Idle_Back || option.InternalFeedback.Value == InternalFeedbackType.PBask_Idle)
                {
                    option.InternalFeedback.Value = InternalFeedbackType.Disable;
                }
            }

            // A locked feedback option always falls back to Disable, whatever it held before.
            if (option.InternalFeedback.Enabled == false) option.InternalFeedback.Value = InternalFeedbackType.Disable;
        }

        /// <summary>
        /// DIP22 OK/Y==(Sentence 1/2)規則
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pins"></param>
        public static void OPTION_OKYSentenceSeqRule(NY3Option option, Dictionary<PinType, NY3Pin> pins)
        {
            // SentenceSeq is editable only with feedback Disable, ToggleOnOff On, PowerOnPlay On
            // and at least one port used as input.
            option.SentenceSeq.Enabled = option.InternalFeedback.Value == InternalFeedbackType.Disable && option.ToggleOnOff.Value == SwitchType.On && option.PowerOnPlay.Value == SwitchType.On
                                          && (pins[PinType.PortB0].IO.Value == PinIoModeType.Input || pins[PinType.PortB1].IO.Value == PinIoModeType.Input);

            // A locked SentenceSeq is forced to On.
            if (option.SentenceSeq.Enabled == false) option.SentenceSeq.Value = SwitchType.On;
        }

        /// <summary>
        /// DIP23 Power On Play 規則
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pins"></param>
        public static void OPTION_PowerOnPlayRule(NY3Option option, Dictionary<PinType, NY3Pin> pins)
        {
            // True only when both PortB0 and PortB1 are outputs. In that case no port can start
            // playback, so PowerOnPlay is not offered.
            bool allPinIsOutput = pins[PinType.PortB0].IO.Value == PinIoModeType.Output && pins[PinType.PortB1].IO.Value == PinIoModeType.Output;

            // PowerOnPlay is editable only while SentenceSeq is On and not both ports are outputs.
            option.PowerOnPlay.Enabled = option.SentenceSeq.Value == SwitchType.On && !allPinIsOutput;

            // This has the same trigger as in OPTION_InternalFeedbackRule, but here it keeps the
            // feedback mode and forces PowerOnPlay On instead. If that rule ran first, the
            // feedback is already Disable and this branch does nothing.
            if (pins[PinType.PortB0].IO.Value == PinIoModeType.Output && option.PowerOnPlay.Value == SwitchType.Off)
            {
                if (option.InternalFeedback.Value == InternalFeedbackType.Idle_Back || option.InternalFeedback.Value == InternalFeedbackType.PBask_Idle)
                {
                    option.PowerOnPlay.Value = SwitchType.On;
                }
            }

            // When locked: both ports output gives Off, otherwise On. For example, PortB0 input
            // with PortB1 output and SentenceSeq Off gives On.
            if (option.PowerOnPlay.Enabled == false) option.PowerOnPlay.Value = allPinIsOutput ? SwitchType.Off : SwitchType.On;
        }

        /// <summary>
        /// DIP24 PowerOnLoop 規則
        /// </summary>
        /// <param name="option"></param>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            // Looping at power on can be chosen only when PowerOnPlay is Off.
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            // With PowerOnPlay On, PowerOnLoop is pinned to On.
            if (option.PowerOnLoop.Enabled == false) option.PowerOnLoop.Value = SwitchType.On;
        }

        /// <summary>
        /// 從晶片系列讀取 PWM Anti Noise 清單
        /// </summary>
        /// <param name="project"></param>
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            // The direct cast throws if the project's option object is not an NY3Option.
            NY3Option option = (NY3Option)project.Option;

            // Gets the anti-noise levels the chip family supports for this chip value and series.
            var options = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);

            // PWMAntiNoise 選項啟動/禁止化
            foreach (var it in option.PWMAntiNoise.List)
            {
                // Each entry in the option's list is enabled exactly when its key is in the chip's
                // list.
                it.Value.Enabled = options.Contains(it.Key);
            }

            // The current value is reset only if it is a key of the list and that entry is now
            // disabled. A value that is not in the list is left untouched.
            if (option.PWMAntiNoise.List.ContainsKey(option.PWMAntiNoise.Value) && option.PWMAntiNoise.List[option.PWMAntiNoise.Value].Enabled == false)
            {
                option.PWMAntiNoise.Value = Decibel.NC_None;
            }
        }

        /// <summary>
        /// IO Mode 規則
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pin"></param>
        public static void PIN_IOModeRule(NY3Option option, NY3Pin pin)
        {
            //* DIP 3 or DIP22  or DIP24 -> Off: Force DIP output, no control , IO unchangeable
            pin.IO.Enabled = option.ToggleOnOff.Value == SwitchType.On && option.SentenceSeq.Value == SwitchType.On && option.PowerOnLoop.Value == SwitchType.On;

            // When the three switches are not all On, the pin is locked and its direction is
            // forced.
            if (pin.IO.Enabled == false)
            {
                // PowerOnLoop Off makes every pin passed in an output.
                if (option.PowerOnLoop.Value == SwitchType.Off)
                {
                    pin.IO.Value = PinIoModeType.Output;
                }
                else if (pin.PinType == PinType.PortB0)
                {
                    // Otherwise PortB0 becomes an input; other pin types keep their direction.
                    pin.IO.Value = PinIoModeType.Input;
                }
                // PortB1 is forced to output in both cases. This comes last, so for PortB1 the
                // result is always Output when locked.
                if (pin.PinType == PinType.PortB1)
                {
                    pin.IO.Value = PinIoModeType.Output;
                }
            }
        }

        /// <summary>
        /// Output Type 規則
        /// </summary>
        /// <param name="pinType"></param>
        /// <param name="project"></param>
        public static void PIN_OutputTypeRule(PinType pinType, QSpeechProject project)
        {
            // Direct cast; throws if the option is not an NY3Option.
            NY3Option option = (NY3Option)project.Option;

            // A pin type that is not in project.Pins is silently ignored.
            if (!OptionFactory.TryGetPin(project.Pins, pinType, out NY3Pin pin)) return;

            // The output type cannot be chosen when the pin is not an output, or when the pin
            // carries an internal feedback signal: PortB1 for Idle_BasyBack, PortB0 for Idle_Back
            // and PBask_Idle.
            if (pin.IO.Value != PinIoModeType.Output || ((pin.PinType == PinType.PortB1 && option.InternalFeedback.Value == InternalFeedbackType.Idle_BasyBack)
                                                   || (pin.PinType == PinType.PortB0 && option.InternalFeedback.Value == InternalFeedbackType.Idle_Back)
                                                   || (pin.PinType == PinType.PortB0 && option.InternalFeedback.Value == InternalFeedbackType.PBask_Idle)))
            {
                pin.OutputOption.OutputType.Enabled = false;
            }
            else
            {
                pin.OutputOption.OutputType.Enabled = true;
            }

            //* PortB0 only
            if (pin.PinType == PinType.PortB0)
            {
                // PortB0 alone also has its list of output types filtered for the chip value. The
                // Level fallback below runs after this call.
                GlobalRule_NY3B.OutputTypeListRule_OKY(project.Chip.Value, pin);
            }

            // A locked output type always becomes Level.
            if (pin.OutputOption.OutputType.Enabled == false) pin.OutputOption.OutputType.Value = PinOutputType.Level;
        }

        /// <summary>
        /// Port Debounce 規則
        /// </summary>
        /// <param name="pin"></param>
        public static void PIN_DebounceRule(NY3Pin pin)
        {
            // Debounce applies only to input pins.
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.Input;
            // Non-input pins are reset to the 5 ms setting.
            if (pin.InputOption.Debounce.Enabled == false) pin.InputOption.Debounce.Value = DebounceType._5ms;
        }

        /// <summary>
        /// Input Type 規則
        /// </summary>
        /// <param name="pin"></param>
        public static void PIN_InputTypeRule(NY3Pin pin)
        {
            // The input type applies only to input pins.
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input;
            // Non-input pins are reset to NH.
            if (pin.InputOption.InputType.Enabled == false) pin.InputOption.InputType.Value = PinInputType.NH;
        }

        /// <summary>
        /// Trigger Mode 規則
        /// </summary>
        /// <param name="option"></param>
        /// <param name="pin"></param>
        public static void PIN_TriggerModeRule(NY3Option option, NY3Pin pin)
        {
            //* EL
            pin.InputOption.TriggerMode.EL.Enabled = pin.IO.Value == PinIoModeType.Input;
            // EL is locked whenever the pin is not an input.
            if (pin.InputOption.TriggerMode.EL.Enabled == false)
            {
                // The locked EL level follows the loop switch: PowerOnLoop Off gives LowLevel, On
                // gives HighLevel.
                pin.InputOption.TriggerMode.EL.Value = option.PowerOnLoop.Value == SwitchType.Off ? PinTriggerMode1.LowLevel : PinTriggerMode1.HighLevel;
            }

            //* Trigger UH
            PIN_TriggerModeRule_UH(pin, option);

            //* Trigger RI
            PIN_TriggerModeRule_RI(pin, option);
        }

        /// <summary>
        /// UH 規則
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="option"></param>
        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            //* InternalFeedback
            pin.InputOption.TriggerMode.UH.Enabled = pin.IO.Value == PinIoModeType.Input && option.ToggleOnOff.Value == SwitchType.On &&
                                                    (new List<Tuple<SwitchType, PinType>> { Tuple.Create(option.PowerOnPlay.Value, PinType.PortB1) }.All(item => item.Item1 != SwitchType.Off || item.Item2 != pin.PinType)) &&
                                                    (new Dictionary<PinType, InternalFeedbackType[]> { { PinType.PortB0, new InternalFeedbackType[] { InternalFeedbackType.Idle_BasyBack, InternalFeedbackType.Idle_Back } }, { PinType.PortB1, new InternalFeedbackType[] { InternalFeedbackType.PBask_Idle } } }
                                                     .All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value)));

            // The expression above also locks UH for PortB1 while PowerOnPlay is Off, for PortB0
            // under Idle_BasyBack or Idle_Back, and for PortB1 under PBask_Idle. Locked UH falls
            // back to Edge. UH must be settled before PIN_TriggerModeRule_RI, because RI reads its
            // value.
            if (pin.InputOption.TriggerMode.UH.Enabled == false) pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Edge;
        }

        /// <summary>
        /// RI 規則
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="option"></param>
        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            // RI is offered only for input pins with ToggleOnOff On, and never while UH is
            // HighLevel.
            pin.InputOption.TriggerMode.RI.Enabled = pin.IO.Value == PinIoModeType.Input && option.ToggleOnOff.Value == SwitchType.On &&
                                                     pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.HighLevel;

            // The locked value depends on why RI was locked, not only on the fact that it was.
            if (pin.InputOption.TriggerMode.RI.Enabled == false)
            {
                // UH HighLevel or no power-on loop gives MuteAndStop. For example, an input pin
                // with UH HighLevel gets MuteAndStop even with the toggle On.
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.HighLevel || option.PowerOnLoop.Value == SwitchType.Off)
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.MuteAndStop;
                }
                else
                {
                    // All other locked cases, such as a non-input pin with the loop On, turn RI
                    // Off.
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Off;
                }
            }
        }

        /// <summary>
        /// Sentences 規則
        /// </summary>
        /// <param name="project"></param>
        public static void SentencesRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // Sentence1 is usable when PortB0 is an input or any internal feedback mode is active.
            // The option is read without a null check here.
            project.Sentences[StepTableType.Sentence1].Enabled = project.Pins[PinType.PortB0].IO.Value == PinIoModeType.Input || option.InternalFeedback.Value != InternalFeedbackType.Disable;
            // Sentence2 is usable when PortB1 is an input, or power-on play is off with the toggle
            // on, or the feedback mode is one that uses PortB1.
            project.Sentences[StepTableType.Sentence2].Enabled = project.Pins[PinType.PortB1].IO.Value == PinIoModeType.Input ||
                                                                 (option.PowerOnPlay.Value == SwitchType.Off && option.ToggleOnOff.Value == SwitchType.On) ||
                                                                 option.InternalFeedback.Value == InternalFeedbackType.PBask_Idle || option.InternalFeedback.Value == InternalFeedbackType.Idle_BasyBack;

            // The two tables share a budget of 64 steps when the toggle is On.
            if (project.Sentences[StepTableType.Sentence1].Enabled)
            {
                // Toggle Off gives 32 regardless. With the toggle On: both tables enabled gives 32
                // each, and Sentence1 alone gives 64.
                project.Sentences[StepTableType.Sentence1].MaxStepCount = option.ToggleOnOff.Value == SwitchType.Off ? 32
                                                                                                                      : project.Sentences[StepTableType.Sentence2].Enabled ? 32 : 64;
                // SentenceSeq Off allows two sentences in the table; On allows one.
                project.Sentences[StepTableType.Sentence1].MaxSentenceCount = (option.SentenceSeq.Value == SwitchType.Off) ? 2 : 1;
            }
            else
            {
                // A disabled Sentence1 gets no steps but keeps a sentence count of 1.
                project.Sentences[StepTableType.Sentence1].MaxStepCount = 0;
                project.Sentences[StepTableType.Sentence1].MaxSentenceCount = 1;
            }

            // Sentence2 mirrors the split: 32 when Sentence1 is also enabled, 64 alone, 0 when
            // disabled. It reads Sentence1.Enabled, which is set above.
            project.Sentences[StepTableType.Sentence2].MaxStepCount = project.Sentences[StepTableType.Sentence2].Enabled ?
                       project.Sentences[StepTableType.Sentence1].Enabled ? 32 : 64 : 0;
        }

        /// <summary>
        /// VoiceSection 規則
        /// </summary>
        /// <param name="project"></param>
        public static void VoiceSectionRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            // The family-wide maximum number of voice sections for NY3BB.
            int maxCount = OptionFactory.GetMaxSectionCount(ChipSeries.NY3BB, ItemType.VoiceSection);
            // Toggle Off gives one section fewer than the family maximum.
            project.VoiceSection.Max = (option.ToggleOnOff.Value == SwitchType.Off) ? maxCount - 1 : maxCount;
        }

        /// <summary>
        /// POPSentences 規則
        /// </summary>
        /// <param name="project"></param>
        public static void POPSentencesRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            // The power-on-play sentence exists only while PowerOnPlay is Off.
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            // When disabled, SentenceType keeps whatever it held before.
            if (project.Sentences.POPSentence.Enabled)
            {
                // Prefers Sentence2 if it is enabled, else Sentence1. This reads the Enabled
                // flags, so SentencesRule must run first.
                project.Sentences.POPSentence.SentenceType.Value = project.Sentences[StepTableType.Sentence2].Enabled ? StepTableType.Sentence2 : StepTableType.Sentence1;
            }
        }

        /// <summary>
        /// 根據語音長度取得最大靜音大小
        /// </summary>
        /// <param name="voiceData"></param>
        /// <param name="maxVoiceLength"></param>
        /// <returns></returns>
        public static int GetMaxMuteLengt(byte[] voiceData, int maxVoiceLength)
        {
            // A null voiceData counts as zero size.
            int sectionSize = 0;
            if (voiceData != null)
            {
                // Each encoded byte counts as two units of maxVoiceLength.
                sectionSize = voiceData.Length * 2;
            }

            // Whatever voice length remains is available for mute. For example, maxVoiceLength
            // 1000 with 300 bytes gives 1000 - 600 = 400.
            int value = maxVoiceLength - sectionSize;
            // Clamped at zero. For example, 600 bytes gives 1000 - 1200 = -200, so 0.
            if (value < 0) return 0;
            else return value;
        }

        /// <summary>
        /// Pin OutputSignal 開關
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="option"></param>
        public static void PIN_OutputSignalRule(NY3Pin pin, NY3Option option)
        {
            // Marks whether this pin carries an internal feedback signal even when it is not
            // configured as an output.
            var isInternalOutput = false;

            if (pin.PinType == PinType.PortB0)
            {
                // PortB0 carries the signal under PBask_Idle and Idle_Back.
                isInternalOutput = option.InternalFeedback.Value == InternalFeedbackType.PBask_Idle ||
                                option.InternalFeedback.Value == InternalFeedbackType.Idle_Back;
            }

            if (pin.PinType == PinType.PortB1)
            {
                // PortB1 carries the signal only under Idle_BasyBack. Other pin types stay false.
                isInternalOutput = option.InternalFeedback.Value == InternalFeedbackType.Idle_BasyBack;
            }

            // The plain flag covers real outputs only.
            pin.OutputSignalEnabled = pin.IO.Value == PinIoModeType.Output;
            // The second flag also admits the feedback case. ModifyOutputSignalList and
            // ModifyOutputSignal use it for the pin's own table: PortB0 with Sentence1, PortB1
            // with Sentence2.
            pin.OutputSignalEnabled2 = pin.IO.Value == PinIoModeType.Output || isInternalOutput;
        }

        /// <summary>
        /// 修正 OutputSignalList
        /// </summary>
        /// <param name="step"></param>
        /// <param name="pin"></param>
        /// <param name="type"></param>
        /// <param name="option"></param>
        public static void ModifyOutputSignalList(NY3Step step, NY3Pin pin, StepTableType type, NY3Option option)
        {
            // The default is the plain flag. Since && binds tighter than ||, the test below reads
            // (PortB0 and Sentence1) or (PortB1 and Sentence2).
            bool outputSignalEnabled = pin.OutputSignalEnabled;
            if (pin.PinType == PinType.PortB0 && type == StepTableType.Sentence1 || pin.PinType == PinType.PortB1 && type == StepTableType.Sentence2)
            {
                outputSignalEnabled = pin.OutputSignalEnabled2;
            }

            // A disabled signal, or a step with no section, keeps only the None entry.
            if (outputSignalEnabled == false || step.Section.Value == null)
            {
                // Keys are copied with ToArray before removal, so the dictionary is not changed
                // while it is being enumerated.
                foreach (var key in (from key in step.OutputSignal[pin.PinType].List.Keys.ToArray() where key != StepOutputSignalType.None select key).ToArray())
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }
                return;
            }

            // Maps the pin's output type to the step signal of the same enum name. Enum.Parse
            // throws ArgumentException if that name is missing from StepOutputSignalType.
            StepOutputSignalType type2 = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), $"{pin.OutputOption.OutputType.Value}");

            // Adds the matching signal only if it is absent, so an existing entry and its state
            // are kept.
            if (step.OutputSignal[pin.PinType].List.ContainsKey(type2) == false)
            {
                step.OutputSignal[pin.PinType].List[type2] = new BaseOption<StepOutputSignalType>(type2, true, ChipSeries.NY3BB);
            }

            //* QIO 狀態停止訊號
            var qioInfo = OptionFactory.GetQIOSignal(ChipSeries.NY3BB, pin.PinType);
            // Item1 says whether this pin has a QIO stop signal; Item2 is that signal type.
            if (qioInfo.Item1)
            {
                // QIO is kept only for sections encoded as WAV_8Bit_Mono_7KHz.
                if (step.Section.Value.AudionType == FileType.WAV_8Bit_Mono_7KHz)
                {
                    // Within that format, only the Edge and Keep output types carry QIO. Other
                    // output types have it removed.
                    if (pin.OutputOption.OutputType.Value == PinOutputType.Edge || pin.OutputOption.OutputType.Value == PinOutputType.Keep)
                    {
                        // 加QIO
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qioInfo.Item2) == false)
                        {
                            step.OutputSignal[pin.PinType].List[qioInfo.Item2] = new BaseOption<StepOutputSignalType>(qioInfo.Item2, true, ChipSeries.NY3BB);
                        }
                    }
                    else if (step.OutputSignal[pin.PinType].List.ContainsKey(qioInfo.Item2)) // 移除QIO
                    {
                        step.OutputSignal[pin.PinType].List.Remove(qioInfo.Item2);
                    }
                }
                else if (step.OutputSignal[pin.PinType].List.ContainsKey(qioInfo.Item2)) // 移除QIO
                {
                    // Sections in any other format drop QIO.
                    step.OutputSignal[pin.PinType].List.Remove(qioInfo.Item2);
                }
            }

            // Removes everything except None, the output type's signal and Item2. Item2 is spared
            // here even when Item1 is false.
            foreach (var key in (from key in step.OutputSignal[pin.PinType].List.Keys.ToArray() where key != StepOutputSignalType.None && key != type2 && key != qioInfo.Item2 select key).ToArray())
            {
                step.OutputSignal[pin.PinType].List.Remove(key);
            }

            // Without power-on looping, both stop-pulse signals are removed, even if one of them
            // was just kept above.
            if (option.PowerOnLoop.Value == SwitchType.Off)
            {
                foreach (var key in (from key in step.OutputSignal[pin.PinType].List.Keys.ToArray() where key == StepOutputSignalType.Stop_LowPulse || key == StepOutputSignalType.Stop_HighPulse select key).ToArray())
                {
                    step.OutputSignal[pin.PinType].List.Remove(key);
                }
            }

            //* 最後必須排序
            step.OutputSignal[pin.PinType].List.Sort();
        }

        /// <summary>
        /// 修正 OutputSignal
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="step"></param>
        public static void ModifyOutputSignal(NY3Pin pin, NY3Step step, StepTableType type)
        {
            // The pin's own table (PortB0/Sentence1, PortB1/Sentence2) uses the flag that also
            // allows the feedback signal; other tables use the plain output flag.
            step.OutputSignal[pin.PinType].Enabled = ((type == StepTableType.Sentence1 && pin.PinType == PinType.PortB0) || (type == StepTableType.Sentence2 && pin.PinType == PinType.PortB1)) ?
                                         pin.OutputSignalEnabled2 : pin.OutputSignalEnabled;

            // A section with a virtual path disables the signal. In this branch the stored Value
            // is left as it was.
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath == true)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
            }
            else
            {
                if (step.OutputSignal[pin.PinType].Enabled == false)
                {
                    // A disabled signal is reset to None.
                    step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                }
                else
                {
                    // A selected value that ModifyOutputSignalList has since removed from the list
                    // is reset to None. That list must therefore be updated first.
                    if (step.OutputSignal[pin.PinType].List.Contains(step.OutputSignal[pin.PinType].Value) == false)
                    {
                        step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
                    }
                }
            }
        }

        #region Internal Method

        /// <summary>
        /// Takes the section lock so the per-section size and the project total are computed from
        /// the same section state.
        /// </summary>
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                // Voice size for this section first, then the project total, which comes after it.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            // Non-NY3 options make the whole pass a no-op.
            NY3Option option = project.Option as NY3Option;

            if (option == null) return;

            foreach (var tableType in project.Sentences.Items.Keys)
            {
                // Locks are taken from the outside in: table, step, the step's section slot, then
                // the section itself.
                lock (project.Sentences[tableType])
                {
                    foreach (NY3Step step in project.Sentences[tableType])
                    {
                        lock (step)
                        {
                            lock (step.Section)
                            {
                                if (step.Section.Value != null)
                                {
                                    lock (step.Section.Value)
                                    {
                                        // Steps that play a different section are skipped. The
                                        // continue leaves the nested locks before moving to the
                                        // next step.
                                        if (step.Section.Value != section) continue;
                                        foreach (var pinType in step.OutputSignal.Keys)
                                        {
                                            // Pin types on the step that have no pin in the
                                            // project are skipped.
                                            if (OptionFactory.TryGetPin(project.Pins, pinType, out NY3Pin pin))
                                            {
                                                // The list is locked while it is pruned and while
                                                // the selected value is checked against it. The
                                                // step's own TableType picks which enable flag
                                                // applies.
                                                lock (step.OutputSignal[pinType].List)
                                                {
                                                    // 修正 OutputSignalList
                                                    ModifyOutputSignalList(step, pin, step.TableType, option);

                                                    // 修正 OutputSignal
                                                    ModifyOutputSignal(pin, step, step.TableType);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        internal static void ModifyMute(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                // The limit is recomputed from the section's EV encode data and the chip's maximum
                // voice length.
                section.MaxMuteLength = GetMaxMuteLengt(section.EncodeData_EV, project.Chip.MaxVoiceLength);
                // An existing mute longer than the new limit is cut down to it. For example, mute
                // 500 with a limit of 400 becomes 400.
                if (section.Mute.Value > section.MaxMuteLength) section.Mute.Value = section.MaxMuteLength;
            }
        }

        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                // Copies the encoder's samples into a new array before handing them to the
                // section.
                short[] sampleDatas = result.Info.SampleDatas.ToArray();
                // Stores samples, EV and OTP data, file type, sample rate and alignment count in
                // the section, all under the section lock.
                section.ModifySectionData(sampleDatas, result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                // Reloads the section, passing the last write time of its source file on disk.
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));
                NY3Option option = project.Option as NY3Option;
                // Play speed is copied from the option only when the caller asks for it, and only
                // for an NY3 option.
                if (isChangePlaySpeed && option != null)
                {
                    // The follow-up steps below run after the section lock is released; each takes
                    // its own locks. They run in this order: clamp mute to the new data, recompute
                    // ROM size, then rewrite the output signals of steps using this section.
                    section.PlaySpeed.Value = option.PlaySpeed.Value;
                }
            }

            //* ModifyMute
            ModifyMute(project, section);

            //* ROM SIZE
            CalculateRomSize(project, section);

            //* ModifyStepOutputSignal
            ModifyStepOutputSignal(project, section);
        }

        public static void SentenceRule(QSpeechProject project)
        {
            // Does nothing for non-NY3 options.
            NY3Option option = project.Option as NY3Option;
            if (option == null) return;

            // The sentence tables are usable when power-on play is off or any pin is an input. The
            // one-element Any amounts to a single comparison.
            project.Sentences.Enabled = new SwitchType[] { option.PowerOnPlay.Value }.Any(item => item == SwitchType.Off) ||
                                        project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
        }

        #endregion Internal Method
    }
}
