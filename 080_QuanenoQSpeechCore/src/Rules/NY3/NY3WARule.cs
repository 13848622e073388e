/*
 * Static rules for an NY3 project's settings. Most rules set a setting's Enabled flag from other
 * options or pin values, and when the setting is disabled they force its Value to a fixed default,
 * so a hidden setting never keeps a stale choice. Several rules read flags that other rules have
 * just computed, so calling order matters: the debounce and trigger-mode rules must run before
 * their second-page counterparts, and the trigger-function rule must run before the reset rule.
 * After encoding, the encoding-result handler writes the result into the section under a lock,
 * recomputes ROM size, and refreshes the output signals of every step on both pages that uses that
 * section.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Every member is static. Methods that take a project cast project.Option directly to
    /// NY3Option, except GetQIOType, Reset_ROMSize and the two sentence rules, which use 'as' and
    /// skip work when the option has another type.
    /// </summary>
    class NY3WARule
    {
        /// <summary>
        /// A single lookup shared by all projects. Only Reset_ROMSize reads it, keyed by encode
        /// type and chip value.
        /// </summary>
        private static readonly RomSizeCollection_NY3WA ROMS = new RomSizeCollection_NY3WA();

        /// <summary>
        /// Starts from the NY3MA pin list. It drops N1 when ModeSwitch is OFF and N0 when
        /// PauseResume is OFF, then keeps only pins set to Input with UH at L and RI at Off.
        /// Example: PauseResume ON and only N2 passing the pin check gives a key list of {N2}, and
        /// N2 becomes the key.
        /// </summary>
        public static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            PinType[] allPins = OptionFactory.GetList<PinType>(ChipSeries.NY3MA, ItemType.Pins);
            List<PinType> validPins = new List<PinType>(allPins);

            NY3Option option = (NY3Option)project.Option;
            if (option.ModeSwitch.Value == SwitchType.OFF)
                validPins.Remove(PinType.N1);
            if (option.PauseResume.Value == SwitchType.OFF)
                validPins.Remove(PinType.N0);

            // Walks backwards so that RemoveAt(i) does not shift entries that have not been
            // visited yet.
            for (int i = validPins.Count - 1; i >= 0; i--)
            {
                NY3Pin pin = (NY3Pin)project.Pins[validPins[i]];
                if (pin.IO.Value != PinIoModeType.Input || pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.L || pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.Off)
                    validPins.RemoveAt(i);
            }

            // Requires PauseResume ON and at least one candidate pin, so validPins[0] below is
            // never read from an empty list.
            option.ToggleOnOff.Enabled = (option.PauseResume.Value == SwitchType.ON && validPins.Count > 0);
            if (option.ToggleOnOff.Enabled)
            {
                // Loops over every chip pin rather than only the candidates, so that key entries
                // for pins that no longer qualify are removed as well as new ones added.
                foreach (PinType pt in allPins)
                {
                    if (validPins.Contains(pt) && !option.ToggleOnOff.Key.List.ContainsKey(pt))
                    {
                        option.ToggleOnOff.Key.List[pt] = new BaseOption<PinType>(pt, true, ChipSeries.NY3MA);
                    }

                    if (!validPins.Contains(pt) && option.ToggleOnOff.Key.List.ContainsKey(pt))
                    {
                        option.ToggleOnOff.Key.List.Remove(pt);
                    }
                }

                // New entries are appended at the end of the dictionary, so the list is re-sorted
                // into the chip's pin order.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3MA, ItemType.Pins));

                // If the selected key pin dropped out, the first remaining candidate is chosen.
                if (!validPins.Contains(option.ToggleOnOff.Key.Value))
                    option.ToggleOnOff.Key.Value = validPins[0];
            }
            else
            {
                // Forcing ON also makes OPTION_ToggleKeyRule disable the key selection on its next
                // run.
                option.ToggleOnOff.Value = SwitchType.ON;
            }
        }

        /// <summary>
        /// Reads ToggleOnOff.Value, so it should run after OPTION_ToggleOnOffRule.
        /// </summary>
        public static void OPTION_ToggleKeyRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            option.ToggleOnOff.Key.Enabled = (option.ToggleOnOff.Value == SwitchType.OFF);
        }

        /// <summary>
        /// PowerOnLoop can be chosen only while PowerOnPlay is OFF. Otherwise it is pinned to ON.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = (option.PowerOnPlay.Value == SwitchType.OFF);
            if (!option.PowerOnLoop.Enabled)
                option.PowerOnLoop.Value = SwitchType.ON;
        }

        /// <summary>
        /// Same gating as PowerOnLoop: it depends only on PowerOnPlay being OFF.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            option.POPInterrupt.Enabled = (option.PowerOnPlay.Value == SwitchType.OFF);
            if (!option.POPInterrupt.Enabled)
                option.POPInterrupt.Value = SwitchType.ON;
        }

        /// <summary>
        /// The second-page variant also needs ModeSwitch OFF, the same condition that enables page
        /// 2 in Sentence2ndRule.
        /// </summary>
        public static void OPTION_POPInterrupt_2ndRule(NY3Option option)
        {
            option.POPInterrupt_2nd.Enabled = (option.ModeSwitch.Value == SwitchType.OFF && option.PowerOnPlay.Value == SwitchType.OFF);
            if (!option.POPInterrupt_2nd.Enabled)
                option.POPInterrupt_2nd.Value = SwitchType.ON;
        }

        /// <summary>
        /// Only BIT5 encoding allows ModeSwitch. Any other encode type forces it ON, which turns
        /// off every second-page setting in this class, since those all require ModeSwitch OFF.
        /// </summary>
        public static void OPTION_ModeSwitch(NY3Option option)
        {
            option.ModeSwitch.Enabled = (option.EncodeType.Value == AudioEncodeType.BIT5);
            if (!option.ModeSwitch.Enabled)
                option.ModeSwitch.Value = SwitchType.ON;
        }

        /// <summary>
        /// Refreshes the N1 pin after a ModeSwitch change. The IO enable is computed first. Trigger
        /// modes and ranges are updated only while N1 is an input, with the first-page trigger rule
        /// ahead of the second-page rule, which copies its flags.
        /// </summary>
        public static void OPTION_ModeSwitchKeyRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            NY3Pin pin = (NY3Pin)project.Pins[PinType.N1];

            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);

                SentenceRangeRule(pin, project);
            }

            // PIN_IOModeRule has already disabled N1's IO choice in this case, so the user cannot
            // change it back.
            if (option.ModeSwitch.Value == SwitchType.OFF)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// This gate is the reverse of the others: LVR is selectable only while PowerOnPlay is ON,
        /// and it is forced OFF otherwise.
        /// </summary>
        public static void OPTION_LVRRule(NY3Option option)
        {
            option.LVR.Enabled = (option.PowerOnPlay.Value == SwitchType.ON);
            if (!option.LVR.Enabled)
                option.LVR.Value = SwitchType.OFF;
        }

        /// <summary>
        /// The result starts true only when InternalFeedback is OFF. Any of N0, N1 or N2 with
        /// first-page debounce Off clears it, and so does second-page debounce Off while ModeSwitch
        /// is OFF. Example: N2 with 15ms on page 1 but Off on page 2, and ModeSwitch OFF, gives a
        /// disabled AntiNoise forced to ON.
        /// </summary>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            bool enabled = (option.InternalFeedback.Value == InternalFeedbackType.OFF);

            //要啟用防噪功能，兩頁的按鍵都必須要有消除彈跳
            foreach (NY3Pin pin in project.Pins.Where(kvp => kvp.Key == PinType.N0 || kvp.Key == PinType.N1 || kvp.Key == PinType.N2).Select(kvp => (NY3Pin)kvp.Value))
            {
                if (pin.InputOption.Debounce.Value == DebounceType.Off)
                {
                    enabled = false;
                    break;
                }

                if (option.ModeSwitch.Value == SwitchType.OFF && pin.InputOption_2nd.Debounce.Value == DebounceType.Off)
                {
                    enabled = false;
                    break;
                }
            }

            option.AntiNoise.Enabled = enabled;
            if (!option.AntiNoise.Enabled)
                option.AntiNoise.Value = SwitchType.ON;
        }

        /// <summary>
        /// This and the next two rules share one gate: the setting is available only with BIT5
        /// encoding.
        /// </summary>
        public static void OPTION_TableRandom(NY3Option option)
        {
            option.TableRandom.Enabled = (option.EncodeType.Value == AudioEncodeType.BIT5);
            if (!option.TableRandom.Enabled)
                option.TableRandom.Value = SwitchType.ON;
        }

        public static void OPTION_2KeyPriority(NY3Option option)
        {
            option.KeyPriority.Enabled = (option.EncodeType.Value == AudioEncodeType.BIT5);
            // The fallback priority when encoding is not BIT5.
            if (!option.KeyPriority.Enabled)
                option.KeyPriority.Value = KeyPriorityType.下降觸發;
        }

        public static void OPTION_PauseResume(NY3Option option)
        {
            option.PauseResume.Enabled = (option.EncodeType.Value == AudioEncodeType.BIT5);
            if (!option.PauseResume.Enabled)
                option.PauseResume.Value = SwitchType.ON;
        }

        /// <summary>
        /// Only Enabled is computed here; the IO value is left as it is. Each clause blocks one
        /// case: N1 when ModeSwitch is OFF, and N0 when PauseResume is OFF, TableRandom is OFF or
        /// InternalFeedback is ON. Every other pin type stays selectable.
        /// </summary>
        public static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinIoModeType> io = pin.IO;
            io.Enabled = (pin.PinType != PinType.N1 || option.ModeSwitch.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.PauseResume.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.TableRandom.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.InternalFeedback.Value != InternalFeedbackType.ON);
        }

        /// <summary>
        /// N0 can never pick CMOS or H, whatever its IO mode. A disabled output type still falls
        /// back to CMOS.
        /// </summary>
        public static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            pin.OutputOption.OutputType.Enabled = (pin.IO.Value == PinIoModeType.Output);
            pin.OutputOption.OutputType.List[PinOutputType.CMOS].Enabled = (pin.PinType != PinType.N0);
            pin.OutputOption.OutputType.List[PinOutputType.H].Enabled = (pin.PinType != PinType.N0);
            if (!pin.OutputOption.OutputType.Enabled)
                pin.OutputOption.OutputType.Value = PinOutputType.CMOS;
        }

        /// <summary>
        /// Input pins may pick an input type, except N0 while TableRandom is OFF. Disabled pins
        /// return to 音軌1及2.
        /// </summary>
        public static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.InputType.Enabled = (pin.IO.Value == PinIoModeType.Input && (pin.PinType != PinType.N0 || option.TableRandom.Value != SwitchType.OFF));

            if (!pin.InputOption.InputType.Enabled)
                pin.InputOption.InputType.Value = PinInputType.音軌1及2;
        }

        /// <summary>
        /// N0, N1 and N3 accept sink current with six output types; N2 and N5 only with PWM or LED.
        /// For any other pin type the Enabled flag is not changed here. The bool '&amp;' gives the
        /// same result as '&amp;&amp;'. Example: N2 as an Output with ETO leaves sink current
        /// disabled and OFF.
        /// </summary>
        public static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            if (pin.PinType == PinType.N1 || pin.PinType == PinType.N3 || pin.PinType == PinType.N0)
            {
                bool outputTypeEnabled = pin.OutputOption.OutputType.Value == PinOutputType.PWM || pin.OutputOption.OutputType.Value == PinOutputType.LED
                        || pin.OutputOption.OutputType.Value == PinOutputType.ETO
                        || pin.OutputOption.OutputType.Value == PinOutputType.ETOIO2 || pin.OutputOption.OutputType.Value == PinOutputType.ETOIO6 ||
                        pin.OutputOption.OutputType.Value == PinOutputType.TYPE98;
                pin.OutputOption.SinkCurrent.Enabled =
                    (pin.IO.Value == PinIoModeType.Output &
                    outputTypeEnabled);
            }

            if (pin.PinType == PinType.N2 || pin.PinType == PinType.N5)
            {
                bool outputTypeEnabled = pin.OutputOption.OutputType.Value == PinOutputType.PWM || pin.OutputOption.OutputType.Value == PinOutputType.LED;
                pin.OutputOption.SinkCurrent.Enabled =
                    (pin.IO.Value == PinIoModeType.Output &
                    outputTypeEnabled);
            }

            if (!pin.OutputOption.SinkCurrent.Enabled)
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType.OFF;
        }

        /// <summary>
        /// The fallback differs by case. N0 blocked by TableRandom OFF becomes OneTime, while any
        /// other disabled pin, such as an output pin, becomes Retrigger.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerFunction.Enabled = (pin.IO.Value == PinIoModeType.Input && (pin.PinType != PinType.N0 || option.TableRandom.Value != SwitchType.OFF));

            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                if (pin.PinType == PinType.N0 && option.TableRandom.Value == SwitchType.OFF)
                    pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.OneTime;
                else
                    pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Retrigger;
            }
        }

        /// <summary>
        /// Debounce follows IO mode only; non-input pins get _15ms.
        /// </summary>
        public static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.Debounce.Enabled = (pin.IO.Value == PinIoModeType.Input);
            if (!pin.InputOption.Debounce.Enabled)
                pin.InputOption.Debounce.Value = DebounceType._15ms;
        }

        /// <summary>
        /// Reads the first-page Debounce.Enabled, so PIN_DebounceRule must run first for the same
        /// pin.
        /// </summary>
        public static void PIN_Debounce_2ndRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption_2nd.Debounce.Enabled = (option.ModeSwitch.Value == SwitchType.OFF && pin.InputOption.Debounce.Enabled);
            if (!pin.InputOption_2nd.Debounce.Enabled)
                pin.InputOption_2nd.Debounce.Value = DebounceType._15ms;
        }

        /// <summary>
        /// All three sub-settings need an input pin that is not N1 locked by ModeSwitch OFF. UH and
        /// RI also exclude N0 when PauseResume is OFF, and UH also excludes N0 when
        /// InternalFeedback is ON. The UH and RI defaults L and Off are the values
        /// OPTION_ToggleOnOffRule requires of a toggle candidate.
        /// </summary>
        public static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            //邊緣
            pin.InputOption.TriggerMode.EL.Enabled = (pin.IO.Value == PinIoModeType.Input &&
                (pin.PinType != PinType.N1 || option.ModeSwitch.Value != SwitchType.OFF));
            if (!pin.InputOption.TriggerMode.EL.Enabled)
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.H;

            //電位
            pin.InputOption.TriggerMode.UH.Enabled = (pin.IO.Value == PinIoModeType.Input &&
                (pin.PinType != PinType.N1 || option.ModeSwitch.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.PauseResume.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.InternalFeedback.Value != InternalFeedbackType.ON));
            if (!pin.InputOption.TriggerMode.UH.Enabled)
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.L;

            //截止
            pin.InputOption.TriggerMode.RI.Enabled = (pin.IO.Value == PinIoModeType.Input &&
                (pin.PinType != PinType.N1 || option.ModeSwitch.Value != SwitchType.OFF) &&
                (pin.PinType != PinType.N0 || option.PauseResume.Value != SwitchType.OFF));
            if (!pin.InputOption.TriggerMode.RI.Enabled)
                pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Off;
        }

        /// <summary>
        /// Each second-page flag is the first-page flag gated by ModeSwitch OFF, so
        /// PIN_TriggerModeRule must run first.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(NY3Pin pin, NY3Option option)
        {
            //邊緣
            pin.InputOption_2nd.TriggerMode.EL.Enabled = (option.ModeSwitch.Value == SwitchType.OFF && pin.InputOption.TriggerMode.EL.Enabled);
            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled)
                pin.InputOption_2nd.TriggerMode.EL.Value = PinTriggerMode1.H;

            //電位
            pin.InputOption_2nd.TriggerMode.UH.Enabled = (option.ModeSwitch.Value == SwitchType.OFF && pin.InputOption.TriggerMode.UH.Enabled);
            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled)
                pin.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.L;

            //截止
            pin.InputOption_2nd.TriggerMode.RI.Enabled = (option.ModeSwitch.Value == SwitchType.OFF && pin.InputOption.TriggerMode.RI.Enabled);
            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled)
                pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Off;
        }

        /// <summary>
        /// Applies only to N0. Reset is selectable when N0 is an input using Retrigger, and not
        /// when N2 is an Output while N1 is also an Output or ModeSwitch is OFF. It reads
        /// TriggerFunction.Value, so it belongs after PIN_TriggerFunctionRule.
        /// </summary>
        public static void PIN_ResetOnOffRule(NY3Pin pin, QSpeechProject project)
        {
            if (pin.PinType != PinType.N0)
                return;

            NY3Option option = (NY3Option)project.Option;

            bool ky2Enabled = (project.Pins[PinType.N2].IO.Value == PinIoModeType.Output && (project.Pins[PinType.N1].IO.Value == PinIoModeType.Output || option.ModeSwitch.Value == SwitchType.OFF));

            pin.InputOption.Reset.Enabled =
                (pin.IO.Value == PinIoModeType.Input &&
                     !ky2Enabled && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Retrigger);

            if (!pin.InputOption.Reset.Enabled)
                pin.InputOption.Reset.Value = OKYResetSwitch.ON;
        }

        /// <summary>
        /// Each page's power-on sentence is enabled first and then clamped against the sentence
        /// count of its own page.
        /// </summary>
        public static void POPRangeRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            project.Sentences.POPSentence.Enabled = (option.PowerOnPlay.Value == SwitchType.OFF);
            SentenceRangeRule(project.Sentences.POPSentence, project.Sentences);

            project.Sentences_Page2.POPSentence.Enabled = (project.Sentences.POPSentence.Enabled && option.ModeSwitch.Value == SwitchType.OFF);
            SentenceRangeRule(project.Sentences_Page2.POPSentence, project.Sentences_Page2);
        }

        /// <summary>
        /// Ranges are enabled for input pins, except N1 while ModeSwitch is OFF. Range_2nd also
        /// needs ModeSwitch OFF. Each range is clamped to its own page's table.
        /// </summary>
        public static void SentenceRangeRule(NY3Pin pin, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            bool rangeAllowed = (option.ModeSwitch.Value != SwitchType.OFF || pin.PinType != PinType.N1);
            pin.Range.Enabled = (pin.IO.Value == PinIoModeType.Input & rangeAllowed);
            SentenceRangeRule(pin.Range, project.Sentences);

            pin.Range_2nd.Enabled = (pin.Range.Enabled && option.ModeSwitch.Value == SwitchType.OFF);
            SentenceRangeRule(pin.Range_2nd, project.Sentences_Page2);
        }

        /// <summary>
        /// Only table 0x0000's count is used. Example: with 3 sentences, a value of 3 becomes -1
        /// and 2 stays. With 0 sentences, any value of 0 or more becomes -1, and negative values
        /// are left alone.
        /// </summary>
        public static void SentenceRangeRule(RuleOption_SentenceRange<int> range, Option_Sentence sentence)
        {
            if (range.Value >= sentence[StepTableType._0x0000].SentenceCount)
                range.Value = -1;
        }

        /// <summary>
        /// Page 1's table 0x0000 is used when N0, N1 or N2 is an input or PowerOnPlay is OFF. Page
        /// 2 also needs ModeSwitch OFF. The total ROM size is then recomputed.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            Dictionary<PinType, NY3Pin> pins = project.Pins.ToDictionary(pin => (PinType)pin.Key, pin => (NY3Pin)pin.Value);

            project.Sentences[StepTableType._0x0000].Enabled = (pins[PinType.N0].IO.Value == PinIoModeType.Input || pins[PinType.N1].IO.Value == PinIoModeType.Input || pins[PinType.N2].IO.Value == PinIoModeType.Input || option.PowerOnPlay.Value == SwitchType.OFF);
            project.Sentences_Page2[StepTableType._0x0000].Enabled = (option.ModeSwitch.Value == SwitchType.OFF && project.Sentences[StepTableType._0x0000].Enabled);

            project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Checks only the N1 and N2 output signals of a step, using GlobalRule_NY3B.IsQIO2.
        /// </summary>
        private static bool IsSecondQIO(NY3Step step)
        {
            if (GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.N1].Value))
                return true;

            if (GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.N2].Value))
                return true;

            return false;
        }

        /// <summary>
        /// Flattens the enabled step tables into their steps; Any stops at the first matching step.
        /// </summary>
        private static bool IsSecondQIO(Option_Sentence sentences)
        {
            return sentences.Items.Where(kvp => kvp.Value.Enabled)
                .SelectMany(kvp => kvp.Value)
                .Any(IsSecondQIO);
        }

        /// <summary>
        /// BIT3 always yields NONE. Otherwise IO2 is returned when any step in an enabled table on
        /// either page uses such a signal. With a non-NY3 option the BIT3 check is skipped and the
        /// scan still runs.
        /// </summary>
        public static Quaneno.Audio.Encode.NY3.QIoType GetQIOType(QSpeechProject project)
        {
            NY3Option op = project.Option as NY3Option;
            if (op != null && op.EncodeType.Value == AudioEncodeType.BIT3)
                return QIoType.NONE;

            if (IsSecondQIO(project.Sentences) || IsSecondQIO(project.Sentences_Page2))
                return QIoType.IO2;

            return QIoType.NONE;
        }

        /// <summary>
        /// A pin's signal is usable when it is an Output, or when it is N0 with InternalFeedback
        /// ON. The Where clause does not depend on the step, so for N3 and N5 the loop runs zero
        /// times, although OutputSignalEnabled is still set. Tables are walked whether or not they
        /// are enabled.
        /// </summary>
        public static void OutputSignalRule(Option_Sentence sentence, NY3Option option, NY3Pin pin, QSpeechProject project)
        {
            bool pinEnabled = (pin.IO.Value == PinIoModeType.Output || (pin.PinType == PinType.N0 && option.InternalFeedback.Value == InternalFeedbackType.ON));

            pin.OutputSignalEnabled = pinEnabled;

            foreach (NY3Step step in sentence.Items.Keys
                .SelectMany(table => sentence[table], (table, step) => new { table, step })
                .Where(e => pin.PinType != PinType.N3 && pin.PinType != PinType.N5)
                .Select(e => e.step))
            {
                // The order is: rebuild the choice list, clear values invalid for the audio (only
                // when RuleEnable is set), then apply enable and reset.
                ModifyStepOutputSignalList(option, step, pin);

                if (project.RuleEnable)
                    ModifyOutputSignal(step, pin.PinType, option.EncodeType.Value);

                STEP_OutputSignalRule(step, pin, option);
            }
        }

        /// <summary>
        /// BIT3 builds the list with the NY3CB variant. Any other encode type uses the NY3DB
        /// variant. N3 and N5 are skipped, matching OutputSignalRule.
        /// </summary>
        public static void ModifyStepOutputSignalList(NY3Option option, NY3Step step, IPin pin)
        {
            if (pin.PinType == PinType.N3 || pin.PinType == PinType.N5)
                return;

            if (option.EncodeType.Value == AudioEncodeType.BIT3)
            {
                GlobalRule_NY3B.ModifyOutputSignalList_1(ChipSeries.NY3CB, step, (NY3Pin)pin);
            }
            else//BIT5
            {
                GlobalRule_NY3B.ModifyOutputSignalList_2(ChipSeries.NY3DB, step, (NY3Pin)pin);
            }
        }

        /// <summary>
        /// There are three cases. A step without a section gets None. A section whose audio type is
        /// not BIT5 loses any QIOItems value. BIT5 audio under BIT3 encoding loses only QIO4 to
        /// QIO7. Example: BIT5 audio with BIT5 encoding keeps QIO6.
        /// </summary>
        public static void ModifyOutputSignal(NY3Step step, PinType type, AudioEncodeType encodeType)
        {
            if (step.Section.Value == null)
            {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else if (step.Section.Value.AudionType != Quaneno.Core.FileType.BIT5)
            {
                //判斷當前語音為BIT2編碼時
                //IO為QIO時，設定為未使用
                if (GlobalRule_NY3B.QIOItems.Any(item => (item == step.OutputSignal[type].Value)))
                    step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else
            {
                //判斷當編碼設定為3Bit時，
                //IO為QIO-BIT3時，設定為未使用
                if(encodeType == AudioEncodeType.BIT3 && 
                    (new StepOutputSignalType[] { StepOutputSignalType.QIO4, StepOutputSignalType.QIO5, StepOutputSignalType.QIO6, StepOutputSignalType.QIO7})
                    .Any(item => (item == step.OutputSignal[type].Value)))
                    step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
        }

        /// <summary>
        /// Copies pin.OutputSignalEnabled, so OutputSignalRule must set that first. A step on a
        /// virtual-path section is disabled but keeps its value; any other disabled step is reset
        /// to None.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step, NY3Pin pin, NY3Option option)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
            }
            else if (!step.OutputSignal[pin.PinType].Enabled)
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
        }

        /// <summary>
        /// Only table 0x0000 of each page is affected. Page 2 also needs ModeSwitch OFF.
        /// StepInvertRule copies these flags down to the steps.
        /// </summary>
        public static void InvertRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            project.Sentences[StepTableType._0x0000].InvertEnabled = (option.EncodeType.Value == AudioEncodeType.BIT5);
            project.Sentences_Page2[StepTableType._0x0000].InvertEnabled = (option.EncodeType.Value == AudioEncodeType.BIT5 && option.ModeSwitch.Value == SwitchType.OFF);
        }

        /// <summary>
        /// Every step takes the table's flag, and a disabled step loses its invert setting.
        /// </summary>
        public static void StepInvertRule(NY3StepTable stepTable)
        {
            foreach (NY3Step step in stepTable)
            {
                step.Invert.Enabled = stepTable.InvertEnabled;
                if (!step.Invert.Enabled)
                    step.Invert.Value = StepInvertType.None;
            }
        }

        /// <summary>
        /// 句子數減少後還原下拉選單
        /// </summary>
        /// <param name="range"></param>
        /// <param name="index"></param>
        /// <param name="sentenceCount"></param>
        public static void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount)
        {
            // When the count does not exceed index, the list becomes 0..count-1, and a disabled
            // range whose value is gone takes the last entry. Example: count 3, index 5, list {5}
            // becomes {0,1,2} and value 2. With count 0 the value becomes -1. Otherwise the list
            // is cut to just index.
            if (sentenceCount < index + 1)
            {
                for (int i = 0; i < sentenceCount; i++)
                    if (!range.SentenceList.Contains(i))
                        range.SentenceList.Add(i);

                // The walk runs backwards so that removals do not skip entries.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] >= sentenceCount)
                        range.SentenceList.RemoveAt(i);

                if (!range.Enabled && !range.SentenceList.Contains(range.Value))
                    range.Value = range.SentenceList.Count - 1;
            }
            else
            {
                if (!range.SentenceList.Contains(index))
                    range.SentenceList.Add(index);

                // A disabled range follows index. An enabled range keeps its value even if the
                // trimming below removes it from the list.
                if (!range.Enabled)
                    range.Value = index;

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);
            }
        }

        /// <summary>
        /// RomSize and RomSize_OTP get the lookup with true, and RomSize_OTP_Byte gets it with
        /// false. Projects without an NY3Option keep their sizes.
        /// </summary>
        public static void Reset_ROMSize(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (option != null)
            {
                project.Chip.RomSize = project.Chip.RomSize_OTP = ROMS.GetROMSize(
                option.EncodeType.Value, project.Chip.Value, true);

                project.Chip.RomSize_OTP_Byte = ROMS.GetROMSize(
                option.EncodeType.Value, project.Chip.Value, false);
            }
        }

        /// <summary>
        /// The section's voice size is recomputed before the project total, both while holding the
        /// section's lock.
        /// </summary>
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            lock(section)
            {
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            ModifyStepOutputSignal(project.Sentences, section, (NY3Option)project.Option, project.Pins);
            ModifyStepOutputSignal(project.Sentences_Page2, section, (NY3Option)project.Option, project.Pins);
        }

        /// <summary>
        /// The encoded data, QIO and encode type are stored, and the section is reloaded with the
        /// source file's write time, all under the section lock. Play speed is re-derived for NY3WA
        /// only when the sample rate is positive and isChangePlaySpeed is set.
        /// </summary>
        internal static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, Audio.Encode.NY3.NY3EncodingResult result, bool isChangePlaySpeed, QIoType qio, AudioEncodeType audioEncodeType)
        {
            lock(section)
            {
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                section.QIO = qio;
                section.EncdoeType = audioEncodeType;
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                if (section.SampleRate > 0 & isChangePlaySpeed)
                {
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3WA, section.SampleRate);
                }
            }

            //编码完成后重新计算ROM SIZE
            CalculateRomSize(project, section);
            // Runs after the lock is released. ModifyStepOutputSignal takes its own locks, with
            // the section lock last.
            ModifyStepOutputSignal(project, section);
        }

        /// <summary>
        /// Locks are nested in the order table, step, step.Section, section value, then
        /// output-signal list. Only steps that reference the encoded section change. Unlike
        /// OutputSignalRule, the value cleanup here runs without checking RuleEnable.
        /// </summary>
        private static void ModifyStepOutputSignal(Option_Sentence sentences, NY3Section section, NY3Option option, PinsCollection pins)
        {
            foreach (StepTableType table in sentences.Items.Keys)
            {
                lock (sentences[table])
                    foreach (NY3Step step in sentences[table])
                    {
                        lock (step)
                        {
                            lock (step.Section)
                            {
                                if (step.Section.Value != null)
                                {
                                    lock (step.Section.Value)
                                    {
                                        if (step.Section.Value == section)
                                        {
                                            // Each output-signal key other than N3 and N5 is
                                            // looked up in pins, so every such key must exist
                                            // there.
                                            foreach (PinType type in step.OutputSignal.Keys)
                                            {
                                                switch (type)
                                                {
                                                    case PinType.N3:
                                                    case PinType.N5:
                                                        break;
                                                    default:
                                                        lock (step.OutputSignal[type].List)
                                                        {
                                                            ModifyStepOutputSignalList(option, step, pins[type]);
                                                            ModifyOutputSignal(step, type, option.EncodeType.Value);
                                                        }
                                                        break;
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
        /// <summary>
        /// Page 1 is used when PowerOnPlay is OFF or any pin is an input.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (option != null)
                project.Sentences.Enabled =
                    new SwitchType[] { option.PowerOnPlay.Value }.Any(item => (item == SwitchType.OFF))
                    || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
        }
        /// <summary>
        /// Page 2 always needs ModeSwitch OFF, plus one of these: PowerOnPlay, PauseResume or
        /// TableRandom OFF; InternalFeedback not OFF; or an input pin whose IO choice is enabled.
        /// Because of the last case it should run after PIN_IOModeRule.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (option != null)
                project.Sentences_Page2.Enabled =
                    (new SwitchType[] { option.PowerOnPlay.Value, option.PauseResume.Value, option.TableRandom.Value }.Any(item => (item == SwitchType.OFF)) ||
                    option.InternalFeedback.Value != InternalFeedbackType.OFF ||
                    project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.Input)) &&
                    option.ModeSwitch.Value == SwitchType.OFF;
        }
    }
}
