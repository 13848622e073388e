/*
 * Applies NY3MA dependency rules across project options, pins, sentence tables and step output
 * signals. Each rule reads current settings and sets an option's Enabled flag, and a disabled
 * option is usually forced back to a fixed default so a hidden setting cannot stay active. Many
 * pin rules depend on project-wide switches such as ModeSwitch, PauseResume, TableRandom,
 * InternalFeedback and PowerOnPlay. Some rules read flags or values that other rules set, so the
 * order of calls matters. The encoding methods write encoder output into a section under a lock,
 * then recompute ROM size. They then rebuild output-signal lists for every step, on both sentence
 * pages, that refers to that section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    partial class NY3MARule
    {
        /// <summary>
        /// Decides whether ToggleOnOff is usable and keeps its Key list matched to the candidate
        /// pins. The candidates are the NY3MA pins, minus M when ModeSwitch is on and minus R when
        /// PauseResume is on. The loop below then drops any pin that is not an input with UH at
        /// Pulse and RI at Disable.
        /// </summary>
        public static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            PinType[] fullList = OptionFactory.GetList<PinType>(ChipSeries.NY3MA, ItemType.Pins);
            List<PinType> list = new List<PinType>(fullList);
            NY3Option opt = project.Option as NY3Option;
            if (opt.ModeSwitch.Value == SwitchType.Enable)
                list.Remove(PinType.M);
            if (opt.PauseResume.Value == SwitchType.Enable)
                list.Remove(PinType.R);
            // Walks backwards so that RemoveAt does not shift the indices still to be visited.
            for (int i = list.Count - 1; i >= 0; --i)
            {
                NY3Pin pin = project.Pins[list[i]] as NY3Pin;
                if (pin.IO.Value != PinIoModeType.InputMode
                    || pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Pulse
                    || pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.Disable)
                    list.RemoveAt(i);
            }
            // The option is usable only with PauseResume off and at least one candidate left. For
            // example, if every pin is in output mode the list is empty, so ToggleOnOff is
            // disabled and its value is forced to Disable.
            opt.ToggleOnOff.Enabled = opt.PauseResume.Value == SwitchType.Disable && list.Count > 0;
            if (!opt.ToggleOnOff.Enabled)
            {
                opt.ToggleOnOff.Value = SwitchType.Disable;
            }
            else
            {
                // Walks the full pin list so that missing candidates are added to the Key list and
                // pins that are no longer candidates are removed from it.
                foreach (PinType type in fullList)
                {
                    if (list.Contains(type) && !opt.ToggleOnOff.Key.List.ContainsKey(type))
                        opt.ToggleOnOff.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3MA);
                    if (!list.Contains(type) && opt.ToggleOnOff.Key.List.ContainsKey(type))
                        opt.ToggleOnOff.Key.List.Remove(type);
                }
                // Entries added above may be out of order, so the list is re-sorted into the
                // factory pin order.
                opt.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3MA, ItemType.Pins));
                // If the selected key was just removed, it falls back to the first candidate;
                // list[0] exists because this branch runs only when Count > 0.
                if (!list.Contains(opt.ToggleOnOff.Key.Value))
                    opt.ToggleOnOff.Key.Value = list[0];
            }
        }
        /// <summary>
        /// The Key can be edited only while ToggleOnOff is Enable, and its value is not reset here.
        /// Run this after OPTION_ToggleOnOffRule, because that rule may force ToggleOnOff to
        /// Disable.
        /// </summary>
        public static void OPTION_ToggleKeyRule(QSpeechProject project)
        {
            NY3Option opt = project.Option as NY3Option;
            opt.ToggleOnOff.Key.Enabled = opt.ToggleOnOff.Value == SwitchType.Enable;
        }

        /// <summary>
        /// PowerOnLoop needs PowerOnPlay; when PowerOnPlay is not Enable, PowerOnLoop is locked at
        /// Disable.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.PowerOnLoop.Enabled)
                option.PowerOnLoop.Value = SwitchType.Disable;
        }

        //POP Break
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            // Same dependency as PowerOnLoop: POPInterrupt is locked at Disable unless PowerOnPlay
            // is Enable.
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.POPInterrupt.Enabled)
                option.POPInterrupt.Value = SwitchType.Disable;
        }

        //POP Break in 2nd table
        public static void OPTION_POPInterrupt_2ndRule(NY3Option option)
        {
            // The second-table variant needs both ModeSwitch and PowerOnPlay to be Enable.
            option.POPInterrupt_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable && option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.POPInterrupt_2nd.Enabled)
                option.POPInterrupt_2nd.Value = SwitchType.Disable;
        }

        /// <summary>
        /// Re-evaluates pin M after a ModeSwitch change. The IO rule runs first, so with ModeSwitch
        /// on, M's IO option is disabled. If M is currently an input, its trigger modes for both
        /// tables and its sentence ranges are then recomputed. These rules see M's IO value from
        /// before the assignment below.
        /// </summary>
        public static void OPTION_ModeSwitchRule(QSpeechProject project)
        {
            NY3Option opt = project.Option as NY3Option;
            NY3Pin pin = project.Pins[PinType.M] as NY3Pin;
            PIN_IOModeRule(pin, opt);
            if (pin.IO.Value == PinIoModeType.InputMode)
            {
                PIN_TriggerModeRule(pin, opt);
                PIN_TriggerMode_2ndRule(pin, opt);
                SentenceRangeRule(pin, project);
            }
            // With ModeSwitch on, M is fixed as an input; PIN_IOModeRule has already made its IO
            // option uneditable.
            if (opt.ModeSwitch.Value == SwitchType.Enable)
            {
                pin.IO.Value = PinIoModeType.InputMode;
            }
        }

        /// <summary>
        /// This rule forces its value the opposite way from the others: when PowerOnPlay is not
        /// Disable, LVR cannot be edited and is forced to Enable.
        /// </summary>
        public static void OPTION_LVRRule(NY3Option option)
        {
            option.LVR.Enabled = option.PowerOnPlay.Value == SwitchType.Disable;
            if (!option.LVR.Enabled)
                option.LVR.Value = SwitchType.Enable;
        }

        /// <summary>
        /// LVRVoltage can be edited only while LVR is Enable; otherwise it is reset to
        /// VoltageType._2__1.
        /// </summary>
        public static void OPTION_LVRVoltageRule(NY3Option option)
        {
            option.LVRVoltage.Enabled = option.LVR.Value == SwitchType.Enable;
            if (!option.LVRVoltage.Enabled)
                option.LVRVoltage.Value = VoltageType._2__1;
        }
        /// <summary>
        /// AntiNoise is allowed only when InternalFeedback is Disable and none of pins M, R and B2
        /// has debounce on. The second-table debounce counts only while ModeSwitch is Enable. The
        /// first pin found with debounce on disables the option and ends the scan.
        /// </summary>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            bool enable = option.InternalFeedback.Value == InternalFeedbackType.Disable;

            foreach (NY3Pin pin in project.Pins.Where(kvp => kvp.Key == PinType.M || kvp.Key == PinType.R || kvp.Key == PinType.B2).Select(kvp => (NY3Pin)kvp.Value))
            {
                if (pin.InputOption.Debounce.Value == DebounceType.Enable)
                {
                    enable = false;
                    break;
                }

                if ((project.Option as NY3Option)?.ModeSwitch.Value == SwitchType.Enable
                    && pin.InputOption_2nd.Debounce.Value == DebounceType.Enable)
                {
                    enable = false;
                    break;
                }
            }

            option.AntiNoise.Enabled = enable;
            if (!option.AntiNoise.Enabled)
                option.AntiNoise.Value = SwitchType.Disable;

        }
        //not 65b
        public static void OPTION_TableRandom(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // TableRandom is unavailable on the NY3M065B chip, and there it is forced to Disable.
            option.TableRandom.Enabled = project.Chip.Value != ICBody.NY3M065B;
            if (!option.TableRandom.Enabled)
                option.TableRandom.Value = SwitchType.Disable;
        }

        /// <summary>
        /// Marks each PWM anti-noise decibel entry as enabled only if the chip's list from
        /// ChipFactory contains it. If the current value names an entry that is now disabled, the
        /// value falls back to _0DB. A value with no entry in the list is left unchanged.
        /// </summary>
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            var enableDecibels = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);
            foreach (var item in option.PWMAntiNoise.List)
                item.Value.Enabled = enableDecibels.Contains(item.Key);
            if (option.PWMAntiNoise.List.ContainsKey(option.PWMAntiNoise.Value)
                && option.PWMAntiNoise.List[option.PWMAntiNoise.Value].Enabled == false)
                option.PWMAntiNoise.Value = Decibel._0DB;
        }
        /// <summary>
        /// Makes the IO mode uneditable when an option claims the pin. M is claimed by ModeSwitch,
        /// and R by PauseResume, TableRandom or InternalFeedback. Every pin is locked when
        /// PowerOnPlay is Disable and PowerOnLoop is Enable, which cannot happen once
        /// OPTION_PowerOnLoopRule has run. Only Enabled is changed; the IO value stays as it is.
        /// </summary>
        public static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            var opt = pin.IO;
            opt.Enabled = !((pin.PinType == PinType.M && option.ModeSwitch.Value == SwitchType.Enable)
                         || (pin.PinType == PinType.R && option.PauseResume.Value == SwitchType.Enable)
                         || (pin.PinType == PinType.R && option.TableRandom.Value == SwitchType.Enable)
                         || (pin.PinType == PinType.R && option.InternalFeedback.Value == InternalFeedbackType.Enable)
                         || (option.PowerOnPlay.Value == SwitchType.Disable && option.PowerOnLoop.Value == SwitchType.Enable));
        }
        /// <summary>
        /// Output type applies only to output pins, and pin R cannot use OpenSource or NormalHigh.
        /// When the option is disabled it falls back to OpenSource.
        /// </summary>
        public static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            var opt = pin.OutputOption.OutputType;
            opt.Enabled = pin.IO.Value == PinIoModeType.OutputMode;
            opt.List[PinOutputType.OpenSource].Enabled = pin.PinType != PinType.R;
            opt.List[PinOutputType.NormalHigh].Enabled = pin.PinType != PinType.R;
            if (!opt.Enabled)
                opt.Value = PinOutputType.OpenSource;
        }
        public static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            var opt = pin.InputOption.InputType;
            // Input type applies to input pins, except pin R while TableRandom is on; when
            // disabled it becomes DoNotUse.
            opt.Enabled = pin.IO.Value == PinIoModeType.InputMode && (pin.PinType != PinType.R || option.TableRandom.Value != SwitchType.Enable);
            if (!opt.Enabled)
                opt.Value = PinInputType.DoNotUse;
        }

        /// <summary>
        /// Sink current needs the pin in output mode with an output type that allows it. Pins M, A
        /// and R accept six output types, while B1 and B2 accept only OpenDrain and PushPull. For
        /// example, B1 set to PushPull output is enabled, but B1 set to OpenDrainWithPullUp is
        /// disabled and reset to _0. For other pin types Enabled is not changed; the value is reset
        /// only if the option is already disabled.
        /// </summary>
        public static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            if (pin.PinType == PinType.M || pin.PinType == PinType.A || pin.PinType == PinType.R)
            {
                bool enable = pin.OutputOption.OutputType.Value == PinOutputType.OpenDrain
                           || pin.OutputOption.OutputType.Value == PinOutputType.PushPull
                           || pin.OutputOption.OutputType.Value == PinOutputType.OpenDrainWithPullUp
                           || pin.OutputOption.OutputType.Value == PinOutputType.PullLowOrFloatReadHigh
                           || pin.OutputOption.OutputType.Value == PinOutputType.PullLowOrFloatReadLow
                           || pin.OutputOption.OutputType.Value == PinOutputType.PullHighOrFloatReadHigh;
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.OutputMode && enable;
            }
            if (pin.PinType == PinType.B1 || pin.PinType == PinType.B2)
            {
                bool enable = pin.OutputOption.OutputType.Value == PinOutputType.OpenDrain
                           || pin.OutputOption.OutputType.Value == PinOutputType.PushPull;
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.OutputMode && enable;
            }
            if (!pin.OutputOption.SinkCurrent.Enabled)
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType._0;
        }

        /// <summary>
        /// Uses the same availability test as the input type. When locked, pin R under TableRandom
        /// is forced to Sentence and every other pin to Numeric.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            var opt = pin.InputOption.TriggerFunction;
            opt.Enabled = pin.IO.Value == PinIoModeType.InputMode && (pin.PinType != PinType.R || option.TableRandom.Value != SwitchType.Enable);
            if (!opt.Enabled)
                opt.Value = pin.PinType == PinType.R && option.TableRandom.Value == SwitchType.Enable ? PinTriggerFunciton.Sentence : PinTriggerFunciton.Numeric;
        }

        public static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            var opt = pin.InputOption.Debounce;
            // First-table debounce exists only for input pins and is otherwise reset to Disable.
            opt.Enabled = pin.IO.Value == PinIoModeType.InputMode;
            if (!opt.Enabled)
                opt.Value = DebounceType.Disable;
        }
        public static void PIN_Debounce_2ndRule(NY3Pin pin, NY3Option option)
        {
            var opt = pin.InputOption_2nd.Debounce;
            // Second-table debounce also needs ModeSwitch, because the second table exists only in
            // that mode.
            opt.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.IO.Value == PinIoModeType.InputMode;
            if (!opt.Enabled)
                opt.Value = DebounceType.Disable;
        }

        /// <summary>
        /// Sets the three trigger sub-options. Each needs input mode and is locked for M while
        /// ModeSwitch is on. UH is also locked for R under PauseResume or InternalFeedback, and RI
        /// for R under PauseResume. The locked defaults (EL Disable, UH Pulse, RI Disable) are the
        /// same values that OPTION_ToggleOnOffRule requires of a candidate pin.
        /// </summary>
        public static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            //EL
            {
                var opt = pin.InputOption.TriggerMode.EL;
                opt.Enabled = pin.IO.Value == PinIoModeType.InputMode && !(pin.PinType == PinType.M && option.ModeSwitch.Value == SwitchType.Enable);
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode1.Disable;
            }

            //UH
            {
                var opt = pin.InputOption.TriggerMode.UH;
                opt.Enabled = pin.IO.Value == PinIoModeType.InputMode
                           && !(pin.PinType == PinType.M && option.ModeSwitch.Value == SwitchType.Enable)
                           && !(pin.PinType == PinType.R && option.PauseResume.Value == SwitchType.Enable)
                           && !(pin.PinType == PinType.R && option.InternalFeedback.Value == InternalFeedbackType.Enable);
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode2.Pulse;
            }


            //RI
            {
                var opt = pin.InputOption.TriggerMode.RI;
                opt.Enabled = pin.IO.Value == PinIoModeType.InputMode
                           && !(pin.PinType == PinType.M && option.ModeSwitch.Value == SwitchType.Enable)
                           && !(pin.PinType == PinType.R && option.PauseResume.Value == SwitchType.Enable);
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode3.Disable;
            }
        }

        /// <summary>
        /// Each second-table trigger option copies the Enabled flag of its first-table counterpart
        /// and also requires ModeSwitch. It must therefore run after PIN_TriggerModeRule for the
        /// same pin, which is the order OPTION_ModeSwitchRule uses.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(NY3Pin pin, NY3Option option)
        {
            //EL
            {
                var opt = pin.InputOption_2nd.TriggerMode.EL;
                opt.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.InputOption.TriggerMode.EL.Enabled;
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode1.Disable;
            }
            //UH
            {
                var opt = pin.InputOption_2nd.TriggerMode.UH;
                opt.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.InputOption.TriggerMode.UH.Enabled;
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode2.Pulse;
            }
            //RI
            {
                var opt = pin.InputOption_2nd.TriggerMode.RI;
                opt.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.InputOption.TriggerMode.RI.Enabled;
                if (!opt.Enabled)
                    opt.Value = PinTriggerMode3.Disable;
            }
        }

        /// <summary>
        /// Applies only to pin R. full_Q is true when B2 is an output and M is either an output or
        /// taken by ModeSwitch; Reset is then locked.
        /// </summary>
        public static void PIN_ResetOnOffRule(NY3Pin pin, QSpeechProject project)
        {
            if (pin.PinType != PinType.R)
                return;
            NY3Option option = project.Option as NY3Option;
            bool full_Q = project.Pins[PinType.B2].IO.Value == PinIoModeType.OutputMode
                       && (project.Pins[PinType.M].IO.Value == PinIoModeType.OutputMode || option.ModeSwitch.Value == SwitchType.Enable);

            var opt = pin.InputOption.Reset;
            // The pin's TriggerFunction value is read here, so PIN_TriggerFunctionRule should run
            // first. That way a forced Sentence value locks Reset.
            opt.Enabled = pin.IO.Value == PinIoModeType.InputMode && !full_Q && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Numeric;
            if (!opt.Enabled)
                opt.Value = OKYResetSwitch.Disable;
        }

        /// <summary>
        /// The page-one power-on-play sentence follows PowerOnPlay, and page two also needs
        /// ModeSwitch. Each selection is then checked against its own page's main table.
        /// </summary>
        public static void POPRangeRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == Quaneno.Bin.Core.Options.SwitchType.Enable;
            SentenceRangeRule(project.Sentences.POPSentence, project.Sentences);

            project.Sentences_Page2.POPSentence.Enabled = project.Sentences.POPSentence.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Enable;
            SentenceRangeRule(project.Sentences_Page2.POPSentence, project.Sentences_Page2);
        }

        public static void SentenceRangeRule(NY3Pin pin, QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            
            // M's ranges are locked while ModeSwitch claims M; any other input pin keeps its
            // range. The non-short-circuit & gives the same result as && with these bool operands.
            bool mEnabled = option.ModeSwitch.Value != Quaneno.Bin.Core.Options.SwitchType.Enable || pin.PinType != PinType.M;
            pin.Range.Enabled = pin.IO.Value == PinIoModeType.InputMode & mEnabled;
            SentenceRangeRule(pin.Range, project.Sentences);

            // Range_2nd follows Range and also needs ModeSwitch, and it is checked against the
            // page-two table.
            pin.Range_2nd.Enabled = pin.Range.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Enable;
            SentenceRangeRule(pin.Range_2nd, project.Sentences_Page2);
        }

        /// <summary>
        /// Clears a selection that points past the main table. For example, with 5 sentences a
        /// value of 5 becomes -1 and a value of 4 is kept. Negative values and the Enabled flag are
        /// not examined.
        /// </summary>
        public static void SentenceRangeRule(RuleOption_SentenceRange<int> range, Option_Sentence sentence)
        {
            if (range.Value >= sentence[StepTableType.Main].SentenceCount)
                range.Value = -1;
        }
        /// <summary>
        /// Page one's main table is in use when R, M or B2 is an input or PowerOnPlay is on. Page
        /// two also needs ModeSwitch. The total ROM size is recomputed after these flags are set.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            Dictionary<PinType, NY3Pin> pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY3Pin);
            project.Sentences[StepTableType.Main].Enabled = pins[PinType.R].IO.Value == PinIoModeType.InputMode
                                                         || pins[PinType.M].IO.Value == PinIoModeType.InputMode
                                                         || pins[PinType.B2].IO.Value == PinIoModeType.InputMode
                                                         || option.PowerOnPlay.Value == SwitchType.Enable;

            project.Sentences_Page2[StepTableType.Main].Enabled = option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Enable
                                                                                && project.Sentences[StepTableType.Main].Enabled;

            project.CaculateTotalRomSize();
        }

        /// <summary>
        /// A step counts as second-QIO when GlobalRule_NY3B.IsQIO2 holds for the output signal of
        /// M, B2 or A; pins R and B1 are not checked.
        /// </summary>
        static bool IsSecondQIO(NY3Step step)
        {
            if (GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.M].Value))
                return true;
            if (GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.B2].Value))
                return true;
            if (GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.A].Value))
                return true;
            return false;
        }

        static bool IsSecondQIO(Option_Sentence sentences)
        {
            // Only enabled tables are searched, and their steps are flattened into one sequence
            // before testing.
            return sentences.Items.Where(kvp => kvp.Value.Enabled).SelectMany(kvp => kvp.Value).Any(IsSecondQIO);
        }

        /// <summary>
        /// Chooses IOMode when any enabled table on either page contains a second-QIO step, and
        /// QIndex otherwise.
        /// </summary>
        public static Quaneno.Audio.Encode.NY3.QIoType GetQIOType (QSpeechProject project)
        {
            bool isQ1 = IsSecondQIO(project.Sentences);
            bool isQ2 = IsSecondQIO(project.Sentences_Page2);
            if (isQ1 || isQ2)
                return Quaneno.Audio.Encode.NY3.QIoType.IOMode;
            else
                return Quaneno.Audio.Encode.NY3.QIoType.QIndex;
        }

        public static void OutputSignalRule(ChipSeries series, Option_Sentence sentence, NY3Option option, NY3Pin pin, QSpeechProject project)
        {
            // Output signals are available when the pin is an output, or when it is R with
            // InternalFeedback on. The flag is stored on the pin because every per-step helper
            // called below reads pin.OutputSignalEnabled.
            bool enable = pin.IO.Value == PinIoModeType.OutputMode || (pin.PinType == PinType.R && option.InternalFeedback.Value == InternalFeedbackType.Enable);

            pin.OutputSignalEnabled = enable;
            // Visits every table of the sentence, whether or not it is enabled.
            foreach (NY3Step step in sentence.Items.Keys.SelectMany(table => sentence[table]))
            {
                // Pin A and pin B1 have their own list builders; every other pin uses the shared
                // GlobalRule_NY3B builder.
                switch (pin.PinType)
                {
                    case PinType.A:
                        ModifyOutputSignalList_IO3(step, pin);
                        break;
                    case PinType.B1:
                        ModifyOutputSignalList_OKY2(step, pin);
                        break;
                    default:
                        GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pin);
                        break;
                }

                if (project.RuleEnable == true)
                    GlobalRule_NY3B.ModifyOutputSignal(step, pin.PinType);

                // Runs last, so the step's Enabled flag and its None reset are applied after the
                // list has been rebuilt.
                STEP_OutputSignalRule(step, pin, option);
            }



        }
        /// <summary>
        /// Copies the pin's flag onto the step. Steps on a virtual-path section are always disabled
        /// but keep their value; otherwise a disabled step is reset to None.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step, NY3Pin pin, NY3Option option)
        {

            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath == true)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }
            if (!step.OutputSignal[pin.PinType].Enabled)
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
        }

        /// <summary>
        /// Rebuilds a range's sentence list. An index at or past sentenceCount selects all
        /// sentences; otherwise only the one index is kept. For example, with sentenceCount 3 and
        /// index 3, the list becomes 0, 1 and 2, and a disabled range whose value is missing gets
        /// value 2. With index 1 the list becomes just 1, and a disabled range gets value 1. An
        /// enabled range keeps its value.
        /// </summary>
        public static void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount)
        {
            if (sentenceCount < index + 1)    //ALL SENTENCE
            {
                //add all sentence
                for (int i = 0; i < sentenceCount; ++i)
                {
                    // Existing entries stay where they are, and missing indices are appended.
                    if (!range.SentenceList.Contains(i))
                        range.SentenceList.Add(i);
                }

                //remove all sentences unused
                for (int i = range.SentenceList.Count - 1; i >= 0; --i)
                {
                    if (range.SentenceList[i] >= sentenceCount)
                        range.SentenceList.RemoveAt(i);
                }
                if (range.Enabled == false && !range.SentenceList.Contains(range.Value))
                    range.Value = range.SentenceList.Count - 1;
            }
            else   //SELETED SENTENCE
            {
                if (!range.SentenceList.Contains(index))
                    range.SentenceList.Add(index);
                if (range.Enabled == false)
                    range.Value = index;
                for (int i = range.SentenceList.Count - 1; i >= 0; --i)
                {
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Builds the output-signal list for pin A. Virtual-path sections are disabled and their
        /// list is left untouched. With signals off or no section, only None is kept. Otherwise the
        /// list keeps Busy_LowActive plus the factory QIO and QIO2 signals that are valid for this
        /// step, and any other key is removed.
        /// </summary>
        public static void ModifyOutputSignalList_IO3(NY3Step step, NY3Pin pin)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath == true)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }
       
            if (pin.OutputSignalEnabled == false || step.Section.Value ==null)
            {
                // ToArray takes a snapshot of the keys so that entries can be removed during the
                // loop.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None))
                    step.OutputSignal[pin.PinType].List.Remove(key);
                return;
            }

            //add Busy_LowActive
            if (!step.OutputSignal[pin.PinType].List.ContainsKey(StepOutputSignalType.Busy_LowActive))
                step.OutputSignal[pin.PinType].List[StepOutputSignalType.Busy_LowActive] = new BaseOption<StepOutputSignalType>(StepOutputSignalType.Busy_LowActive, true, ChipSeries.NY3MA);

            //add qio
            var qioResult = OptionFactory.GetQIOSignal(ChipSeries.NY3MA, pin.PinType);
            // Item2 is added or removed as a signal only when Item1 reports that the factory has a
            // QIO signal for this pin.
            if (qioResult.Item1)
            {
                // QIO is offered only on sections whose AudionType is FileType.Q, only when
                // GlobalRule_NY3B.IsQIO2 is false for this step and pin, and only with a PushPull
                // or NormalHigh output.
                bool valid = step.Section.Value.AudionType == Quaneno.Core.FileType.Q
                   && !GlobalRule_NY3B.IsQIO2(step, pin.PinType)
                   && (pin.OutputOption.OutputType.Value == PinOutputType.PushPull || pin.OutputOption.OutputType.Value == PinOutputType.NormalHigh);

                if (valid)  //QIO
                {
                    if (!step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        step.OutputSignal[pin.PinType].List[qioResult.Item2] = new BaseOption<StepOutputSignalType>(qioResult.Item2, true, ChipSeries.NY3MA);
                }
                else //Remove QIO
                {
                    if (step.OutputSignal[pin.PinType].List.ContainsKey(qioResult.Item2))
                        step.OutputSignal[pin.PinType].List.Remove(qioResult.Item2);
                }
            }



            //add qio2
            var qio2Result = OptionFactory.GetQIOSignal_2nd(ChipSeries.NY3MA, pin.PinType);
            if (qio2Result.Item1)
            {
                // Mirrors the QIO test, with IsQIO1 as the exclusion, so the two QIO variants are
                // not offered together on a step.
                bool valid = step.Section.Value.AudionType == Quaneno.Core.FileType.Q                //Q File
                   && !GlobalRule_NY3B.IsQIO1(step, pin.PinType)                                            //QIO1 not enabled
                   && (pin.OutputOption.OutputType.Value == PinOutputType.PushPull || pin.OutputOption.OutputType.Value == PinOutputType.NormalHigh);

                if (valid)  //QIO
                {
                    if (!step.OutputSignal[pin.PinType].List.ContainsKey(qio2Result.Item2))
                        step.OutputSignal[pin.PinType].List[qio2Result.Item2] = new BaseOption<StepOutputSignalType>(qio2Result.Item2, true, ChipSeries.NY3MA);
                }
                else //Remove QIO
                {
                    if (step.OutputSignal[pin.PinType].List.ContainsKey(qio2Result.Item2))
                        step.OutputSignal[pin.PinType].List.Remove(qio2Result.Item2);
                }
            }

            // Removes every key except None, Busy_LowActive and the two QIO signal keys, then
            // sorts the list.
            foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where
                (key => key != StepOutputSignalType.None && key != StepOutputSignalType.Busy_LowActive && key != qioResult.Item2 && key != qio2Result.Item2))
                step.OutputSignal[pin.PinType].List.Remove(key);

            step.OutputSignal[pin.PinType].List.Sort();
        }


        /// <summary>
        /// Builds the output-signal list for pin B1 in the same way as for pin A, but with a single
        /// QIO signal and no check against the other QIO variant.
        /// </summary>
        public static void ModifyOutputSignalList_OKY2(NY3Step step, NY3Pin pin)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath == true)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }
            if (pin.OutputSignalEnabled == false || step.Section.Value == null)
            {
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None))
                    step.OutputSignal[pin.PinType].List.Remove(key);
                return;
            }

            //add Busy_LowActive
            if (!step.OutputSignal[pin.PinType].List.ContainsKey(StepOutputSignalType.Busy_LowActive))
                step.OutputSignal[pin.PinType].List[StepOutputSignalType.Busy_LowActive] = new BaseOption<StepOutputSignalType>(StepOutputSignalType.Busy_LowActive, true, ChipSeries.NY3MA);

            //add qio
            var result = OptionFactory.GetQIOSignal(ChipSeries.NY3MA, pin.PinType);
            if (result.Item1)
            {
                bool valid = step.Section.Value.AudionType == Quaneno.Core.FileType.Q
                   && (pin.OutputOption.OutputType.Value == PinOutputType.PushPull || pin.OutputOption.OutputType.Value == PinOutputType.NormalHigh);

                if (valid)  //QIO
                {
                    if (!step.OutputSignal[pin.PinType].List.ContainsKey(result.Item2))
                        step.OutputSignal[pin.PinType].List[result.Item2] = new BaseOption<StepOutputSignalType>(result.Item2, true, ChipSeries.NY3MA);
                }
                else //Remove QIO
                {
                    if (step.OutputSignal[pin.PinType].List.ContainsKey(result.Item2))
                        step.OutputSignal[pin.PinType].List.Remove(result.Item2);
                }
            }

            //remove other qio
            foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None && key != StepOutputSignalType.Busy_LowActive && key != result.Item2))
                step.OutputSignal[pin.PinType].List.Remove(key);

            step.OutputSignal[pin.PinType].List.Sort();
        }

        #region Encoding
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            // Locking the section keeps this size calculation from overlapping
            // Encode_Finally_Rule's update, which takes a lock on the same object.
            lock (section)
            {
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            // A section can be referenced from either page, so both pages are rebuilt.
            ModifyStepOutputSignal(project.Sentences, section, project.Chip.ICSeries, project.Pins);
            ModifyStepOutputSignal(project.Sentences_Page2, section, project.Chip.ICSeries, project.Pins);
        }

        /// <summary>
        /// Finishes an encode. Under the section lock it stores the encoder's sample, EV and OTP
        /// data, file type, sample rate and alignment count, records the QIO type, and reloads the
        /// section using the file's last write time. After the lock is released, ROM size is
        /// recomputed and step output signals are rebuilt; QIO availability depends on the
        /// section's audio type.
        /// </summary>
        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, Quaneno.Audio.Encode.NY3.NY3EncodingResult result, bool isChangePlaySpeed, Quaneno.Audio.Encode.NY3.QIoType qio)
        {
            lock (section)
            {
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType,
                                         result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                section.QIO = qio;
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));

                // Play speed is derived only when a positive sample rate was stored and the caller
                // asked for a speed change.
                if (section.SampleRate > 0 & isChangePlaySpeed)
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3MA, section.SampleRate);
            }
            CalculateRomSize(project, section);
            ModifyStepOutputSignal(project, section);
        }


        /// <summary>
        /// Takes nested locks in a fixed order: table, step, step section, section value, then
        /// signal list. Only steps whose section is this exact instance, compared by reference, are
        /// rebuilt.
        /// </summary>
        static void ModifyStepOutputSignal(Option_Sentence sentences, NY3Section section, ChipSeries series, PinsCollection pins)
        {
            foreach (Quaneno.Bin.Core.Options.StepTableType table in sentences.Items.Keys)
            {
                lock (sentences[table])
                {
                    foreach (var step in sentences[table])
                    {
                        lock (step)
                        {
                            lock (step.Section)
                            {
                                if (step.Section.Value != null)
                                {
                                    lock (step.Section.Value)
                                    {
                                        if (ReferenceEquals(step.Section.Value, section))
                                        {
                                            // Each pin type found in the step's signals is sent to
                                            // the builder that OutputSignalRule uses for it, and
                                            // ModifyOutputSignal is then applied.
                                            foreach (PinType type in step.OutputSignal.Keys)
                                            {
                                                lock (step.OutputSignal[type].List)
                                                {
                                                    switch (type)
                                                    {
                                                        case PinType.A:
                                                            ModifyOutputSignalList_IO3(step, pins[type] as NY3Pin);
                                                            break;
                                                        case PinType.B1:
                                                            ModifyOutputSignalList_OKY2(step, pins[type] as NY3Pin);
                                                            break;
                                                        default:
                                                            GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pins[type] as NY3Pin);
                                                            break;
                                                    }
                                                    GlobalRule_NY3B.ModifyOutputSignal(step, type);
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
        #endregion Encoding

        #region Sentence Tables
        /// <summary>
        /// Page one is usable when PowerOnPlay is Enable or any pin is an input; the IO Enabled
        /// flag is not checked. Nothing changes if the option is not an NY3Option.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            var opt = project.Option as NY3Option;
            if (opt != null)
                project.Sentences.Enabled = new SwitchType[] { opt.PowerOnPlay.Value }.Any(item => item == SwitchType.Enable)
                                        || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.InputMode);
        }

        /// <summary>
        /// The conditional operator binds loosest, so all the ORed tests form its condition. If
        /// PowerOnPlay, PauseResume or TableRandom is Enable, InternalFeedback is not Disable, or
        /// an editable pin is an input, page two follows ModeSwitch; otherwise it is disabled. For
        /// example, PowerOnPlay Enable with ModeSwitch Disable gives false.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project)
        {
            var opt = project.Option as NY3Option;
            if (opt != null)
                project.Sentences_Page2.Enabled = new SwitchType[] { opt.PowerOnPlay.Value, opt.PauseResume.Value, opt.TableRandom.Value }.Any(item => item == SwitchType.Enable)
                                               || opt.InternalFeedback.Value != InternalFeedbackType.Disable
                                               || project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.InputMode) ? opt.ModeSwitch.Value == SwitchType.Enable
                                               : false;
        }
        #endregion
    }
}
