/*
 * Keeps a project's NY3Option, pins and sentence tables consistent with one another. It recomputes
 * which choices are available and forces disallowed ones back to fixed fallbacks. Most rules set
 * an Enabled flag from other option values and pin states, then overwrite Value when the flag is
 * false. For pin-list options they also rebuild the selectable key list and move the current key
 * to the first allowed pin. Option rules call pin rules for the pins they claim, and sentence
 * rules read pin ranges, so results depend on the order in which callers run the rules. Encoding
 * results are written into a section under a lock, and then ROM sizes and step output signals are
 * refreshed.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Holds no instance state: every method is static and mutates the project, option, pin or
    /// section passed to it, and the only field is the shared ROMS instance at the end.
    /// </summary>
    class NY3DBRule
    {
        #region QSpeechProject

        #region Option

        /// <summary>
        /// Decides whether ToggleOnOff can be used and which pins may serve as its key. Candidates
        /// start as the enabled NY3DB pins. Pins occupied by any feature that is On are removed,
        /// and so are pins that are not plain inputs with a Released UH and a Level RI trigger. For
        /// example, with OneWire On, IO0 and IO5 drop out. If only those two were candidates, the
        /// list is empty, so ToggleOnOff is disabled and forced Off.
        /// </summary>
        public static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            // The candidate list starts from the chip's full pin list, filtered to pins that exist
            // in project.Pins and are enabled, so pins missing from the project never become keys.
            var pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins);
            var enabledInputPins = new List<PinType>(pinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            var option = (NY3Option)project.Option;
            var list = new List<Tuple<SwitchType, PinType[]>>();
            // Each tuple pairs a feature switch with the pins that feature occupies while it is
            // On; a feature that is Off leaves its pins available.
            list.Add(Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }));
            list.Add(Tuple.Create(option.ModeSwitch.Value, new PinType[] { option.ModeSwitch.Key.Value }));
            list.Add(Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }));
            // PauseResume always occupies IO0_ModeSwitch, independent of any key setting.
            list.Add(Tuple.Create<SwitchType, PinType[]>(option.PauseResume.Value, new PinType[] { PinType.IO0_ModeSwitch }));
            // OneWire occupies both IO0_ModeSwitch and IO5_OKYSentence at once.
            list.Add(Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }));
            foreach (var item in list.Where(item => item.Item1 == SwitchType.On))
            {
                foreach (var pin in item.Item2)
                {
                    if (enabledInputPins.Contains(pin)) enabledInputPins.Remove(pin);
                }
            }
            // A pin stays a candidate only if it is an Input whose UH trigger is Released and
            // whose RI trigger is Level. ToArray snapshots the pins to drop, so removing them from
            // enabledInputPins inside the loop does not disturb the enumeration.
            foreach (var pin in enabledInputPins.Where(item => project.Pins.ContainsKey(item)).Select(item => project.Pins[item]).OfType<NY3Pin>().Where(pin => pin.IO.Value != PinIoModeType.Input || pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Released || pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.Level).Select(pin => pin.PinType).ToArray())
            {
                enabledInputPins.Remove(pin);
            }
            // PauseResume On disables toggling outright, even when free pins remain.
            option.ToggleOnOff.Enabled = option.PauseResume.Value == SwitchType.Off && enabledInputPins.Count > 0;
            if (option.ToggleOnOff.Enabled)
            {
                foreach (var type in pinTypes)
                {
                    // Adds missing candidates and drops entries that are no longer candidates, so
                    // every chip pin is in the key list exactly when it is a candidate.
                    if (enabledInputPins.Contains(type) && !option.ToggleOnOff.Key.List.ContainsKey(type)) option.ToggleOnOff.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3DB);
                    if (!enabledInputPins.Contains(type) && option.ToggleOnOff.Key.List.ContainsKey(type)) option.ToggleOnOff.Key.List.Remove(type);
                }
                // Reorders the key list to follow the chip's full pin order, so the list is shown
                // in a stable order whatever order entries were added in.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins));
                // enabledInputPins is non-empty here because Enabled required Count > 0, so index
                // 0 always exists; an out-of-list key moves to the first candidate in chip order.
                if (!enabledInputPins.Contains(option.ToggleOnOff.Key.Value)) option.ToggleOnOff.Key.Value = enabledInputPins[0];
            }
            else option.ToggleOnOff.Value = SwitchType.Off;
        }

        /// <summary>
        /// Only the key's selectability follows the switch; the chosen key value is left untouched,
        /// so it survives ToggleOnOff being switched off and on again.
        /// </summary>
        public static void OPTION_ToggleKeyRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            option.ToggleOnOff.Key.Enabled = option.ToggleOnOff.Value == SwitchType.On;
        }

        /// <summary>
        /// KeyPriority is selectable only when every pin in the chip pin list exists and is
        /// enabled. For example, if one of N listed pins is disabled, the counts differ (N versus
        /// N-1), and the value is forced to RestartOnly.
        /// </summary>
        public static void OPTION_TwoKeyPriorityRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var inputPinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins);
            var enabledInputPins = new List<PinType>(inputPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            option.KeyPriority.Enabled = inputPinTypes.Length == enabledInputPins.Count;
            if (!option.KeyPriority.Enabled) option.KeyPriority.Value = KeyPriorityType.RestartOnly;
        }

        /// <summary>
        /// TableRandom is unavailable on any chip for which ChipFactory.IsNY3P065J returns true,
        /// and is then forced Off.
        /// </summary>
        public static void OPTION_TableRandomRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            option.TableRandom.Enabled = !ChipFactory.IsNY3P065J(project.Chip.Value);
            if (!option.TableRandom.Enabled) option.TableRandom.Value = SwitchType.Off;
        }

        /// <summary>
        /// PowerOnLoop is selectable only while PowerOnPlay is On, and falls back to Off otherwise.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            if (!option.PowerOnLoop.Enabled) option.PowerOnLoop.Value = SwitchType.Off;
        }

        /// <summary>
        /// POPInterrupt follows the same PowerOnPlay gate and Off fallback as PowerOnLoop.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            if (!option.POPInterrupt.Enabled) option.POPInterrupt.Value = SwitchType.Off;
        }

        /// <summary>
        /// The second-page interrupt needs both ModeSwitch and PowerOnPlay On; either one Off
        /// forces it Off.
        /// </summary>
        public static void OPTION_POPInterrupt_2ndRule(NY3Option option)
        {
            option.POPInterrupt_2nd.Enabled = option.ModeSwitch.Value == SwitchType.On && option.PowerOnPlay.Value == SwitchType.On;
            if (!option.POPInterrupt_2nd.Enabled) option.POPInterrupt_2nd.Value = SwitchType.Off;
        }

        /// <summary>
        /// Decides whether MotorRecover can be used and which sensor pins may be its input.
        /// Candidates come from the chip's MotorRecover_SeneorInput list, minus the ModeSwitch key
        /// and the SpecialSC key while those features are On. OPTION_SpecialSCRule and
        /// OPTION_ModeSwitchRule in turn exclude the MotorRecover input, so each of these rules
        /// sees the keys as the previously run rules left them.
        /// </summary>
        public static void OPTION_MotorRecoverRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var inputPinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.MotorRecover_SeneorInput);
            var enabledInputPins = new List<PinType>(inputPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            var list = new List<Tuple<PinType, SwitchType>>();
            // Each tuple pairs a pin with the switch of the feature that claims it; only claims
            // whose switch is On are honoured by the filter below.
            list.Add(Tuple.Create(option.ModeSwitch.Key.Value, option.ModeSwitch.Value));
            list.Add(Tuple.Create(option.SpecialSC.Key.Value, option.SpecialSC.Value));
            foreach (var item in list.Where(item => item.Item2 == SwitchType.On))
            {
                if (enabledInputPins.Contains(item.Item1)) enabledInputPins.Remove(item.Item1);
            }
            // Any internal feedback mode other than Disable blocks MotorRecover, just as
            // OPTION_InternalFeedbackRule disables feedback while MotorRecover is On.
            option.MotorRecover.Enabled = enabledInputPins.Count > 0 && option.InternalFeedback.Value == InternalFeedbackType.Disable;
            if (option.MotorRecover.Enabled)
            {
                foreach (var type in inputPinTypes)
                {
                    if (enabledInputPins.Contains(type) && !option.MotorRecover.InputPin.List.ContainsKey(type)) option.MotorRecover.InputPin.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3DB);
                    if (!enabledInputPins.Contains(type) && option.MotorRecover.InputPin.List.ContainsKey(type)) option.MotorRecover.InputPin.List.Remove(type);
                }
                // The input-pin list is sorted against the full chip pin list, not the
                // sensor-input list it was built from.
                option.MotorRecover.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins));
                // Safe to index 0 because Enabled required at least one candidate; a stale input
                // pin is replaced by the first candidate in sensor-list order.
                if (!enabledInputPins.Contains(option.MotorRecover.InputPin.Value)) option.MotorRecover.InputPin.Value = enabledInputPins[0];
            }
            else option.MotorRecover.Value = SwitchType.Off;
        }

        /// <summary>
        /// Applies MotorRecover's claim to its output pin. If that pin is not in project.Pins, the
        /// method returns before updating the OutputPin Enabled flag. Otherwise it forces Output
        /// mode while MotorRecover is On, lets PIN_IOModeRule lock the mode, and then lets
        /// PIN_OutputTypeRule restrict the output types.
        /// </summary>
        public static void OPTION_MotorRecover_MotorOutputRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, option.MotorRecover.OutputPin.Value, out pin))
                return;
            option.MotorRecover.OutputPin.Enabled = option.MotorRecover.Value == SwitchType.On;
            // The mode is written before PIN_IOModeRule and PIN_OutputTypeRule run. Those rules
            // therefore see Output and enable the output-type choice, while the active
            // motor-recover output pin loses every type except CMOS and NMOS_GND.
            if (option.MotorRecover.OutputPin.Enabled) pin.IO.Value = PinIoModeType.Output;
            PIN_IOModeRule(pin, option);
            PIN_OutputTypeRule(pin, project);
        }

        /// <summary>
        /// Runs for a given pin type, which need not be the selected MotorRecover input. When the
        /// pin is currently an input, the full set of input pin rules runs for it.
        /// PIN_OutputTypeRule runs here with IO Input, so it disables the output-type choice and
        /// resets the type to its fallback.
        /// </summary>
        public static void OPTION_MotorRecover_SensorInputRule(QSpeechProject project, PinType type)
        {
            var option = (NY3Option)project.Option;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, type, out pin))
                return;
            option.MotorRecover.InputPin.Enabled = option.MotorRecover.Value == SwitchType.On;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_Debounce_2ndRule(pin, option);
                PIN_InputTypeRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_OutputTypeRule(pin, project);
            }
            // Input is forced only after the sub-rules, and only for the selected input pin. If
            // the pin was Output before this call, the input rules above were skipped, and a later
            // call is needed for them to see the new Input mode.
            if (option.MotorRecover.InputPin.Enabled && option.MotorRecover.InputPin.Value == pin.PinType)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// When MotorRecover is Off, the recover signal is locked and reset to AllEvent.
        /// </summary>
        public static void OPTION_MotorRecover_RecoverSignalRule(NY3Option option)
        {
            option.MotorRecover.Signal.Enabled = option.MotorRecover.Value == SwitchType.On;
            if (!option.MotorRecover.Signal.Enabled) option.MotorRecover.Signal.Value = RecoverSignalType.AllEvent;
        }

        /// <summary>
        /// Decides whether SpecialSC can be used and which pins may be its key. Candidates come
        /// from the chip's SCInput list. The MotorRecover input and ModeSwitch key are removed
        /// while those features are On. IO5 is removed when internal feedback is
        /// EnableWithoutWithSS_External or OKY1Sentence is _128_Direct, because both modes reserve
        /// IO5.
        /// </summary>
        public static void OPTION_SpecialSCRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var inputPinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.SCInput);
            var enabledPinTypes = new List<PinType>(inputPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            if (option.MotorRecover.Value == SwitchType.On && enabledPinTypes.Contains(option.MotorRecover.InputPin.Value))
                enabledPinTypes.Remove(option.MotorRecover.InputPin.Value);
            if (option.ModeSwitch.Value == SwitchType.On && enabledPinTypes.Contains(option.ModeSwitch.Key.Value))
                enabledPinTypes.Remove(option.ModeSwitch.Key.Value);
            // The two IO5 checks are independent, and Remove is guarded by Contains, so IO5 is
            // dropped at most once even when both conditions hold.
            if (option.InternalFeedback.Value == InternalFeedbackType.EnableWithoutWithSS_External && enabledPinTypes.Contains(PinType.IO5_OKYSentence))
                enabledPinTypes.Remove(PinType.IO5_OKYSentence);
            if (option.OKY1Sentence.Value == OKYSentenceType._128_Direct && enabledPinTypes.Contains(PinType.IO5_OKYSentence))
                enabledPinTypes.Remove(PinType.IO5_OKYSentence);
            option.SpecialSC.Enabled = enabledPinTypes.Count > 0;
            if (option.SpecialSC.Enabled)
            {
                foreach (var type in inputPinTypes)
                {
                    if (enabledPinTypes.Contains(type) && !option.SpecialSC.Key.List.ContainsKey(type)) option.SpecialSC.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3DB);
                    if (!enabledPinTypes.Contains(type) && option.SpecialSC.Key.List.ContainsKey(type)) option.SpecialSC.Key.List.Remove(type);
                }
                option.SpecialSC.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins));
                // enabledPinTypes is non-empty whenever this line runs, so index 0 picks the first
                // allowed SC input pin.
                if (!enabledPinTypes.Contains(option.SpecialSC.Key.Value)) option.SpecialSC.Key.Value = enabledPinTypes[0];
            }
            else option.SpecialSC.Value = SwitchType.Off;
        }

        /// <summary>
        /// The key's Enabled flag is set before the pin lookup, so it follows SpecialSC even when
        /// the key pin is absent from project.Pins. Only trigger-mode and input-type rules run for
        /// the key pin; debounce and trigger function are left to other callers.
        /// </summary>
        public static void OPTION_SpecialSC_KeyRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            option.SpecialSC.Key.Enabled = option.SpecialSC.Value == SwitchType.On;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, option.SpecialSC.Key.Value, out pin))
                return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                PIN_InputTypeRule(pin, option);
            }
            // While SpecialSC is On, its key pin is forced to Input after the sub-rules have run
            // against the pin's previous mode.
            if (option.SpecialSC.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Rebuilds the ModeSwitch key list from the chip's ModeSwitchInput pins, minus the
        /// MotorRecover input and SpecialSC key while those are On. Unlike the other feature rules,
        /// it never disables ModeSwitch and never resets its Value; it only maintains the key list
        /// and key.
        /// </summary>
        public static void OPTION_ModeSwitchRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var inputPinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.ModeSwitchInput);
            var enabledPinTypes = new List<PinType>(inputPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            if (option.MotorRecover.Value == SwitchType.On && enabledPinTypes.Contains(option.MotorRecover.InputPin.Value))
                enabledPinTypes.Remove(option.MotorRecover.InputPin.Value);
            if (option.SpecialSC.Value == SwitchType.On && enabledPinTypes.Contains(option.SpecialSC.Key.Value))
                enabledPinTypes.Remove(option.SpecialSC.Key.Value);
            foreach (var type in inputPinTypes)
            {
                if (enabledPinTypes.Contains(type) && !option.ModeSwitch.Key.List.ContainsKey(type)) option.ModeSwitch.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3DB);
                option.ModeSwitch.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins));
                if (!enabledPinTypes.Contains(type) && option.ModeSwitch.Key.List.ContainsKey(type)) option.ModeSwitch.Key.List.Remove(type);
            }
            // The key moves only when at least one candidate exists; with none, the previous key
            // is kept even if it is not in the list.
            if (enabledPinTypes.Count > 0 && !enabledPinTypes.Contains(option.ModeSwitch.Key.Value))
                option.ModeSwitch.Key.Value = enabledPinTypes[0];
        }

        /// <summary>
        /// Applies the ModeSwitch claim to its key pin. While the pin is an input, the method runs
        /// the trigger-mode rules and then SENTENCE_PIN_RangeRule. That range rule disables the
        /// range of a pin that is the active ModeSwitch key.
        /// </summary>
        public static void OPTION_ModeSwitch_InputRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            option.ModeSwitch.Key.Enabled = option.ModeSwitch.Value == SwitchType.On;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, option.ModeSwitch.Key.Value, out pin))
                return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                SENTENCE_PIN_RangeRule(pin.PinType, project);
            }
            // The key pin is forced to Input last, so the range rule above still saw the pin's
            // earlier IO mode.
            if (option.ModeSwitch.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// LVR can be changed only while PowerOnPlay is Off. With PowerOnPlay On, it is locked On
        /// rather than Off.
        /// </summary>
        public static void OPTION_LVRRule(NY3Option option)
        {
            option.LVR.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.LVR.Enabled) option.LVR.Value = SwitchType.On;
        }

        /// <summary>
        /// The voltage choice follows LVR, and falls back to _2_1V when LVR is Off. OPTION_LVRRule
        /// should run first so this rule sees the final LVR value.
        /// </summary>
        public static void OPTION_LVRVoltageRule(NY3Option option)
        {
            option.LVRVoltage.Enabled = option.LVR.Value == SwitchType.On;
            if (!option.LVRVoltage.Enabled) option.LVRVoltage.Value = VoltageType._2_1V;
        }

        /// <summary>
        /// AntiNoise is allowed only when internal feedback is Disable and every NY3 pin keeps
        /// primary debounce. While ModeSwitch is On, every pin must also keep second-page debounce.
        /// The loop stops at the first pin with debounce Disable. For example, a OneWire pin whose
        /// debounce PIN_DebounceRule forced to Disable makes AntiNoise unavailable and Off.
        /// </summary>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var antiNoiseAllowed = option.InternalFeedback.Value == InternalFeedbackType.Disable;
            foreach (var item in OptionFactory.GetPins<NY3Pin>(project.Pins))
            {
                if (item.Value.InputOption.Debounce.Value == DebounceType.Disable) { antiNoiseAllowed = false; break; }
                if (option.ModeSwitch.Value == SwitchType.On && item.Value.InputOption_2nd.Debounce.Value == DebounceType.Disable) { antiNoiseAllowed = false; break; }
            }
            option.AntiNoise.Enabled = antiNoiseAllowed;
            if (!option.AntiNoise.Enabled) option.AntiNoise.Value = SwitchType.Off;
        }

        /// <summary>
        /// Internal feedback is available only when neither OneWire nor MotorRecover is On. When
        /// available, its list is rebuilt from the chip's feedback types minus the modes that need
        /// IO5 as an external pin. When unavailable, the value is forced: OneWire On selects
        /// EnableWithSpecialSentence_External, and anything else selects Disable.
        /// </summary>
        public static void OPTION_InternalFeedbackRule(NY3Option option)
        {
            option.InternalFeedback.Enabled = new SwitchType[] { option.OneWire.Value, option.MotorRecover.Value }.All(item => item != SwitchType.On);
            if (option.InternalFeedback.Enabled)
            {
                var inputPinTypes = OptionFactory.GetList<InternalFeedbackType>(ChipSeries.NY3DB, ItemType.InternlFeedback);
                var enabledTypeList = new List<InternalFeedbackType>(inputPinTypes);
                // If SpecialSC is using IO5 as its key, the mode that reserves IO5
                // (EnableWithoutWithSS_External) cannot be offered.
                if (option.SpecialSC.Value == SwitchType.On && option.SpecialSC.Key.Value == PinType.IO5_OKYSentence)
                    enabledTypeList.Remove(InternalFeedbackType.EnableWithoutWithSS_External);
                // _128_Direct removes both external modes, the one that reserves IO5 and
                // EnableWithSpecialSentence_External.
                if (option.OKY1Sentence.Value == OKYSentenceType._128_Direct)
                {
                    enabledTypeList.Remove(InternalFeedbackType.EnableWithoutWithSS_External);
                    enabledTypeList.Remove(InternalFeedbackType.EnableWithSpecialSentence_External);
                }
                // Disallowed chip types are removed before missing allowed ones are added, so
                // every chip feedback type ends up in the list exactly when it is allowed.
                for (int i = inputPinTypes.Length - 1; i >= 0; i--)
                {
                    if (!enabledTypeList.Contains(inputPinTypes[i]) && option.InternalFeedback.List.ContainsKey(inputPinTypes[i]))
                        option.InternalFeedback.List.Remove(inputPinTypes[i]);
                }
                foreach (var item in inputPinTypes.Where(item => enabledTypeList.Contains(item) && !option.InternalFeedback.List.ContainsKey(item)))
                {
                    option.InternalFeedback.List[item] = new BaseOption<InternalFeedbackType>(item, true, ChipSeries.NY3DB);
                }
            }
            if (!option.InternalFeedback.Enabled)
            {
                if (option.OneWire.Value == SwitchType.On) option.InternalFeedback.Value = InternalFeedbackType.EnableWithSpecialSentence_External;
                else option.InternalFeedback.Value = InternalFeedbackType.Disable;
            }
            else
            {
                // A current value that was just removed from the list falls back to Disable.
                if (!option.InternalFeedback.List.ContainsKey(option.InternalFeedback.Value))
                    option.InternalFeedback.Value = InternalFeedbackType.Disable;
            }
        }

        /// <summary>
        /// OKY1Sentence is selectable only when every chip pin exists and is enabled, and otherwise
        /// it is forced to _128_Direct. The list labels are rewritten on each call: _64_Direct
        /// reads "64" normally and "32" while OneWire is On, and _128_Direct always reads "128".
        /// Labels change only for entries that already exist in the list.
        /// </summary>
        public static void OPTION_OKY1Sentence(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pinTypeList = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.Pins);
            var enabledTypeList = new List<PinType>(pinTypeList.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            option.OKY1Sentence.Enabled = pinTypeList.Length == enabledTypeList.Count;
            var dic = option.OneWire.Value != SwitchType.On ? new Dictionary<OKYSentenceType, string> { { OKYSentenceType._64_Direct, "64" }, { OKYSentenceType._128_Direct, "128" } }
                : new Dictionary<OKYSentenceType, string> { { OKYSentenceType._64_Direct, "32" }, { OKYSentenceType._128_Direct, "128" } };
            foreach (var item in dic.Where(type => option.OKY1Sentence.List.Contains(type.Key)))
            {
                option.OKY1Sentence.List[item.Key].Text = item.Value;
            }
            if (!option.OKY1Sentence.Enabled) option.OKY1Sentence.Value = OKYSentenceType._128_Direct;
        }

        /// <summary>
        /// OneWire needs two things: a free, already-input pin from the chip's OneWireInput list,
        /// and a free, enabled IO5. Each tuple lists the pins blocked by one condition, which is
        /// applied only when its flag is true. For example, PauseResume On blocks IO0 and IO5,
        /// which empties the IO5 list, so OneWire is disabled and forced Off.
        /// </summary>
        public static void OPTION_OneWireRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var inputPinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY3DB, ItemType.OneWireInput);
            var enabledPinTypes = new List<PinType>(inputPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            var enabledPinTypes_2nd = new List<PinType>(new PinType[] { PinType.IO5_OKYSentence }.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].Enabled));
            var list = new List<Tuple<PinType[], bool>>();
            list.Add(Tuple.Create<PinType[], bool>(new PinType[] { PinType.IO5_OKYSentence }, option.OKY1Sentence.Value == OKYSentenceType._128_Direct));
            // An active MotorRecover blocks its own input and output pins, and also IO0 and IO5,
            // whichever pins it uses.
            list.Add(Tuple.Create(new PinType[] { option.MotorRecover.InputPin.Value, option.MotorRecover.OutputPin.Value, PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }, option.MotorRecover.Value == SwitchType.On));
            list.Add(Tuple.Create(new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }, option.PauseResume.Value == SwitchType.On));
            list.Add(Tuple.Create(new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }, option.TableRandom.Value == SwitchType.On));
            // CheckKey is assumed true when SpecialSC is On with IO5 as its key, so that
            // SpecialSC's claim on IO5 blocks OneWire.
            list.Add(Tuple.Create(new PinType[] { PinType.IO5_OKYSentence }, option.SpecialSC.CheckKey(SwitchType.On, PinType.IO5_OKYSentence)));
            foreach (var item in list.Where(item => item.Item2).Select(item => item.Item1))
            {
                foreach (var type in item.Where(type => enabledPinTypes.Contains(type)))
                {
                    enabledPinTypes.Remove(type);
                }
                foreach (var type in item.Where(type => enabledPinTypes_2nd.Contains(type)))
                {
                    enabledPinTypes_2nd.Remove(type);
                }
            }
            // The Input-mode filter applies only to the first list, so IO5 does not need to be an
            // input yet. ToArray lets the loop remove entries from the list it filtered.
            foreach (var item in enabledPinTypes.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].IO.Value != PinIoModeType.Input).ToArray())
            {
                enabledPinTypes.Remove(item);
            }
            option.OneWire.Enabled = enabledPinTypes.Count > 0 && enabledPinTypes_2nd.Count > 0;
            if (!option.OneWire.Enabled) option.OneWire.Value = SwitchType.Off;
        }

        /// <summary>
        /// Applies OneWire's claim to its selected key pin and then to IO5 with the same rules: IO
        /// lock, trigger mode, debounce, trigger function and reset. If IO5 is missing from
        /// project.Pins, the method returns after handling the key pin. While OneWire is On, both
        /// pins end up forced to Input.
        /// </summary>
        public static void OPTION_OneWire_InputRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            option.OneWire.Key.Enabled = option.OneWire.Value == SwitchType.On;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, option.OneWire.Key.Value, out pin))
                return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                // PIN_ResetOnOffRule needs the trigger function just computed, so it must stay
                // after PIN_TriggerFunctionRule.
                PIN_ResetOnOffRule(project, pin.PinType);
            }
            if (option.OneWire.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO5_OKYSentence, out pin))
                return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_ResetOnOffRule(project, pin.PinType);
            }
            if (option.OneWire.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Marks each PWM anti-noise level as available when the chip's list for this chip and
        /// series contains it. A current level that exists but is now unavailable falls back to
        /// Decibel.Disable; a current level missing from the list is left unchanged.
        /// </summary>
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var list = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);
            foreach (var item in option.PWMAntiNoise.List)
            {
                item.Value.Enabled = list.Contains(item.Key);
            }
            if (option.PWMAntiNoise.List.ContainsKey(option.PWMAntiNoise.Value) && !option.PWMAntiNoise.List[option.PWMAntiNoise.Value].Enabled)
                option.PWMAntiNoise.Value = Decibel.Disable;
        }

        #endregion

        #region Pin

        #region Input & Output

        /// <summary>
        /// Decides whether a pin's IO direction can be changed. The direction is locked when any
        /// feature that is On claims the pin, when an internal-feedback mode reserves it, when the
        /// pin is IO5 under _128_Direct, or when the pin is disabled. For example, IO5 under
        /// _128_Direct with no motor-recover claim on IO5 is locked and forced to Output. The same
        /// IO5 claimed as the motor-recover input is locked but keeps its mode.
        /// </summary>
        public static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            // Each tuple pairs a feature switch with the pin it claims while On; one pin may
            // appear in several tuples.
            var condition = new List<Tuple<SwitchType, PinType>>() { Tuple.Create(option.MotorRecover.Value, option.MotorRecover.OutputPin.Value),Tuple.Create(option.MotorRecover.Value, option.MotorRecover.InputPin.Value),
                Tuple.Create(option.ModeSwitch.Value, option.ModeSwitch.Key.Value), Tuple.Create(option.SpecialSC.Value, option.SpecialSC.Key.Value), Tuple.Create(option.PauseResume.Value, PinType.IO0_ModeSwitch),
                Tuple.Create(option.TableRandom.Value, PinType.IO0_ModeSwitch), Tuple.Create(option.OneWire.Value, PinType.IO0_ModeSwitch), Tuple.Create(option.OneWire.Value, PinType.IO5_OKYSentence)};
            // These are the feedback modes that reserve each pin: IO0 under Enable or
            // EnableWithSpecialSentence_External, and IO5 under EnableWithoutWithSS_External.
            var condition_2nd = new Dictionary<PinType, InternalFeedbackType[]>() { { PinType.IO0_ModeSwitch, new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithSpecialSentence_External } },
            { PinType.IO5_OKYSentence, new InternalFeedbackType[] { InternalFeedbackType.EnableWithoutWithSS_External } } };
            pin.IO.Enabled = condition.All(item => item.Item1 != SwitchType.On || item.Item2 != pin.PinType) && condition_2nd.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value)) &&
                (pin.PinType != PinType.IO5_OKYSentence || option.OKY1Sentence.Value != OKYSentenceType._128_Direct) && pin.Enabled;
            if ((pin.PinType == PinType.IO5_OKYSentence && option.OKY1Sentence.Value == OKYSentenceType._128_Direct && !option.MotorRecover.CheckInputKey(SwitchType.On, PinType.IO5_OKYSentence)) || !pin.Enabled) pin.IO.Value = PinIoModeType.Output;
        }

        /// <summary>
        /// Limits which output drive types a pin may use, then repairs a type that is no longer
        /// allowed. PMOS_VoFA is barred on the OTP pin of an OTP chip and on the active
        /// motor-recover output pin. CMOS is barred only on that OTP pin. NMOS_GND's flag is never
        /// changed here. Every other type is barred on the motor-recover output pin.
        /// </summary>
        public static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.Output && pin.Enabled;
            foreach (var type in pin.OutputOption.OutputType.List.Keys)
            {
                if (type == PinOutputType.PMOS_VoFA)
                    pin.OutputOption.OutputType.List[type].Enabled = (!project.Chip.IsOTP || pin.PinType != PinType.OTP)
                        && (option.MotorRecover.Value != SwitchType.On || option.MotorRecover.OutputPin.Value != pin.PinType);
                else if (type == PinOutputType.CMOS)
                    pin.OutputOption.OutputType.List[type].Enabled = !project.Chip.IsOTP || pin.PinType != PinType.OTP;
                else if (type != PinOutputType.CMOS && type != PinOutputType.NMOS_GND)
                    pin.OutputOption.OutputType.List[type].Enabled = option.MotorRecover.Value != SwitchType.On || option.MotorRecover.OutputPin.Value != pin.PinType;
            }
            // Fallback for the OTP pin is PMOS_VoFA when PauseResume or TableRandom is On or
            // feedback is Enable or EnableWithSpecialSentence_External, and NMOS_GND otherwise.
            // Other pins get NMOS_GND when they are an active motor-recover pin, and PMOS_VoFA
            // otherwise.
            if (!pin.OutputOption.OutputType.Enabled || !pin.OutputOption.OutputType.List[pin.OutputOption.OutputType.Value].Enabled)
            {
                if (pin.PinType == PinType.OTP)
                {
                    if (new SwitchType[] { option.PauseResume.Value, option.TableRandom.Value }.Any(item => item == SwitchType.On) ||
                        new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithSpecialSentence_External }.Any(type => type == option.InternalFeedback.Value))
                        pin.OutputOption.OutputType.Value = PinOutputType.PMOS_VoFA;
                    else pin.OutputOption.OutputType.Value = PinOutputType.NMOS_GND;
                }
                else
                {
                    if (option.MotorRecover.Value == SwitchType.On && new PinType[] { option.MotorRecover.OutputPin.Value, option.MotorRecover.InputPin.Value }.Any(key => key == pin.PinType))
                        pin.OutputOption.OutputType.Value = PinOutputType.NMOS_GND;
                    else pin.OutputOption.OutputType.Value = PinOutputType.PMOS_VoFA;
                }
            }
        }

        /// <summary>
        /// Input type can be chosen only for input pins not claimed by MotorRecover's input, the
        /// SpecialSC key, or IO0 under TableRandom; otherwise it falls back to Floating.
        /// </summary>
        public static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType>>() { Tuple.Create(option.MotorRecover.Value, option.MotorRecover.InputPin.Value),Tuple.Create(option.SpecialSC.Value, option.SpecialSC.Key.Value),
                    Tuple.Create(option.TableRandom.Value, PinType.IO0_ModeSwitch) }.All(item => item.Item1 != SwitchType.On || item.Item2 != pin.PinType);
            if (!pin.InputOption.InputType.Enabled) pin.InputOption.InputType.Value = PinInputType.Floating;
        }

        /// <summary>
        /// Enables the sink-current choice according to pin and output type. IO1, IO3 and OTP allow
        /// six output types, while IO2 and IO5 allow only Pulse and NMOS_GND, and the pin must be
        /// an output in every case. For any other pin, the Enabled flag is not changed here; only
        /// its Value is reset to mA_8 if the flag is already false.
        /// </summary>
        public static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            if (pin.PinType == PinType.IO1_SentenceSelection || pin.PinType == PinType.IO3_SentenceSelection || pin.PinType == PinType.OTP)
            {
                var outputTypeAllowsSink = pin.OutputOption.OutputType.Value == PinOutputType.Pulse || pin.OutputOption.OutputType.Value == PinOutputType.NMOS_GND
                    || pin.OutputOption.OutputType.Value == PinOutputType.PMOS_multi_Shot || pin.OutputOption.OutputType.Value == PinOutputType.PMOS_OnOff || pin.OutputOption.OutputType.Value == PinOutputType.PMOS_noFA || pin.OutputOption.OutputType.Value == PinOutputType.PWM;
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output & outputTypeAllowsSink;
            }
            if (pin.PinType == PinType.IO2_SentenceSelection || pin.PinType == PinType.IO5_OKYSentence)
            {
                var outputTypeAllowsSink = pin.OutputOption.OutputType.Value == PinOutputType.Pulse || pin.OutputOption.OutputType.Value == PinOutputType.NMOS_GND;
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output & outputTypeAllowsSink;
            }
            if (!pin.OutputOption.SinkCurrent.Enabled) pin.OutputOption.SinkCurrent.Value = SinkCurrentType.mA_8;
        }

        /// <summary>
        /// Trigger function can be chosen only for input pins not claimed by OneWire,
        /// MotorRecover's input, or TableRandom on IO0. When locked, IO0 under TableRandom gets
        /// TabelRandom and every other pin gets Restart. PIN_ResetOnOffRule depends on this value.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerFunction.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
            {
                Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }),
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }), Tuple.Create(option.TableRandom.Value, new PinType[] { PinType.IO0_ModeSwitch })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                var list = new List<Tuple<SwitchType, PinType[]>>()
                { Tuple.Create(option.TableRandom.Value, new PinType[] { PinType.IO0_ModeSwitch })};
                if (list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType))) pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.TabelRandom;
                else pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Restart;
            }
        }

        /// <summary>
        /// Debounce can be chosen only for input pins that are neither OneWire pins nor
        /// MotorRecover's input. When locked, OneWire pins get Disable, and everything else,
        /// including a pin that is not an input, gets Enable_5ms.
        /// </summary>
        public static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType[]>>()
                { Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }),
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value })}
            .All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));
            if (!pin.InputOption.Debounce.Enabled)
            {
                var list = new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) };
                if (list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)))
                    pin.InputOption.Debounce.Value = DebounceType.Disable;
                else pin.InputOption.Debounce.Value = DebounceType.Enable_5ms;
            }
        }

        /// <summary>
        /// The second-page debounce mirrors the primary flag gated by ModeSwitch, so it must run
        /// after PIN_DebounceRule; its locked fallback uses the same OneWire test.
        /// </summary>
        public static void PIN_Debounce_2ndRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption_2nd.Debounce.Enabled = option.ModeSwitch.Value == SwitchType.On && pin.InputOption.Debounce.Enabled;
            if (!pin.InputOption_2nd.Debounce.Enabled)
            {
                var list = new List<Tuple<SwitchType, PinType[]>>(){ Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) };
                if (list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)))
                    pin.InputOption_2nd.Debounce.Value = DebounceType.Disable;
                else pin.InputOption_2nd.Debounce.Value = DebounceType.Enable_5ms;
            }
        }

        /// <summary>
        /// RI reads the UH value, so the order EL, UH, RI must be kept for the RI lock and fallback
        /// to see the current UH setting.
        /// </summary>
        public static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            PIN_TriggerModeRule_EL(pin, option);
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        /// <summary>
        /// EL is locked on pins claimed by MotorRecover (its input and, while it is On, IO2), the
        /// ModeSwitch key and OneWire pins; a locked EL reads Invalid.
        /// </summary>
        public static void PIN_TriggerModeRule_EL(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.EL.Enabled = pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value, PinType.IO2_SentenceSelection }),
                    Tuple.Create(option.ModeSwitch.Value, new PinType[] { option.ModeSwitch.Key.Value }), Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) }
                .All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));
            if (!pin.InputOption.TriggerMode.EL.Enabled) pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.Invalid;
        }

        /// <summary>
        /// UH is locked on pins claimed by MotorRecover input, the ModeSwitch key, the SpecialSC
        /// key, PauseResume on IO0 and OneWire. It is also locked on IO0 under Enable or
        /// EnableWithoutWithSS_External feedback, and on IO5 under
        /// EnableWithSpecialSentence_External. A locked UH reads Released.
        /// </summary>
        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.UH.Enabled = pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType[]>>()
                { Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),Tuple.Create(option.ModeSwitch.Value, new PinType[] { option.ModeSwitch.Key.Value }),
                    Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0_ModeSwitch }),
                    Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence })
                }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType)) &&
                new Dictionary<PinType, InternalFeedbackType[]> { { PinType.IO0_ModeSwitch, new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithoutWithSS_External } },
                            { PinType.IO5_OKYSentence, new InternalFeedbackType[] { InternalFeedbackType.EnableWithSpecialSentence_External } } }.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value));
            if (!pin.InputOption.TriggerMode.UH.Enabled) pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Released;
        }

        /// <summary>
        /// RI uses the same claim list as UH, and is also locked whenever UH is Pressed. For
        /// example, UH Pressed gives a locked RI of Edge, while a locked RI with UH Released reads
        /// Level.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.RI.Enabled = pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),Tuple.Create(option.ModeSwitch.Value, new PinType[] { option.ModeSwitch.Key.Value }),
                    Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0_ModeSwitch }),
                    Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) }
                .All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType)) && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Pressed;
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.Pressed) pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Edge;
                else pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Level;
            }
        }

        /// <summary>
        /// Second-page EL and UH copy the primary Enabled flags gated by ModeSwitch, so the primary
        /// rules must run first; the fallbacks match the primary ones.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption_2nd.TriggerMode.EL.Enabled = option.ModeSwitch.Value == SwitchType.On && pin.InputOption.TriggerMode.EL.Enabled;
            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled) pin.InputOption_2nd.TriggerMode.EL.Value = PinTriggerMode1.Invalid;
            pin.InputOption_2nd.TriggerMode.UH.Enabled = option.ModeSwitch.Value == SwitchType.On && pin.InputOption.TriggerMode.UH.Enabled;
            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled) pin.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.Released;
            PIN_TriggerMode_2ndRule_RI(pin, option);
        }

        /// <summary>
        /// Second-page RI is computed from the claims directly rather than copied. ModeSwitch must
        /// be On, and the ModeSwitch key is in the claim list, so the key pin itself never gets a
        /// selectable second-page RI.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule_RI(NY3Pin pin, NY3Option option)
        {
            pin.InputOption_2nd.TriggerMode.RI.Enabled = option.ModeSwitch.Value == SwitchType.On && pin.IO.Value == PinIoModeType.Input &&
                new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }), Tuple.Create(option.ModeSwitch.Value, new PinType[] { option.ModeSwitch.Key.Value }),
                    Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0_ModeSwitch }),
                    Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) }
                .All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType)) && pin.InputOption_2nd.TriggerMode.UH.Value != PinTriggerMode2.Pressed;
            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Pressed) pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Edge;
                else pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Level;
            }
        }

        /// <summary>
        /// Reset is considered only for IO0 and IO5. It is locked when IO1, IO2 and IO3 are all
        /// unavailable as inputs (IO1 and IO3 also count when they are the ModeSwitch key) and the
        /// other pin of the IO0/IO5 pair is an output. In that case, this pin is the only input
        /// left among these pins.
        /// </summary>
        public static void PIN_ResetOnOffRule(QSpeechProject project, PinType pinType)
        {
            if (!new[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }.Any(type => type == pinType)) return;
            var option = (NY3Option)project.Option;
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, pinType, out pin)) return;
            // IO1, IO2, IO3 and the partner pin are read through the indexer with no presence
            // check, so this rule expects all of them in project.Pins.
            var resetLocked = (project.Pins[PinType.IO1_SentenceSelection].IO.Value == PinIoModeType.Output || option.ModeSwitch.CheckKey(SwitchType.On, PinType.IO1_SentenceSelection))
                && project.Pins[PinType.IO2_SentenceSelection].IO.Value == PinIoModeType.Output
                && (project.Pins[PinType.IO3_SentenceSelection].IO.Value == PinIoModeType.Output || option.ModeSwitch.CheckKey(SwitchType.On, PinType.IO3_SentenceSelection));
            if (pin.PinType == PinType.IO0_ModeSwitch) resetLocked = resetLocked && project.Pins[PinType.IO5_OKYSentence].IO.Value == PinIoModeType.Output;
            if (pin.PinType == PinType.IO5_OKYSentence) resetLocked = resetLocked && project.Pins[PinType.IO0_ModeSwitch].IO.Value == PinIoModeType.Output;
            // Reset also needs an input pin with a Restart trigger function that is not claimed by
            // OneWire or MotorRecover's input. When locked, OneWire pins read Disable and other
            // pins read Enable.
            pin.InputOption.Reset.Enabled = pin.IO.Value == PinIoModeType.Input && !resetLocked && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Restart &&
                new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }), Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }) }
                .All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));
            if (!pin.InputOption.Reset.Enabled)
            {
                var list = new List<Tuple<SwitchType, PinType[]>>() { Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0_ModeSwitch, PinType.IO5_OKYSentence }) };
                if (list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)))
                    pin.InputOption.Reset.Value = OKYResetSwitch.Disable;
                else pin.InputOption.Reset.Value = OKYResetSwitch.Enable;
            }
        }

        #endregion

        #region Sentence

        /// <summary>
        /// The POP sentence is enabled with PowerOnPlay, and its page-2 copy also needs ModeSwitch.
        /// Each range is adjusted against its own page's tables with a fixed threshold of 63. IO5's
        /// range flags are read as the pin range rules last left them, so those rules should run
        /// first.
        /// </summary>
        public static void SENTENCE_POP_RangeRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            var oky2Enabled = project.Pins[PinType.IO5_OKYSentence].Range.Enabled;
            SENTENCE_RangeRule(option, project.Sentences.POPSentence, project.Sentences, oky2Enabled, 63);
            project.Sentences_Page2.POPSentence.Enabled = project.Sentences.POPSentence.Enabled && option.ModeSwitch.Value == SwitchType.On;
            oky2Enabled = project.Pins[PinType.IO5_OKYSentence].Range_2nd.Enabled;
            SENTENCE_RangeRule(option, project.Sentences_Page2.POPSentence, project.Sentences_Page2, oky2Enabled, 63);
        }

        /// <summary>
        /// A pin's sentence range is enabled when the pin is not the active motor-recover input or
        /// ModeSwitch key and is not IO5 under OneWire. The pin must also be an input or a pin that
        /// feedback reserves. Page 2 additionally needs ModeSwitch. The threshold comes from
        /// GetNumberOfOKY2Table, which is 0 for pins other than IO1 to IO3 and skips the table-type
        /// logic.
        /// </summary>
        public static void SENTENCE_PIN_RangeRule(PinType type, QSpeechProject project)
        {
            NY3Pin pin;
            var option = (NY3Option)project.Option;
            if (!OptionFactory.TryGetPin(project.Pins, type, out pin))
                return;
            var flag_1st = !option.MotorRecover.CheckInputKey(SwitchType.On, pin.PinType) && !option.ModeSwitch.CheckKey(SwitchType.On, pin.PinType)
                && (option.OneWire.Value != SwitchType.On || pin.PinType != PinType.IO5_OKYSentence);
            // The reserving modes here are IO0 under Enable or EnableWithoutWithSS_External and
            // IO5 under EnableWithSpecialSentence_External.
            var flag_1st_2 = pin.IO.Value == PinIoModeType.Input ||
                new Dictionary<PinType, InternalFeedbackType[]> { { PinType.IO0_ModeSwitch, new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithoutWithSS_External } },
                            { PinType.IO5_OKYSentence, new InternalFeedbackType[] { InternalFeedbackType.EnableWithSpecialSentence_External } } }.Any(item => item.Key == pin.PinType && item.Value.Any(value => value == option.InternalFeedback.Value));
            pin.Range.Enabled = flag_1st_2 && flag_1st;
            // When this pin is IO5, oky2Enabled reads the flag written just above for the same
            // pin.
            var oky2Enabled = project.Pins[PinType.IO5_OKYSentence].Range.Enabled;
            SENTENCE_RangeRule(option, pin.Range, project.Sentences, oky2Enabled, GetNumberOfOKY2Table(pin.PinType));
            pin.Range_2nd.Enabled = pin.Range.Enabled && option.ModeSwitch.Value == SwitchType.On;
            oky2Enabled = project.Pins[PinType.IO5_OKYSentence].Range_2nd.Enabled;
            SENTENCE_RangeRule(option, pin.Range_2nd, project.Sentences_Page2, oky2Enabled, GetNumberOfOKY2Table(pin.PinType));
        }

        /// <summary>
        /// The OTP range always uses the Sentence_1_0 table and passes MaxSentenceCount as both
        /// index and bound. OTP is excluded from ResetRangeList's single-index branch, so the range
        /// lists every sentence up to the table size.
        /// </summary>
        internal static void ResetRangeList_OKY1(QSpeechProject project, bool page2)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.OTP, out pin)) return;
            var range = page2 ? pin.Range_2nd : pin.Range;
            var table = page2 ? project.Sentences_Page2[StepTableType.Sentence_1_0] : project.Sentences[StepTableType.Sentence_1_0];
            int index = table.SentenceCollection.Count;
            ResetRangeList(PinType.OTP, range, table.MaxSentenceCount, index, table.MaxSentenceCount);
        }

        /// <summary>
        /// With MaxSentenceCount 128, IO1 passes index 124, the value GetNumberOfOKY1Table gives
        /// for IO1. A 128-sentence Sentence_1_0 table meets 128 &gt;= 125, so the range becomes
        /// just [124]. With 100 sentences, the range lists 0 to 99. Below 64, the index equals the
        /// count, so the full-list branch is always taken.
        /// </summary>
        internal static void ResetRangeList_IO1(QSpeechProject project, bool page2)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO1_SentenceSelection, out pin)) return;
            var range = page2 ? pin.Range_2nd : pin.Range;
            var table = page2 ? project.Sentences_Page2[range.SentenceType.Value] : project.Sentences[range.SentenceType.Value];
            int index = table.SentenceCollection.Count;
            int maxCount_IO1 = table.MaxSentenceCount < 64 ? index : table.MaxSentenceCount - 4;
            ResetRangeList(PinType.IO1_SentenceSelection, range, maxCount_IO1, index, table.MaxSentenceCount);
        }

        internal static void ResetRangeList_IO2(QSpeechProject project, bool page2)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO2_SentenceSelection, out pin)) return;
            var range = page2 ? pin.Range_2nd : pin.Range;
            var table = page2 ? project.Sentences_Page2[range.SentenceType.Value] : project.Sentences[range.SentenceType.Value];
            int index = table.SentenceCollection.Count;
            // The offset is 3 here, giving index 125 for a 128-entry table and matching
            // GetNumberOfOKY1Table for IO2.
            int maxCount_IO2 = table.MaxSentenceCount < 64 ? index : table.MaxSentenceCount - 3;
            ResetRangeList(PinType.IO2_SentenceSelection, range, maxCount_IO2, index, table.MaxSentenceCount);
        }

        internal static void ResetRangeList_IO3(QSpeechProject project, bool page2)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO3_SentenceSelection, out pin)) return;
            var range = page2 ? pin.Range_2nd : pin.Range;
            var table = page2 ? project.Sentences_Page2[range.SentenceType.Value] : project.Sentences[range.SentenceType.Value];
            int index = table.SentenceCollection.Count;
            // The offset is 2 here, giving index 126 for a 128-entry table and matching
            // GetNumberOfOKY1Table for IO3.
            int maxCount_IO3 = table.MaxSentenceCount < 64 ? index : table.MaxSentenceCount - 2;
            ResetRangeList(PinType.IO3_SentenceSelection, range, maxCount_IO3, index, table.MaxSentenceCount);
        }

        /// <summary>
        /// IO5's range is built from the Sentence_64_2 table. IO5 is excluded from the single-index
        /// branch, so it always lists the full table.
        /// </summary>
        internal static void ResetRangeList_OKY2(QSpeechProject project, bool page2)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO5_OKYSentence, out pin)) return;
            var range = page2 ? pin.Range_2nd : pin.Range;
            var table = page2 ? project.Sentences_Page2[StepTableType.Sentence_64_2] : project.Sentences[StepTableType.Sentence_64_2];
            int index = table.SentenceCollection.Count;
            ResetRangeList(PinType.IO5_OKYSentence, range, table.MaxSentenceCount, index, table.MaxSentenceCount);
        }

        internal static void ResetRangeList_POP(QSpeechProject project, bool page2)
        {
            var popSentence = page2 ? project.Sentences_Page2.POPSentence : project.Sentences.POPSentence;
            var table = page2 ? project.Sentences_Page2[popSentence.SentenceType.Value] : project.Sentences[popSentence.SentenceType.Value];
            int index = table.SentenceCollection.Count;
            // POP subtracts 1, so a 128-entry Sentence_1_0 table gives index 127, and the range
            // collapses to it once the table holds all 128 sentences.
            var maxCount_IO = table.MaxSentenceCount < 64 ? index : table.MaxSentenceCount - 1;
            ResetRangeList(PinType.PowerOnPlay, popSentence, maxCount_IO, index, table.MaxSentenceCount);
        }

        /// <summary>
        /// When indexOfOKY2 is positive, the range's table choice is selectable only under these
        /// conditions: the range is enabled, OKY1 is _64_Direct, OneWire is Off, and either IO5's
        /// range is disabled or Sentence_64_2 holds at most indexOfOKY2 sentences. For example,
        /// with a threshold of 60, 62 sentences in Sentence_64_2 and IO5's range enabled, the
        /// choice locks to Sentence_64_2.
        /// </summary>
        private static void SENTENCE_RangeRule(NY3Option option, RuleOption_SentenceRange<int> range, Option_Sentence sentence, bool oky2Enabled, int indexOfOKY2)
        {
            if (indexOfOKY2 > 0)
            {
                var numberOfSentence_step2 = sentence[StepTableType.Sentence_64_2].SentenceCount;
                range.SentenceType.Enabled = range.Enabled && option.OKY1Sentence.Value == OKYSentenceType._64_Direct
                    && (!oky2Enabled || numberOfSentence_step2 <= (option.OneWire.Value == SwitchType.On ? numberOfSentence_step2 : indexOfOKY2)) && option.OneWire.Value == SwitchType.Off;
                if (!range.SentenceType.Enabled)
                {
                    // With _128_Direct or OneWire the range locks to Sentence_1_0. Only the
                    // Sentence_64_2 overflow case changes it otherwise, and in any other locked
                    // case the previous table is kept.
                    if (option.OKY1Sentence.Value == OKYSentenceType._128_Direct || option.OneWire.Value == SwitchType.On)
                        range.SentenceType.Value = StepTableType.Sentence_1_0;
                    else if (oky2Enabled)
                        if (numberOfSentence_step2 > (option.OneWire.Value == SwitchType.On ? numberOfSentence_step2 : indexOfOKY2))
                            range.SentenceType.Value = StepTableType.Sentence_64_2;
                }
            }
            // The selected sentence is cleared to -1 when it is past the chosen table's count; for
            // example, Value 10 in a 10-sentence table becomes -1.
            if (range.Value >= sentence[range.SentenceType.Value].SentenceCount)
                range.Value = -1;
        }

        /// <summary>
        /// Gives 124, 125 and 126 for IO1 to IO3, the same indices ResetRangeList_IO1 to IO3 derive
        /// from a 128-entry table, and 0 for any other pin.
        /// </summary>
        public static int GetNumberOfOKY1Table(PinType pin)
        {
            if (pin == PinType.IO1_SentenceSelection) return 124;
            if (pin == PinType.IO2_SentenceSelection) return 125;
            if (pin == PinType.IO3_SentenceSelection) return 126;
            return 0;
        }

        /// <summary>
        /// Gives 60, 61 and 62 for IO1 to IO3, used as SENTENCE_RangeRule's threshold; 0 for other
        /// pins makes that rule skip table-type selection.
        /// </summary>
        public static int GetNumberOfOKY2Table(PinType pin)
        {
            if (pin == PinType.IO1_SentenceSelection) return 60;
            if (pin == PinType.IO2_SentenceSelection) return 61;
            if (pin == PinType.IO3_SentenceSelection) return 62;
            return 0;
        }

        /// <summary>
        /// Enables each step table on each page when something can play from it. For Sentence_1_0,
        /// that is an input OTP pin, feedback Enable or EnableWithoutWithSS_External, or an enabled
        /// range or POP sentence pointing at the table. Page-2 tables also need ModeSwitch On. The
        /// OTP, IO1, IO2, IO3 and IO5 pins are read from the pin dictionary by indexer, so they
        /// must be present.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            project.Sentences[StepTableType.Sentence_1_0].Enabled = pins[PinType.OTP].IO.Value == PinIoModeType.Input ||
                 new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithoutWithSS_External }.Any(type => type == option.InternalFeedback.Value) ||
                 new PinType[] { PinType.IO1_SentenceSelection, PinType.IO2_SentenceSelection, PinType.IO3_SentenceSelection }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.Sentence_1_0) ||
                 (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.Sentence_1_0);
            var flag_1st = pins[PinType.OTP].IO.Value == PinIoModeType.Input ||
                new InternalFeedbackType[] { InternalFeedbackType.Enable, InternalFeedbackType.EnableWithoutWithSS_External }.Any(type => type == option.InternalFeedback.Value) ||
                new PinType[] { PinType.IO1_SentenceSelection, PinType.IO2_SentenceSelection, PinType.IO3_SentenceSelection }.Any(type => pins[type].Range_2nd.Enabled && pins[type].Range_2nd.SentenceType.Value == StepTableType.Sentence_1_0) ||
                (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.Sentence_1_0);
            project.Sentences_Page2[StepTableType.Sentence_1_0].Enabled = option.ModeSwitch.Value == SwitchType.On && flag_1st;
            // flag_1st is reused. It now holds the IO5 condition shared by both pages: IO5 is an
            // input under _64_Direct, is not the active motor-recover input, and OneWire is not
            // keyed on IO0.
            flag_1st = pins[PinType.IO5_OKYSentence].IO.Value == PinIoModeType.Input && option.OKY1Sentence.Value == OKYSentenceType._64_Direct &&
                !option.MotorRecover.CheckInputKey(SwitchType.On, PinType.IO5_OKYSentence) && !option.OneWire.CheckKey(SwitchType.On, PinType.IO0_ModeSwitch);
            var table_next = project.Sentences[StepTableType.Sentence_64_2];
            table_next.Enabled = flag_1st || (new InternalFeedbackType[] { InternalFeedbackType.EnableWithSpecialSentence_External }.Any(type => type == option.InternalFeedback.Value)
                && option.OneWire.Value != SwitchType.On) || new PinType[] { PinType.IO1_SentenceSelection, PinType.IO2_SentenceSelection, PinType.IO3_SentenceSelection }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.Sentence_64_2)
                || (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.Sentence_64_2);
            // The page-2 flag keeps the IO5 condition and adds the page-2 ranges and page-2 POP
            // sentence before ModeSwitch gates it.
            flag_1st = flag_1st || (new InternalFeedbackType[] { InternalFeedbackType.EnableWithSpecialSentence_External }.Any(type => type == option.InternalFeedback.Value)
                && option.OneWire.Value != SwitchType.On) || new PinType[] { PinType.IO1_SentenceSelection, PinType.IO2_SentenceSelection, PinType.IO3_SentenceSelection }.Any(type => pins[type].Range_2nd.Enabled && pins[type].Range_2nd.SentenceType.Value == StepTableType.Sentence_64_2)
                || (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.Sentence_64_2);
            project.Sentences_Page2[StepTableType.Sentence_64_2].Enabled = option.ModeSwitch.Value == SwitchType.On && flag_1st;
        }

        /// <summary>
        /// True when any of IO1 to IO3 has an output signal on this step whose value
        /// GlobalRule_NY3B.IsQIO2 accepts; pins missing from the step are skipped.
        /// </summary>
        private static bool IsSecondQIO(NY3Step step)
        {
            return new PinType[] { PinType.IO1_SentenceSelection, PinType.IO2_SentenceSelection, PinType.IO3_SentenceSelection }.Any(item => step.OutputSignal.ContainsKey(item) && GlobalRule_NY3B.IsQIO2(step.OutputSignal[item].Value));
        }

        /// <summary>
        /// Flattens every table of the collection and stops at the first step that uses the second
        /// QIO kind.
        /// </summary>
        private static bool IsSecondQIO(Option_Sentence sentences)
        {
            return sentences.Items.SelectMany(kvp => kvp.Value).Any(IsSecondQIO);
        }

        /// <summary>
        /// Checks page 1, then page 2; a single qualifying step on either page selects the second
        /// QIO type, and otherwise the NY3B type is returned.
        /// </summary>
        public static QIoType GetQIOType(QSpeechProject project)
        {
            if (IsSecondQIO(project.Sentences) || IsSecondQIO(project.Sentences_Page2))
                return QIoType.DSA6031;
            return QIoType.NY3B;
        }

        /// <summary>
        /// A pin may drive step output signals when it is an Output. The OTP pin also may under
        /// EnableWithSpecialSentence_External or Enable, and IO5 under
        /// EnableWithoutWithSS_External. The flag is stored on the pin. Then each step in each
        /// table rebuilds its signal list (variant 1 for IO5, variant 2 otherwise), refreshes the
        /// signal, and applies the flag.
        /// </summary>
        public static void OutputSignalRule(ChipSeries series, Option_Sentence sentence, NY3Option option, NY3Pin pin)
        {
            var outputSignalEnabled = new Dictionary<PinType, InternalFeedbackType[]> { { PinType.OTP, new InternalFeedbackType[] { InternalFeedbackType.EnableWithSpecialSentence_External, InternalFeedbackType.Enable } },
                            { PinType.IO5_OKYSentence, new InternalFeedbackType[] { InternalFeedbackType.EnableWithoutWithSS_External } } }
            .Any(item => item.Key == pin.PinType && item.Value.Any(type => type == option.InternalFeedback.Value)) || pin.IO.Value == PinIoModeType.Output;
            pin.OutputSignalEnabled = outputSignalEnabled;
            foreach (var step in sentence.Items.Keys.SelectMany(table => sentence[table]))
            {
                if (pin.PinType == PinType.IO5_OKYSentence)
                    GlobalRule_NY3B.ModifyOutputSignalList_1(series, step, pin);
                else GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pin);
                GlobalRule_NY3B.ModifyOutputSignal(step, pin.PinType);
                STEP_OutputSignalRule(step, pin, option);
            }
        }

        /// <summary>
        /// Copies the pin's flag onto the step's signal for that pin, which must already exist in
        /// step.OutputSignal. A step on a virtual-path section is always disabled, and the method
        /// returns before the None reset, so its stored value is kept.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step, NY3Pin pin, NY3Option option)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }
            if (!step.OutputSignal[pin.PinType].Enabled)
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
        }

        /// <summary>
        /// Rebuilds a range's selectable sentence indices. The single-index branch runs for any pin
        /// except OTP and IO5 when sentenceCount &gt;= index + 1, with Sentence_1_0 also requiring
        /// index &gt; 64. Otherwise the list becomes 0 to min(index, sentenceCount) - 1. For
        /// example, with 3 sentences and a bound of 64 the list is [0, 1, 2], and an out-of-list
        /// Value 5 becomes -1 if the range is enabled or 2 if not.
        /// </summary>
        public static void ResetRangeList(PinType pinType, RuleOption_SentenceRange<int> range, int index, int sentenceCount, int maxSentenceCount)
        {
            if (!(((range.SentenceType.Value == StepTableType.Sentence_1_0 && index > 64 && sentenceCount >= index + 1) ||
                (range.SentenceType.Value == StepTableType.Sentence_64_2 && sentenceCount >= index + 1)) && !new[] { PinType.OTP, PinType.IO5_OKYSentence }.Any(type => type == pinType)))
            {
                // The adding loop ensures every index below both bounds is present; the backward
                // loop that follows removes entries at or above either bound without skipping
                // elements as the list shrinks.
                for (int i = 0; i < maxSentenceCount && i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i)) range.SentenceList.Add(i);
                }
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= maxSentenceCount || range.SentenceList[i] >= sentenceCount) range.SentenceList.RemoveAt(i);
                }
                if (!range.SentenceList.Contains(range.Value))
                {
                    if (range.Enabled) range.Value = -1;
                    else range.Value = range.SentenceList.Count - 1;
                }
            }
            else
            {
                // Single-index branch: the list is reduced to exactly [index], and Value is set to
                // it only when the user cannot choose, that is, when the range or its table choice
                // is disabled.
                if (!range.SentenceList.Contains(index)) range.SentenceList.Add(index);
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index) range.SentenceList.RemoveAt(i);
                }
                if (!range.Enabled || !range.SentenceType.Enabled) range.Value = index;
            }
        }

        /// <summary>
        /// Copies the encoder's sample, event and OTP data, file type, sample rate and alignment
        /// count into the section. It also records the QIO kind and reloads the section with its
        /// file's last write time. PlaySpeed is recomputed only when requested and the sample rate
        /// is positive. ROM sizes and step output signals are refreshed after the section lock is
        /// released, and each of those calls takes its own locks.
        /// </summary>
        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed, QIoType qio = QIoType.NY3B, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            lock (section)
            {
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                section.QIO = qio;
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));
                if (section.SampleRate > 0 & isChangePlaySpeed)
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3DB, section.SampleRate);
            }
            CalculateRomSize(project, section);
            ModifyStepOutputSignal(project, section);
        }

        /// <summary>
        /// The per-section voice ROM size is recalculated before the project total, so the total
        /// includes the updated section; both happen under the section's lock.
        /// </summary>
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        /// <summary>
        /// Both pages are refreshed with the same pin dictionary, so steps on either page that use
        /// the section pick up its new data.
        /// </summary>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            ModifyStepOutputSignal(project.Sentences, section, project.Chip.ICSeries, OptionFactory.GetPins<NY3Pin>(project.Pins));
            ModifyStepOutputSignal(project.Sentences_Page2, section, project.Chip.ICSeries, OptionFactory.GetPins<NY3Pin>(project.Pins));
        }

        /// <summary>
        /// Refreshes output signals only for steps whose section is the given one. Locks are taken
        /// in this order: table, step, section holder, section, signal list. Code that takes these
        /// same locks elsewhere should use the same order to avoid deadlock. Every key in a step's
        /// OutputSignal must also be a key of pins.
        /// </summary>
        internal static void ModifyStepOutputSignal(Option_Sentence sentences, NY3Section section, ChipSeries series, Dictionary<PinType, NY3Pin> pins)
        {
            foreach (var table in sentences.Items.Keys)
            {
                lock (sentences[table])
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
                                        if (step.Section.Value == section)
                                        {
                                            foreach (var key in step.OutputSignal.Keys)
                                            {
                                                lock (step.OutputSignal[key].List)
                                                {
                                                    if (key == PinType.IO5_OKYSentence)
                                                        GlobalRule_NY3B.ModifyOutputSignalList_1(series, step, pins[key]);
                                                    else GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pins[key]);
                                                    GlobalRule_NY3B.ModifyOutputSignal(step, key);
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

        #endregion

        #endregion

        /// <summary>
        /// Enables page-1 sentences when PowerOnPlay is On or any pin is an input; if the project's
        /// option is not an NY3Option, nothing changes.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            if (option != null)
            {
                project.Sentences.Enabled = new[] { option.PowerOnPlay.Value }.Any(item => item == SwitchType.On)
                    || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
            }
        }

        /// <summary>
        /// Page 2 needs ModeSwitch On plus one of the following: PowerOnPlay, PauseResume,
        /// TableRandom or SpecialSC On, any feedback other than Disable, or an input pin whose IO
        /// mode is changeable. Unlike page 1, a locked input pin does not count.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            if (option != null)
            {
                var stepTable = project.Sentences_Page2;
                stepTable.Enabled = (new[] { option.PowerOnPlay.Value, option.PauseResume.Value, option.TableRandom.Value, option.SpecialSC.Value }.Any(item => item == SwitchType.On)
                    || option.InternalFeedback.Value != InternalFeedbackType.Disable || project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.Input)) && option.ModeSwitch.Value == SwitchType.On;
            }
        }

        /// <summary>
        /// Sets table capacities on both pages. OneWire gives Sentence_1_0 32 entries and
        /// Sentence_64_2 none. Otherwise _64_Direct gives 64 and 64, and _128_Direct gives 128 and
        /// 0. The ResetRangeList_* methods and their 64-entry checks depend on these values.
        /// </summary>
        public static void SENTENCE_MaxSentenceCountRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            if (option.OneWire.Value == SwitchType.On)
            {
                project.Sentences[StepTableType.Sentence_1_0].MaxSentenceCount = 32;
                project.Sentences[StepTableType.Sentence_64_2].MaxSentenceCount = 0;
                project.Sentences_Page2[StepTableType.Sentence_1_0].MaxSentenceCount = 32;
                project.Sentences_Page2[StepTableType.Sentence_64_2].MaxSentenceCount = 0;
            }
            else
            {
                project.Sentences[StepTableType.Sentence_1_0].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType._64_Direct ? 64 : 128;
                project.Sentences[StepTableType.Sentence_64_2].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType._64_Direct ? 64 : 0;
                project.Sentences_Page2[StepTableType.Sentence_1_0].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType._64_Direct ? 64 : 128;
                project.Sentences_Page2[StepTableType.Sentence_64_2].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType._64_Direct ? 64 : 0;
            }
        }

        /// <summary>
        /// A single static, mutable instance shared by every caller of this class.
        /// </summary>
        public static RomSizeCollection_NY3DB ROMS = new RomSizeCollection_NY3DB();

        #endregion
    }
}
