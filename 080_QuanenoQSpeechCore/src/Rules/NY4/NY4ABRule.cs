using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Only static members live here. Every rule reads and writes the NY4Option, NY4Pin or
    /// QSpeechProject objects it is handed, so each result depends on the state those objects hold
    /// when the rule runs.
    /// </summary>
    internal class NY4ABRule
    {
        #region Option

        /// <summary>
        /// Reset has no selectable key. Whenever option.Reset is enabled it claims this fixed pin,
        /// so every claim test and candidate list in this class compares against RESET_PIN rather
        /// than against a Key.Value.
        /// </summary>
        public const PinType RESET_PIN = PinType.O1;

        /// <summary>
        /// Rebuilds the ModeSwitch key choices. Candidates start as the NY4AB ModeSwitchInput pins.
        /// The pins of an enabled MotorRecover1 are removed, along with the keys of enabled
        /// Oky1Select, Oky2Select, PauseResume and TestMode, RESET_PIN when Reset is enabled, and
        /// the active matrix combination pins. What remains decides Enabled, the contents of
        /// ModeSwitch.Key.List and, when the stored key is no longer free, a new Key.Value.
        /// </summary>
        public static void OPTION_ModeSwitchRule(NY4Option option)
        {
            // The full array is kept apart from the working list because the sync loop below must
            // also visit removed pins, so that it can drop them from the dropdown.
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput);

            // The List is a copy of the array, so the removals below never alter pinTypes.
            List<PinType> list = new List<PinType>(pinTypes);
            // An enabled MotorRecover1 holds two pins, its sensor input and its motor output, and
            // both leave the candidates. While it is disabled, its stored pins stay available.
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            // A function's key is removed only while that function is enabled; a disabled function
            // keeps its stored Key.Value without claiming the pin. For example, if Oky1Select is
            // enabled on some pin, that pin is no longer offered to ModeSwitch.
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Enable && list.Contains(option.TestMode.Key.Value))
            {
                list.Remove(option.TestMode.Key.Value);
            }
            // Reset claims the fixed RESET_PIN rather than a key of its own.
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            // Matrix pins are removed last, after all function claims, and the helper edits this
            // list in place.
            ClearMatrixCombinationPins(option, list);

            // The option can be chosen only while at least one candidate survives. With every
            // ModeSwitchInput pin claimed, Count is 0 and ModeSwitch is locked.
            option.ModeSwitch.Enabled = list.Count > 0;

            // Brings Key.List into line with the candidates: free pins are added if missing and
            // claimed pins are dropped. When no candidate is left, the current Key.Value keeps its
            // dictionary entry, so the stored selection still has something to show.
            foreach (var pinType in pinTypes)
            {
                // A pin is added when it is free, or when nothing is free and this pin is the
                // current selection.
                if (list.Contains(pinType) || (list.Count == 0 && pinType == option.ModeSwitch.Key.Value))
                {
                    if (!option.ModeSwitch.Key.List.ContainsKey(pinType))
                    {
                        // New entries are created with true and the NY4BB series argument. Entries
                        // already present are not replaced, so their state is not reset here.
                        option.ModeSwitch.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                }
                // IoPinSort is called with the ModeSwitchInput series list as its reference. The
                // call sits inside the loop, so it runs on every pass, after each possible add and
                // before each possible removal.
                option.ModeSwitch.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));
                // Removal mirrors the add condition: a pin leaves the dictionary when it is not
                // free, except for the current selection when nothing is free.
                if (!list.Contains(pinType))
                {
                    if (!(list.Count == 0 && pinType == option.ModeSwitch.Key.Value))
                    {
                        if (option.ModeSwitch.Key.List.ContainsKey(pinType))
                        {
                            option.ModeSwitch.Key.List.Remove(pinType);
                        }
                    }
                }
            }

            // If the stored key was claimed, the option falls back to the first free pin. The list
            // keeps series order because it was copied from pinTypes and only had items removed.
            // Example: with candidates P1, P2 and P3, and P1 taken by Oky1Select, P2 and P3
            // remain, so Key.Value moves to P2. With no free pin, the key is left unchanged.
            if (!list.Contains(option.ModeSwitch.Key.Value) && list.Count > 0)
            {
                option.ModeSwitch.Key.Value = list[0];
            }
        }

        /// <summary>
        /// Applies the ModeSwitch key choice to the matching project pin. The key editor follows
        /// the switch and the pin's IO lock is recomputed. While the pin is still Output, its
        /// input-only settings are cleared. Finally the pin is made an Input if the key is enabled.
        /// </summary>
        public static void OPTION_ModeSwitch_InputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            // This is set before the pin lookup, so the key editor follows the switch even when
            // the project has no pin for this key.
            option.ModeSwitch.Key.Enabled = option.ModeSwitch.Value == SwitchType.Enable;

            NY4Pin pin;
            // TryGetPin fails when project.Pins holds no entry for the selected key. The remaining
            // steps need the pin, so the rule stops here.
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.ModeSwitch.Key.Value, out pin))
            {
                return;
            }

            // PIN_IOModeRule locks the IO editor of a claimed pin. Unlike with PauseResume, Reset
            // and Oky1Select, it never forces the ModeSwitch key to Input; the last step of this
            // method does that.
            PIN_IOModeRule(pin, option);
            // Every rule called here needs an Input pin to set its Enabled flag. On an Output pin
            // the trigger modes on both pages are therefore locked and reset to NONE, and the
            // pin's sentence ranges are locked. This runs before the switch to Input below, so it
            // sees the old mode.
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);

                // resetValue is false, so a range value becomes -1 only when it is not below the
                // TOR sentence count.
                SentenceRangeRule(pin, project, false);
            }

            // Key.Enabled was set from the ModeSwitch switch at the top, so only an active mode
            // switch turns its pin into an Input.
            if (option.ModeSwitch.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Rebuilds the Oky1Select key choices with the same steps as OPTION_ModeSwitchRule. The
        /// claims subtracted here are MotorRecover1's two pins, the keys of enabled Oky2Select,
        /// ModeSwitch and PauseResume, RESET_PIN and the matrix combination pins.
        /// </summary>
        public static void OPTION_Oky1SelectRule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput);

            List<PinType> list = new List<PinType>(pinTypes);
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // Oky1Select can be chosen only while one or more candidates are free.
            option.Oky1Select.Enabled = list.Count > 0;

            // The same dictionary sync as in OPTION_ModeSwitchRule, applied to
            // Oky1Select.Key.List. The current key keeps its entry when nothing is free.
            foreach (var pinType in pinTypes)
            {
                if (list.Contains(pinType) || (list.Count == 0 && pinType == option.Oky1Select.Key.Value))
                {
                    if (!option.Oky1Select.Key.List.ContainsKey(pinType))
                    {
                        option.Oky1Select.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                }
                option.Oky1Select.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));
                if (!list.Contains(pinType))
                {
                    if (!(list.Count == 0 && pinType == option.Oky1Select.Key.Value))
                    {
                        if (option.Oky1Select.Key.List.ContainsKey(pinType))
                        {
                            option.Oky1Select.Key.List.Remove(pinType);
                        }
                    }
                }
            }

            // Falls back to the first free pin in series order when the stored key has been
            // claimed. Nothing changes when no pin is free.
            if (!list.Contains(option.Oky1Select.Key.Value) && list.Count > 0)
            {
                option.Oky1Select.Key.Value = list[0];
            }
        }

        /// <summary>
        /// Rebuilds the Oky2Select key choices. The claims subtracted are those of
        /// OPTION_Oky1SelectRule, with the Oky1Select key in place of the Oky2Select key.
        /// </summary>
        public static void OPTION_Oky2SelectRule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput);

            List<PinType> list = new List<PinType>(pinTypes);
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // Enabled is set to false whatever the number of free candidates. The dictionary sync
            // and the key fallback below still run.
            option.Oky2Select.Enabled = false;

            // Keeps Oky2Select.Key.List equal to the free pins, and keeps the current key when
            // nothing is free.
            foreach (var pinType in pinTypes)
            {
                if (list.Contains(pinType) || (list.Count == 0 && pinType == option.Oky2Select.Key.Value))
                {
                    if (!option.Oky2Select.Key.List.ContainsKey(pinType))
                    {
                        option.Oky2Select.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                }
                option.Oky2Select.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));
                if (!list.Contains(pinType))
                {
                    if (!(list.Count == 0 && pinType == option.Oky2Select.Key.Value))
                    {
                        if (option.Oky2Select.Key.List.ContainsKey(pinType))
                        {
                            option.Oky2Select.Key.List.Remove(pinType);
                        }
                    }
                }
            }

            // Moves a claimed key to the first free pin.
            if (!list.Contains(option.Oky2Select.Key.Value) && list.Count > 0)
            {
                option.Oky2Select.Key.Value = list[0];
            }
        }

        /// <summary>
        /// Applies the Oky1Select key choice to its project pin. For a pin that is still Output, it
        /// first clears every trigger, toggle, loop and OKY reset setting, and then the pin may
        /// become an Input.
        /// </summary>
        public static void OPTION_Oky1Select_InputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            // Updated before the lookup, so it follows the switch even when there is no matching
            // pin.
            option.Oky1Select.Key.Enabled = option.Oky1Select.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out pin))
            {
                return;
            }

            // When Oky1Select is enabled and the pin's PinType equals the key, PIN_IOModeRule
            // forces Input as its last step, overriding any Output it set for MotorRecover1's
            // motor pin. In that case the Output block below is skipped.
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);

                // On an Output pin each of these rules computes Enabled as false. Toggle,
                // TriggerFunction, the OKY reset, SentenceSeq, EdgeLoop, LoopOnOff and LoopEnd are
                // therefore reset to Disable or Normal on both input pages. PIN_OKYResetOnOffRule
                // takes the whole project because it inspects every pin.
                PIN_ToggleOnOffRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(pin, option);
                PIN_EdgeLoopRule(pin, option);
                PIN_LoopOnOffRule(pin, option);
                PIN_LoopEndRule(pin, option);
            }

            if (option.Oky1Select.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Applies the Oky2Select key to its pin. PIN_IOModeRule locks the pin's IO editor when
        /// Oky2Select is enabled but does not force its mode, so the final step here is what makes
        /// the key an Input.
        /// </summary>
        public static void OPTION_Oky2Select_InputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            option.Oky2Select.Key.Enabled = option.Oky2Select.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky2Select.Key.Value, out pin))
            {
                return;
            }

            PIN_IOModeRule(pin, option);
            // Runs only for an Output pin and resets its trigger modes on both pages to NONE.
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
            }

            if (option.Oky2Select.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Decides whether MotorRecover1 can be offered. It starts from the NY4AB
        /// MotorRecover1_SeneorInput pins and removes the pins of an enabled MotorRecover2, the
        /// keys of enabled Oky1Select, Oky2Select, ModeSwitch and PauseResume, RESET_PIN and the
        /// matrix pins. It then requires more than one pin to be left. The two pin rules it calls
        /// afterwards read the Enabled flag set here.
        /// </summary>
        public static void OPTION_MotorRecover1Rule(NY4Option option)
        {
            List<PinType> list = new List<PinType>(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.MotorRecover1_SeneorInput));
            if (option.MotorRecover2.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover2.InputPin.Value))
                {
                    list.Remove(option.MotorRecover2.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover2.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover2.OutputPin.Value);
                }
            }

            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // Two free pins are required, matching the separate sensor input and motor output that
            // the pin rules keep apart. Example: if one candidate is held by Oky1Select and
            // another by PauseResume, and only one is left, Count is 1 and Enabled is false.
            option.MotorRecover1.Enabled = list.Count > 1;

            // Called after Enabled is set. Each pin rule resyncs its dropdown when Enabled is
            // true, and otherwise sets MotorRecover1.Value to Disable. The input rule runs first
            // and excludes the current output pin; the output rule then excludes the input pin as
            // the input rule left it.
            OPTION_MotorRecover1_InputPin_Rule(option);
            OPTION_MotorRecover1_OutputPin_Rule(option);
        }

        /// <summary>
        /// The same check for MotorRecover2. Its candidates come from the NY4BB
        /// MotorRecover2_MotorOutput list, and the claims removed are those of an enabled
        /// MotorRecover1 plus the same function keys, RESET_PIN and matrix pins.
        /// </summary>
        public static void OPTION_MotorRecover2Rule(NY4Option option)
        {
            List<PinType> list = new List<PinType>(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover2_MotorOutput));
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // More than one free pin is required, as for MotorRecover1.
            option.MotorRecover2.Enabled = list.Count > 1;

            // Runs the input rule and then the output rule; both read the Enabled flag just set.
            OPTION_MotorRecover2_InputPin_Rule(option);
            OPTION_MotorRecover2_OutputPin_Rule(option);
        }

        /// <summary>
        /// Rebuilds the MotorRecover1 sensor-input dropdown. The candidates are the
        /// MotorRecover1_SeneorInput pins, minus MotorRecover1's own motor output pin, the keys of
        /// enabled Oky1Select, Oky2Select, ModeSwitch, PauseResume and TestMode, RESET_PIN and the
        /// matrix pins. When MotorRecover1.Enabled is false, the dropdown is left alone and the
        /// function is switched off instead.
        /// </summary>
        public static void OPTION_MotorRecover1_InputPin_Rule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.MotorRecover1_SeneorInput);

            List<PinType> list = new List<PinType>(pinTypes);
            // The function's own output pin is removed whether or not MotorRecover1 is enabled, so
            // the input can never be offered the pin already chosen as output.
            if (list.Contains(option.MotorRecover1.OutputPin.Value))
            {
                list.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }
            if (option.TestMode.Value == SwitchType.Enable && list.Contains(option.TestMode.Key.Value))
            {
                list.Remove(option.TestMode.Key.Value);
            }

            ClearMatrixCombinationPins(option, list);

            // Enabled comes from OPTION_MotorRecover1Rule, which sets it only when at least two
            // pins are free.
            if (option.MotorRecover1.Enabled)
            {
                // The same add-and-remove sync as for the key dropdowns. The current input pin
                // keeps its entry when no candidate is free.
                foreach (var pinType in pinTypes)
                {
                    if (list.Contains(pinType) || (list.Count == 0 && pinType == option.MotorRecover1.InputPin.Value))
                    {
                        if (!option.MotorRecover1.InputPin.List.ContainsKey(pinType))
                        {
                            option.MotorRecover1.InputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4AB);
                        }
                    }
                    if (!list.Contains(pinType))
                    {
                        if (!(list.Count == 0 && pinType == option.MotorRecover1.InputPin.Value))
                        {
                            if (option.MotorRecover1.InputPin.List.ContainsKey(pinType))
                            {
                                option.MotorRecover1.InputPin.List.Remove(pinType);
                            }
                        }
                    }
                }
                // Here IoPinSort runs once, after the loop, with the ModeSwitchInput series list
                // as its reference.
                option.MotorRecover1.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));

            // A claimed input pin moves to the first free candidate in series order. Nothing
            // changes when no candidate is free.
            if (!list.Contains(option.MotorRecover1.InputPin.Value) && list.Count > 0)
            {
                option.MotorRecover1.InputPin.Value = list[0];
            }
            }
            else
            {
                // When there are not enough free pins, the function itself is turned off. Every
                // other rule tests MotorRecover1.Value == Enable before treating its pins as
                // claimed, so this also releases both pins.
                option.MotorRecover1.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Rebuilds the MotorRecover2 sensor-input dropdown from the MotorRecover2_SeneorInput
        /// pins. It removes MotorRecover2's own output pin, both pins of an enabled MotorRecover1,
        /// the keys of enabled Oky1Select, Oky2Select, ModeSwitch and PauseResume, RESET_PIN and
        /// the matrix pins.
        /// </summary>
        public static void OPTION_MotorRecover2_InputPin_Rule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.MotorRecover2_SeneorInput);

            List<PinType> list = new List<PinType>(pinTypes);
            // Always removed, so the input and the output cannot be the same pin.
            if (list.Contains(option.MotorRecover2.OutputPin.Value))
            {
                list.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }


            ClearMatrixCombinationPins(option, list);

            // Reads the flag set by OPTION_MotorRecover2Rule. False means fewer than two pins were
            // free, and MotorRecover2 is then switched off in the else branch.
            if (option.MotorRecover2.Enabled)
            {
                foreach (var pinType in pinTypes)
                {
                    if (list.Contains(pinType) || (list.Count == 0 && pinType == option.MotorRecover2.InputPin.Value))
                    {
                        if (!option.MotorRecover2.InputPin.List.ContainsKey(pinType))
                        {
                            option.MotorRecover2.InputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                        }
                    }
                    if (!list.Contains(pinType))
                    {
                        if (!(list.Count == 0 && pinType == option.MotorRecover2.InputPin.Value))
                        {
                            if (option.MotorRecover2.InputPin.List.ContainsKey(pinType))
                            {
                                option.MotorRecover2.InputPin.List.Remove(pinType);
                            }
                        }
                    }
                }
                option.MotorRecover2.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));

            // Falls back to the first free candidate when the stored input pin is claimed.
            if (!list.Contains(option.MotorRecover2.InputPin.Value) && list.Count > 0)
            {
                option.MotorRecover2.InputPin.Value = list[0];
            }
            }
            else
            {
                option.MotorRecover2.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Mirrors the MotorRecover1 input rule for the motor-output dropdown. The candidates are
        /// the MotorRecover1_MotorOutput pins, minus MotorRecover1's own sensor pin, the enabled
        /// function keys including TestMode, RESET_PIN and the matrix pins.
        /// </summary>
        public static void OPTION_MotorRecover1_OutputPin_Rule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.MotorRecover1_MotorOutput);

            List<PinType> list = new List<PinType>(pinTypes);
            // Removing the input pin keeps output and input apart; the input rule removes the
            // output pin in the same way.
            if (list.Contains(option.MotorRecover1.InputPin.Value))
            {
                list.Remove(option.MotorRecover1.InputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }
            if (option.TestMode.Value == SwitchType.Enable && list.Contains(option.TestMode.Key.Value))
            {
                list.Remove(option.TestMode.Key.Value);
            }


            ClearMatrixCombinationPins(option, list);

            // When the flag is false, MotorRecover1 is switched off here as well, so either pin
            // rule alone can turn the function off.
            if (option.MotorRecover1.Enabled)
            {
                foreach (var pinType in pinTypes)
                {
                    if (list.Contains(pinType) || (list.Count == 0 && pinType == option.MotorRecover1.OutputPin.Value))
                    {
                        if (!option.MotorRecover1.OutputPin.List.ContainsKey(pinType))
                        {
                            option.MotorRecover1.OutputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                        }
                    }
                    if (!list.Contains(pinType))
                    {
                        if (!(list.Count == 0 && pinType == option.MotorRecover1.OutputPin.Value))
                        {
                            if (option.MotorRecover1.OutputPin.List.ContainsKey(pinType))
                            {
                                option.MotorRecover1.OutputPin.List.Remove(pinType);
                            }
                        }
                    }
                }
                option.MotorRecover1.OutputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));

            // If the stored output pin has been claimed, it is replaced by the first free one in
            // series order.
            if (!list.Contains(option.MotorRecover1.OutputPin.Value) && list.Count > 0)
            {
                option.MotorRecover1.OutputPin.Value = list[0];
            }
            }
            else
            {
                option.MotorRecover1.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Builds the motor-output dropdown for MotorRecover2. The candidates are the NY4AB
        /// MotorRecover2_MotorOutput pins, minus MotorRecover1's pins when it is enabled,
        /// MotorRecover2's own sensor pin, the enabled function keys, RESET_PIN and the matrix
        /// pins.
        /// </summary>
        public static void OPTION_MotorRecover2_OutputPin_Rule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.MotorRecover2_MotorOutput);

            List<PinType> list = new List<PinType>(pinTypes);
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }
            // The function's own sensor pin is removed unconditionally.
            if (list.Contains(option.MotorRecover2.InputPin.Value))
            {
                list.Remove(option.MotorRecover2.InputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // Syncs the dropdown only while MotorRecover2 can be chosen; otherwise the function is
            // switched off.
            if (option.MotorRecover2.Enabled)
            {
                foreach (var pinType in pinTypes)
                {
                    if (list.Contains(pinType) || (list.Count == 0 && pinType == option.MotorRecover2.OutputPin.Value))
                    {
                        if (!option.MotorRecover2.OutputPin.List.ContainsKey(pinType))
                        {
                            option.MotorRecover2.OutputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                        }
                    }
                    if (!list.Contains(pinType))
                    {
                        if (!(list.Count == 0 && pinType == option.MotorRecover2.OutputPin.Value))
                        {
                            if (option.MotorRecover2.OutputPin.List.ContainsKey(pinType))
                            {
                                option.MotorRecover2.OutputPin.List.Remove(pinType);
                            }
                        }
                    }
                }
                option.MotorRecover2.OutputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));

            if (!list.Contains(option.MotorRecover2.OutputPin.Value) && list.Count > 0)
            {
                option.MotorRecover2.OutputPin.Value = list[0];
            }
            }
            else
            {
                option.MotorRecover2.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Applies MotorRecover1's motor output to its project pin. The output editor follows the
        /// switch, an enabled function forces the pin to Output, and PIN_IOModeRule then locks the
        /// IO editor.
        /// </summary>
        public static void OPTION_MotorRecover1_MotorOutputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;

            NY4Pin pin;
            // The lookup comes before OutputPin.Enabled is updated, so when the project has no
            // such pin, the flag keeps its previous value.
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.MotorRecover1.OutputPin.Value, out pin))
            {
                return;
            }

            option.MotorRecover1.OutputPin.Enabled = option.MotorRecover1.Value == SwitchType.Enable;
            if (option.MotorRecover1.OutputPin.Enabled)
            {
                pin.IO.Value = PinIoModeType.Output;
            }

            // PIN_IOModeRule also forces MotorRecover1's output pin to Output. A later step in it
            // sets Input if the same pin is the PauseResume key, RESET_PIN or the Oky1Select key
            // of an enabled function. Because this call is last, its result is what the pin keeps.
            PIN_IOModeRule(pin, option);
        }

        /// <summary>
        /// The same steps for MotorRecover2's motor output. PIN_IOModeRule does not force
        /// MotorRecover2 pins, so the assignment below is what makes this pin an Output.
        /// PIN_IOModeRule may still switch it to Input when the pin is also held by PauseResume,
        /// Reset, Oky1Select or MotorRecover1's sensor input.
        /// </summary>
        public static void OPTION_MotorRecover2_MotorOutputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.MotorRecover2.OutputPin.Value, out pin))
            {
                return;
            }

            option.MotorRecover2.OutputPin.Enabled = option.MotorRecover2.Value == SwitchType.Enable;
            if (option.MotorRecover2.OutputPin.Enabled)
            {
                pin.IO.Value = PinIoModeType.Output;
            }

            PIN_IOModeRule(pin, option);
        }

        /// <summary>
        /// Applies MotorRecover1's sensor input to its pin. The input editor follows the switch.
        /// PIN_IOModeRule then locks IO and, when MotorRecover1 is enabled, forces Input. A pin
        /// that is still Output afterwards has every input setting cleared, and finally an enabled
        /// function makes the pin an Input.
        /// </summary>
        public static void OPTION_MotorRecover1_SensorInputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            option.MotorRecover1.InputPin.Enabled = option.MotorRecover1.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.MotorRecover1.InputPin.Value, out pin))
            {
                return;
            }

            PIN_IOModeRule(pin, option);
            // On an Output pin each rule below computes Enabled as false. Trigger modes go to
            // NONE, debounce to D60_ms, input type to TOR and trigger function to Normal, and the
            // remaining switches go to Disable, on both pages.
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                PIN_DebounceRule(pin, option);
                // PIN_InputTypeRule takes the project only to read RuleEnable for the ModeSwitch
                // key case.
                PIN_InputTypeRule(pin, option, project);
                PIN_ToggleOnOffRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(pin, option);
                PIN_EdgeLoopRule(pin, option);
                PIN_LoopOnOffRule(pin, option);
                PIN_LoopEndRule(pin, option);
            }

            // Set last, after the clearing rules, so those rules saw the pin's earlier mode.
            if (option.MotorRecover1.InputPin.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// The same steps as the MotorRecover1 sensor rule. PIN_IOModeRule does not force
        /// MotorRecover2 pins, so the last step is what makes this pin an Input when the function
        /// is enabled.
        /// </summary>
        public static void OPTION_MotorRecover2_SensorInputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            option.MotorRecover2.InputPin.Enabled = option.MotorRecover2.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.MotorRecover2.InputPin.Value, out pin))
            {
                return;
            }

            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_InputTypeRule(pin, option, project);
                PIN_ToggleOnOffRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(pin, option);
                PIN_EdgeLoopRule(pin, option);
                PIN_LoopOnOffRule(pin, option);
                PIN_LoopEndRule(pin, option);
            }

            if (option.MotorRecover2.InputPin.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// The recover signal can be edited only while MotorRecover1 is enabled. Its value is left
        /// as it is while it is locked.
        /// </summary>
        public static void OPTION_MotorRecover1_RecoverSignalRule(NY4Option option)
        {
            option.MotorRecover1.Signal.Enabled = option.MotorRecover1.Value == SwitchType.Enable;
        }

        /// <summary>
        /// The same for MotorRecover2's signal; only the Enabled flag changes.
        /// </summary>
        public static void OPTION_MotorRecover2_RecoverSignalRule(NY4Option option)
        {
            option.MotorRecover2.Signal.Enabled = option.MotorRecover2.Value == SwitchType.Enable;
        }

        /// <summary>
        /// MotorRecoverTime is one setting shared by both recover functions, and can be edited when
        /// either one is enabled.
        /// </summary>
        public static void OPTION_MotorRecover_TimeRule(NY4Option option)
        {
            option.MotorRecoverTime.Enabled = option.MotorRecover1.Value == SwitchType.Enable ||
                                              option.MotorRecover2.Value == SwitchType.Enable;
        }

        /// <summary>
        /// PowerOnLoop depends on PowerOnPlay. When it is locked, its value is also set to Disable,
        /// so a stored loop setting does not remain once power-on play is disabled.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY4Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// The second-page version needs both ModeSwitch and PowerOnPlay_2nd. It reads
        /// PowerOnPlay_2nd.Value, which OPTION_PowerOnPlay_2ndRule sets to Disable when ModeSwitch
        /// is off. The ModeSwitch test here gives the same lock in either call order.
        /// </summary>
        public static void OPTION_PowerOnLoop_2ndRule(NY4Option option)
        {
            option.PowerOnLoop_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable &&
                                             option.PowerOnPlay_2nd.Value == SwitchType.Enable;
            if (!option.PowerOnLoop_2nd.Enabled)
            {
                option.PowerOnLoop_2nd.Value = SwitchType.Disable;
            }

        }

        /// <summary>
        /// POPInterrupt is offered only while PowerOnPlay is enabled, and is set to Disable
        /// otherwise.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY4Option option)
        {
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.POPInterrupt.Enabled)
            {
                option.POPInterrupt.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// The second-page interrupt requires ModeSwitch and PowerOnPlay_2nd, and is reset to
        /// Disable when locked.
        /// </summary>
        public static void OPTION_POPInterrupt_2ndRule(NY4Option option)
        {
            option.POPInterrupt_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable &&
                                              option.PowerOnPlay_2nd.Value == SwitchType.Enable;
            if (!option.POPInterrupt_2nd.Enabled)
            {
                option.POPInterrupt_2nd.Value = SwitchType.Disable;
            }

        }

        /// <summary>
        /// Second-page power-on play exists only while ModeSwitch is enabled. Turning ModeSwitch
        /// off clears it, and the second-page loop and interrupt rules lock along with it.
        /// </summary>
        public static void OPTION_PowerOnPlay_2ndRule(NY4Option option)
        {
            option.PowerOnPlay_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable;
            if (!option.PowerOnPlay_2nd.Enabled)
            {
                option.PowerOnPlay_2nd.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Rebuilds the PauseResume key choices in the same way as OPTION_ModeSwitchRule. Removed
        /// here are both pins of each enabled motor recover function, the keys of enabled
        /// Oky1Select, Oky2Select and ModeSwitch, RESET_PIN and the matrix pins.
        /// </summary>
        public static void OPTION_PauseResumeRule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput);

            List<PinType> list = new List<PinType>(pinTypes);
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }
            // Both motor recover functions claim their input and output pins here.
            if (option.MotorRecover2.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover2.InputPin.Value))
                {
                    list.Remove(option.MotorRecover2.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover2.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover2.OutputPin.Value);
                }
            }
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            ClearMatrixCombinationPins(option, list);

            // PauseResume can be chosen while any candidate is free.
            option.PauseResume.Enabled = list.Count > 0;

            // The dictionary sync used by the other key rules.
            foreach (var pinType in pinTypes)
            {
                if (list.Contains(pinType) || (list.Count == 0 && pinType == option.PauseResume.Key.Value))
                {
                    if (!option.PauseResume.Key.List.ContainsKey(pinType))
                    {
                        option.PauseResume.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                }
                option.PauseResume.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));
                if (!list.Contains(pinType))
                {
                    if (!(list.Count == 0 && pinType == option.PauseResume.Key.Value))
                    {
                        if (option.PauseResume.Key.List.ContainsKey(pinType))
                        {
                            option.PauseResume.Key.List.Remove(pinType);
                        }
                    }
                }
            }

            // A claimed key moves to the first free pin.
            if (!list.Contains(option.PauseResume.Key.Value) && list.Count > 0)
            {
                option.PauseResume.Key.Value = list[0];
            }
        }

        /// <summary>
        /// Applies the PauseResume key to its pin. When PauseResume is enabled and the pin's
        /// PinType is the key, PIN_IOModeRule forces Input. In that case the Output block below is
        /// skipped, and it only resets trigger modes on a pin that stayed Output.
        /// </summary>
        public static void OPTION_PauseResume_InputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            option.PauseResume.Key.Enabled = option.PauseResume.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.PauseResume.Key.Value, out pin))
            {
                return;
            }

            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);


            }

            if (option.PauseResume.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Rebuilds the TestMode key choices. Only MotorRecover1's pins, an enabled ModeSwitch key
        /// and RESET_PIN are removed, and ClearMatrixCombinationPins is not called, so matrix pins
        /// stay selectable for TestMode.
        /// </summary>
        public static void OPTION_TestModeRule(NY4Option option)
        {
            PinType[] pinTypes = OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput);

            List<PinType> list = new List<PinType>(pinTypes);
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }

            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            // TestMode can be chosen while at least one pin is free.
            option.TestMode.Enabled = list.Count > 0;

            foreach (var pinType in pinTypes)
            {
                if (list.Contains(pinType) || (list.Count == 0 && pinType == option.TestMode.Key.Value))
                {
                    if (!option.TestMode.Key.List.ContainsKey(pinType))
                    {
                        option.TestMode.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                }
                option.TestMode.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4AB, ItemType.ModeSwitchInput));
                if (!list.Contains(pinType))
                {
                    if (!(list.Count == 0 && pinType == option.TestMode.Key.Value))
                    {
                        if (option.TestMode.Key.List.ContainsKey(pinType))
                        {
                            option.TestMode.Key.List.Remove(pinType);
                        }
                    }
                }
            }

            // Falls back to the first free pin in series order.
            if (!list.Contains(option.TestMode.Key.Value) && list.Count > 0)
            {
                option.TestMode.Key.Value = list[0];
            }
        }

        /// <summary>
        /// Applies the TestMode key to its pin. Unlike the input rules, it never sets the IO mode.
        /// It recomputes the IO lock and, when the pin is an Input, the pin's trigger modes on both
        /// pages.
        /// </summary>
        public static void OPTION_TestMode_OutputRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            option.TestMode.Key.Enabled = option.TestMode.Value == SwitchType.Enable;

            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.TestMode.Key.Value, out pin))
            {
                return;
            }

            PIN_IOModeRule(pin, option);
            // For an Input pin, the trigger rules compute their flags from the function claims and
            // from the pin's loop, toggle and sequence settings.
            if (pin.IO.Value == PinIoModeType.Input)
            {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
            }
        }

        /// <summary>
        /// TableRandom needs Oky1Select or Oky2Select to be enabled, and is set to Disable when
        /// neither is.
        /// </summary>
        public static void OPTION_TableRandomRule(NY4Option option)
        {
            option.TableRandom.Enabled = option.Oky1Select.Value == SwitchType.Enable ||
                                         option.Oky2Select.Value == SwitchType.Enable;
            if (!option.TableRandom.Enabled)
            {
                option.TableRandom.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// Reset is a yes-or-no check on the fixed RESET_PIN. The list starts with that single pin
        /// and loses it if any enabled function uses it as a key or motor pin, or if the matrix
        /// combination covers it. Enabled then tells whether it survived.
        /// </summary>
        public static void OPTION_ResetRule(NY4Option option)
        {
            List<PinType> list = new List<PinType>(new[] { RESET_PIN });
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }
            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Enable && list.Contains(option.TestMode.Key.Value))
            {
                list.Remove(option.TestMode.Key.Value);
            }

            // RESET_PIN is PinType.O1, and every A3_4 family combination puts O1 in its matrix
            // set, so any of those combinations locks Reset.
            ClearMatrixCombinationPins(option, list);

            // Enabled is true only when the list still holds RESET_PIN.
            option.Reset.Enabled = list.Count > 0;
        }

        /// <summary>
        /// Decides which matrix combinations are offered. It starts from every NY4BB pin, removes
        /// the pins held by enabled functions and re-enables every combination. It then locks M2_1
        /// and M2_1_EXTEND when their pins are not free or MatrixGnd is off. MatrixCombination as a
        /// whole can be chosen while some entry other than NORMAL stays enabled;
        /// ClearMatrixCombinationPins is not applied here.
        /// </summary>
        public static void OPTION_MatrixCombinationRule(NY4Option option)
        {
            List<PinType> list = new List<PinType>(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.Pins));

            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover1.InputPin.Value))
                {
                    list.Remove(option.MotorRecover1.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover1.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover1.OutputPin.Value);
                }
            }
            if (option.MotorRecover2.Value == SwitchType.Enable)
            {
                if (list.Contains(option.MotorRecover2.InputPin.Value))
                {
                    list.Remove(option.MotorRecover2.InputPin.Value);
                }
                if (list.Contains(option.MotorRecover2.OutputPin.Value))
                {
                    list.Remove(option.MotorRecover2.OutputPin.Value);
                }
            }

            if (option.Oky1Select.Value == SwitchType.Enable && list.Contains(option.Oky1Select.Key.Value))
            {
                list.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Enable && list.Contains(option.Oky2Select.Key.Value))
            {
                list.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && list.Contains(option.ModeSwitch.Key.Value))
            {
                list.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Enable && list.Contains(option.PauseResume.Key.Value))
            {
                list.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Enable && list.Contains(RESET_PIN))
            {
                list.Remove(RESET_PIN);
            }

            List<MatrixCombinationType> removeList = new List<MatrixCombinationType>();

            // Every entry starts enabled on each run, so a combination locked earlier comes back
            // once its pins are free again.
            foreach (var temp in option.MatrixCombination.List)
            {
                temp.Value.Enabled = true;
            }

            // Every branch adds the same pair, so M2_1 and M2_1_EXTEND are locked when M2, M3, A3
            // or O1 is taken, or when MatrixGnd is not Enable. Example: with Reset enabled, O1
            // (RESET_PIN) is removed above, so the pair is locked.
            if (!list.Contains(PinType.M2) || !list.Contains(PinType.M3))
            {
                removeList.AddRange(new[] { MatrixCombinationType.M2_1, MatrixCombinationType.M2_1_EXTEND });
            }
            else if (!list.Contains(PinType.A3))
            {
                removeList.AddRange(new[] { MatrixCombinationType.M2_1, MatrixCombinationType.M2_1_EXTEND });
            }
            else if (!list.Contains(PinType.O1))
            {
                removeList.AddRange(new[] { MatrixCombinationType.M2_1, MatrixCombinationType.M2_1_EXTEND });
            }
            else if (option.MatrixGnd.Value != SwitchType.Enable)
            {
                removeList.AddRange(new[] { MatrixCombinationType.M2_1, MatrixCombinationType.M2_1_EXTEND });
            }

            foreach (MatrixCombinationType temp in removeList)
            {
                option.MatrixCombination.List[temp].Enabled = false;
            }

            // The loop only records whether the filtered sequence has any element. NORMAL does not
            // count, so with every other combination locked, the whole option is locked.
            bool anyCombinationSelectable = false;
            foreach (var type in option.MatrixCombination.List.Where(value => value.Key != MatrixCombinationType.NORMAL && value.Value.Enabled))
            {
                anyCombinationSelectable = true;
            }
            option.MatrixCombination.Enabled = anyCombinationSelectable;
        }

        /// <summary>
        /// Decides whether the MatrixGnd switch can still be changed. While it is not Enable, it
        /// can always be changed. While it is on, each combination checks the next entry in its
        /// chain (base, EXTEND, A1_1, A1_2), and MatrixGnd stays changeable only if that entry is
        /// enabled. NORMAL always allows a change and the A1_2 entries never do. Example: on
        /// M3_2_EXTEND with M3_2_A1_1 locked, MatrixGnd is locked on.
        /// </summary>
        public static void OPTION_MatrixGndRule(NY4Option option)
        {
            if (option.MatrixGnd.Value == SwitchType.Enable)
            {
                switch (option.MatrixCombination.Value)
                {
                    case MatrixCombinationType.NORMAL:
                        option.MatrixGnd.Enabled = true;
                        break;
                    case MatrixCombinationType.M2_1:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M2_1_EXTEND].Enabled;
                        break;
                    case MatrixCombinationType.M3_2:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M3_2_EXTEND].Enabled;
                        break;
                    case MatrixCombinationType.A3_4:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.A3_4_EXTEND].Enabled;
                        break;
                    case MatrixCombinationType.M2_1_EXTEND:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M2_1_A1_1].Enabled;
                        break;
                    case MatrixCombinationType.M3_2_EXTEND:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M3_2_A1_1].Enabled;
                        break;
                    case MatrixCombinationType.A3_4_EXTEND:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.A3_4_A1_1].Enabled;
                        break;
                    case MatrixCombinationType.M2_1_A1_1:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M2_1_A1_2].Enabled;
                        break;
                    case MatrixCombinationType.M3_2_A1_1:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.M3_2_A1_2].Enabled;
                        break;
                    case MatrixCombinationType.A3_4_A1_1:
                        option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.A3_4_A1_2].Enabled;
                        break;
                    case MatrixCombinationType.M2_1_A1_2:
                    case MatrixCombinationType.M3_2_A1_2:
                    case MatrixCombinationType.A3_4_A1_2:
                        option.MatrixGnd.Enabled = false;
                        break;
                }
            }
            else
            {
                option.MatrixGnd.Enabled = true;
            }
        }

        #endregion Option

        #region Pin

        /// <summary>
        /// Locks a pin's IO editor when any enabled function claims it: the ModeSwitch,
        /// PauseResume, Oky1Select or Oky2Select key, RESET_PIN, or either pin of a motor recover
        /// function. It then forces the mode for some claims. Later assignments win, so a pin that
        /// is MotorRecover1's output and also an enabled PauseResume, Reset or Oky1Select pin ends
        /// as Input. The ModeSwitch and Oky2Select keys and MotorRecover2's pins are locked but not
        /// forced; their callers set the mode.
        /// </summary>
        public static void PIN_IOModeRule(NY4Pin pin, NY4Option option)
        {
            var ioMode = pin.IO;
            ioMode.Enabled = !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.Oky1Select.Value == SwitchType.Enable &&
                             (pin.PinType == option.Oky1Select.Key.Value)) &&
                           !(option.Oky2Select.Value == SwitchType.Enable &&
                             (pin.PinType == option.Oky2Select.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.InputPin.Value || (pin.PinType == option.MotorRecover1.OutputPin.Value)))
                           && !(option.MotorRecover2.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover2.InputPin.Value || (pin.PinType == option.MotorRecover2.OutputPin.Value)));
            // MotorRecover1's sensor pin is made an input here, and its motor pin an output just
            // below.
            if (option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.InputPin.Value))
            {
                pin.IO.Value = PinIoModeType.Input;
            }
            if (option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.OutputPin.Value))
            {
                pin.IO.Value = PinIoModeType.Output;
            }
            if (option.PauseResume.Value == SwitchType.Enable && (pin.PinType == option.PauseResume.Key.Value))
            {
                pin.IO.Value = PinIoModeType.Input;
            }
            if (option.Reset.Value == SwitchType.Enable && (pin.PinType == RESET_PIN))
            {
                pin.IO.Value = PinIoModeType.Input;
            }
            if (option.Oky1Select.Value == SwitchType.Enable && (pin.PinType == option.Oky1Select.Key.Value))
            {
                pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Locks the output-type choice unless the pin is Output and is none of these: a recover
        /// function's sensor pin, the PauseResume or ModeSwitch key, or RESET_PIN. A locked choice,
        /// or a current value whose own list entry is disabled, falls back to R32K_L.
        /// </summary>
        public static void PIN_OutputTypeRule(NY4Pin pin, QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            var outputType = pin.OutputOption.OutputType;
            outputType.Enabled = pin.IO.Value == PinIoModeType.Output &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType ==
                              option.MotorRecover1.InputPin.Value)) &&
            !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType ==
                              option.MotorRecover2.InputPin.Value)) &&
            !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
            !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
            !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            // The && stops before the List lookup when the choice is locked, so the dictionary is
            // read only for an enabled output type.
            if (!(pin.OutputOption.OutputType.Enabled &&
                  pin.OutputOption.OutputType.List[pin.OutputOption.OutputType.Value].Enabled))
            {
                pin.OutputOption.OutputType.Value = PinOutputType.R32K_L;
            }
        }

        /// <summary>
        /// The input-type choice is unlocked only for an Input pin that is not a pin of an enabled
        /// recover function, the PauseResume key or RESET_PIN. The ModeSwitch key is not in that
        /// list, but it is forced to TOR whenever project.RuleEnable is set. Every locked choice is
        /// reset to TOR.
        /// </summary>
        public static void PIN_InputTypeRule(NY4Pin pin, NY4Option option, QSpeechProject project)
        {
            var inputType = pin.InputOption.InputType;
            inputType.Enabled = pin.IO.Value == PinIoModeType.Input && !(option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable && (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable && (pin.PinType == RESET_PIN));
            // This runs even when the choice is enabled, so the ModeSwitch key reads TOR whenever
            // rules are active.
            if (option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == pin.PinType && project.RuleEnable)
            { pin.InputOption.InputType.Value = PinInputType.TOR; }
            if (!pin.InputOption.InputType.Enabled)
            { pin.InputOption.InputType.Value = PinInputType.TOR; }
        }

        /// <summary>
        /// Runs the three first-page trigger rules. They do not read each other's results, but they
        /// do read the pin's EdgeLoop, Toggle and SentenceSeq values, so their results follow
        /// whatever those values are at the time of the call.
        /// </summary>
        public static void PIN_TriggerModeRule(NY4Pin pin, NY4Option option)
        {
            PIN_TriggerModeRule_EL(pin, option);
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        /// <summary>
        /// The EL trigger choice on the first page is unlocked for an Input pin that no enabled
        /// recover, PauseResume, ModeSwitch or Reset function holds. One more rule applies: when
        /// SentenceSeq is Enable, EdgeLoop must not be Disable and Toggle must not be Enable.
        /// Example: SentenceSeq Enable with EdgeLoop Disable locks EL and sets it to NONE. Oky keys
        /// are not in the claim list.
        /// </summary>
        public static void PIN_TriggerModeRule_EL(NY4Pin pin, NY4Option option)
        {
            var triggerModeEL = pin.InputOption.TriggerMode.EL;
            triggerModeEL.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN)) &&
                            !(pin.InputOption.EdgeLoop.Value == SwitchType.Disable &&
                             (pin.InputOption.SentenceSeq.Value == SwitchType.Enable)) &&
                           !(pin.InputOption.Toggle.Value == SwitchType.Enable && pin.InputOption.SentenceSeq.Value == SwitchType.Enable);
            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.NONE;
            }
        }

        /// <summary>
        /// The UH trigger choice has the same claim checks as EL, but any pin with EdgeLoop or
        /// Toggle enabled is locked, whatever SentenceSeq holds. A locked choice becomes NONE.
        /// </summary>
        public static void PIN_TriggerModeRule_UH(NY4Pin pin, NY4Option option)
        {
            var triggerModeUH = pin.InputOption.TriggerMode.UH;
            triggerModeUH.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           pin.InputOption.EdgeLoop.Value != SwitchType.Enable &&
                           pin.InputOption.Toggle.Value != SwitchType.Enable &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.NONE;
            }
        }

        /// <summary>
        /// The RI trigger choice uses exactly the UH conditions and is reset to NONE when locked.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(NY4Pin pin, NY4Option option)
        {
            var triggerModeRI = pin.InputOption.TriggerMode.RI;
            triggerModeRI.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           pin.InputOption.EdgeLoop.Value != SwitchType.Enable &&
                           pin.InputOption.Toggle.Value != SwitchType.Enable &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.NONE;
            }
        }

        /// <summary>
        /// Second-page versions of the three trigger rules.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(NY4Pin pin, NY4Option option)
        {
            PIN_TriggerModeRule_2nd_EL(pin, option);
            PIN_TriggerModeRule_2nd_UH(pin, option);
            PIN_TriggerModeRule_2nd_RI(pin, option);
        }

        /// <summary>
        /// Second-page EL uses the first-page conditions plus an enabled ModeSwitch, checked
        /// against InputOption_2nd's EdgeLoop, Toggle and SentenceSeq. With ModeSwitch off, every
        /// second-page trigger is locked and reset to NONE.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_EL(NY4Pin pin, NY4Option option)
        {
            var triggerModeEL = pin.InputOption_2nd.TriggerMode.EL;
            triggerModeEL.Enabled = option.ModeSwitch.Value == SwitchType.Enable &&
                           pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN)) &&
                           !(pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Disable &&
                             (pin.InputOption_2nd.SentenceSeq.Value == SwitchType.Enable)) &&
                           !(pin.InputOption_2nd.Toggle.Value == SwitchType.Enable && pin.InputOption_2nd.SentenceSeq.Value == SwitchType.Enable);
            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled)
            {
                pin.InputOption_2nd.TriggerMode.EL.Value = PinTriggerMode1.NONE;
            }
        }

        /// <summary>
        /// Second-page UH needs ModeSwitch on, and needs the second page's EdgeLoop and Toggle to
        /// be off.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_UH(NY4Pin pin, NY4Option option)
        {
            var triggerModeUH = pin.InputOption_2nd.TriggerMode.UH;
            triggerModeUH.Enabled = option.ModeSwitch.Value == SwitchType.Enable &&
                           pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           pin.InputOption_2nd.EdgeLoop.Value != SwitchType.Enable &&
                           pin.InputOption_2nd.Toggle.Value != SwitchType.Enable &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled)
            {
                pin.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.NONE;
            }
        }

        /// <summary>
        /// Second-page RI uses the same conditions as second-page UH.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_RI(NY4Pin pin, NY4Option option)
        {
            var triggerModeRI = pin.InputOption_2nd.TriggerMode.RI;
            triggerModeRI.Enabled = option.ModeSwitch.Value == SwitchType.Enable &&
                           pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           pin.InputOption_2nd.EdgeLoop.Value != SwitchType.Enable &&
                           pin.InputOption_2nd.Toggle.Value != SwitchType.Enable &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled)
            {
                pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.NONE;
            }
        }

        /// <summary>
        /// Debounce is unlocked for Input pins that are not used by an enabled recover function,
        /// the ModeSwitch key or RESET_PIN. The PauseResume key is not in that list, so it keeps
        /// its debounce setting while the other claimed pins fall back to D60_ms.
        /// </summary>
        public static void PIN_DebounceRule(NY4Pin pin, NY4Option option)
        {
            var debounce = pin.InputOption.Debounce;
            debounce.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            if (!pin.InputOption.Debounce.Enabled)
            {
                pin.InputOption.Debounce.Value = DebounceType.D60_ms;
            }
        }

        /// <summary>
        /// First-page Toggle is unlocked for Input pins free of recover, PauseResume, ModeSwitch
        /// and Reset claims. Its value is set to Disable when it is locked or when EdgeLoop is on.
        /// PIN_EdgeLoopRule does the reverse, so when both are on, the rule that runs first clears
        /// its own switch: with this rule first, as in the callers above, Toggle is cleared and
        /// EdgeLoop is kept.
        /// </summary>
        public static void PIN_ToggleOnOffRule(NY4Pin pin, NY4Option option)
        {
            var toggle = pin.InputOption.Toggle;
            toggle.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            pin.InputOption.Toggle.Value = (!pin.InputOption.Toggle.Enabled ||
                                             pin.InputOption.EdgeLoop.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption.Toggle.Value;
            // The second-page toggle also needs ModeSwitch, and uses the first-page Enabled flag
            // computed just above, so it is never unlocked where the first page is locked.
            pin.InputOption_2nd.Toggle.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.InputOption.Toggle.Enabled;
            pin.InputOption_2nd.Toggle.Value = (!pin.InputOption_2nd.Toggle.Enabled ||
                                                pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption_2nd.Toggle.Value;
        }

        /// <summary>
        /// A trigger function can be chosen only by an enabled Oky1Select or Oky2Select key that is
        /// an Input and is not also claimed by another function, and only while its EdgeLoop is
        /// off. Otherwise it is reset to Normal. The second page also needs ModeSwitch and checks
        /// its own EdgeLoop.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY4Pin pin, NY4Option option)
        {
            bool isOkyKeyInput = pin.IO.Value == PinIoModeType.Input &&
                        ((option.Oky1Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky1Select.Key.Value)) ||
                         (option.Oky2Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky2Select.Key.Value))) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          (pin.PinType == option.PauseResume.Key.Value)) &&
                        !(option.ModeSwitch.Value == SwitchType.Enable &&
                          (pin.PinType == option.ModeSwitch.Key.Value)) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          (pin.PinType == RESET_PIN));

            var triggerFunction = pin.InputOption.TriggerFunction;
            triggerFunction.Enabled = isOkyKeyInput &&
                           pin.InputOption.EdgeLoop.Value != SwitchType.Enable;
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Normal;
            }

            var triggerFunction2nd = pin.InputOption_2nd.TriggerFunction;
            // & between two bools evaluates both sides but gives the same result as &&. == binds
            // tighter than &, and & binds tighter than &&, so this reads as (ModeSwitch enabled &
            // isOkyKeyInput) && second-page EdgeLoop off.
            triggerFunction2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable & isOkyKeyInput &&
                            pin.InputOption_2nd.EdgeLoop.Value != SwitchType.Enable;
            if (!pin.InputOption_2nd.TriggerFunction.Enabled)
            {
                pin.InputOption_2nd.TriggerFunction.Value = PinTriggerFunciton.Normal;
            }
        }

        /// <summary>
        /// SentenceSeq is offered only on an enabled Oky key that is an Input and not claimed by
        /// another function, and only while LoopEnd is Disable. When locked, it is set to Disable.
        /// The second page also needs ModeSwitch and checks its own LoopEnd.
        /// </summary>
        public static void PIN_LevelSequentialRule(NY4Pin pin, NY4Option option)
        {
            bool isOkyKeyInput = ((option.Oky1Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky1Select.Key.Value)) ||
                         (option.Oky2Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky2Select.Key.Value))) &&
                        pin.IO.Value == PinIoModeType.Input &&
                        !(option.Reset.Value == SwitchType.Enable && pin.PinType == RESET_PIN) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable && pin.PinType == option.MotorRecover1.InputPin.Value) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable && pin.PinType == option.MotorRecover2.InputPin.Value) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable && pin.PinType == option.MotorRecover1.OutputPin.Value) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable && pin.PinType == option.MotorRecover2.OutputPin.Value) &&
                        !(option.PauseResume.Value == SwitchType.Enable && pin.PinType == option.PauseResume.Key.Value) &&
            !(option.ModeSwitch.Value == SwitchType.Enable && pin.PinType == option.ModeSwitch.Key.Value);

            var sentenceSeq = pin.InputOption.SentenceSeq;
            sentenceSeq.Enabled = isOkyKeyInput && pin.InputOption.LoopEnd.Value == SwitchType.Disable;
            if (!pin.InputOption.SentenceSeq.Enabled)
            {
                pin.InputOption.SentenceSeq.Value = SwitchType.Disable;
            }

            var sentenceSeq2nd = pin.InputOption_2nd.SentenceSeq;
            sentenceSeq2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable & isOkyKeyInput && pin.InputOption_2nd.LoopEnd.Value == SwitchType.Disable;
            if (!pin.InputOption_2nd.SentenceSeq.Enabled)
            {
                pin.InputOption_2nd.SentenceSeq.Value = SwitchType.Disable;
            }
        }

        /// <summary>
        /// EdgeLoop is unlocked for Input pins free of recover, PauseResume, ModeSwitch and Reset
        /// claims. It is cleared when locked or when Toggle is on, the counterpart of the check in
        /// PIN_ToggleOnOffRule. The second page follows the first page's Enabled flag and
        /// ModeSwitch.
        /// </summary>
        public static void PIN_EdgeLoopRule(NY4Pin pin, NY4Option option)
        {
            var edgeLoop = pin.InputOption.EdgeLoop;
            edgeLoop.Enabled = pin.IO.Value == PinIoModeType.Input &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                           !(option.MotorRecover1.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                           !(option.MotorRecover2.Value == SwitchType.Enable &&
                             (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                           !(option.PauseResume.Value == SwitchType.Enable &&
                             (pin.PinType == option.PauseResume.Key.Value)) &&
                           !(option.ModeSwitch.Value == SwitchType.Enable &&
                             (pin.PinType == option.ModeSwitch.Key.Value)) &&
                           !(option.Reset.Value == SwitchType.Enable &&
                             (pin.PinType == RESET_PIN));
            pin.InputOption.EdgeLoop.Value = (!pin.InputOption.EdgeLoop.Enabled ||
                                               pin.InputOption.Toggle.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption.EdgeLoop.Value;

            // The second-page flag is false whenever ModeSwitch is off, so the second-page
            // EdgeLoop is then cleared; PIN_LoopOnOffRule relies on this for its second page.
            pin.InputOption_2nd.EdgeLoop.Enabled = option.ModeSwitch.Value == SwitchType.Enable && pin.InputOption.EdgeLoop.Enabled;
            pin.InputOption_2nd.EdgeLoop.Value = (!pin.InputOption_2nd.EdgeLoop.Enabled ||
                                                  pin.InputOption_2nd.Toggle.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption_2nd.EdgeLoop.Value;
        }

        /// <summary>
        /// LoopOnOff is unlocked for a free Input pin only while EdgeLoop is Enable on the same
        /// page. It is cleared when locked or when LoopEnd is on.
        /// </summary>
        public static void PIN_LoopOnOffRule(NY4Pin pin, NY4Option option)
        {
            bool isFreeInput = pin.IO.Value == PinIoModeType.Input &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          (pin.PinType == option.PauseResume.Key.Value)) &&
                        !(option.ModeSwitch.Value == SwitchType.Enable &&
                          (pin.PinType == option.ModeSwitch.Key.Value)) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          (pin.PinType == RESET_PIN));

            var loopOnOff = pin.InputOption.LoopOnOff;
            loopOnOff.Enabled = isFreeInput && pin.InputOption.EdgeLoop.Value == SwitchType.Enable;
            pin.InputOption.LoopOnOff.Value = (!pin.InputOption.LoopOnOff.Enabled ||
                                                pin.InputOption.LoopEnd.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption.LoopOnOff.Value;

            var loopOnOff2nd = pin.InputOption_2nd.LoopOnOff;
            // There is no ModeSwitch test here. The second page is locked through
            // InputOption_2nd.EdgeLoop, which PIN_EdgeLoopRule clears when ModeSwitch is off, so
            // the result depends on that rule having run first.
            loopOnOff2nd.Enabled = isFreeInput && pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Enable;
            pin.InputOption_2nd.LoopOnOff.Value = (!pin.InputOption_2nd.LoopOnOff.Enabled ||
                                                   pin.InputOption_2nd.LoopEnd.Value == SwitchType.Enable)
                ? SwitchType.Disable
                : pin.InputOption_2nd.LoopOnOff.Value;
        }

        /// <summary>
        /// LoopEnd is unlocked only for an enabled Oky key that is an Input, is free of other
        /// claims and has EdgeLoop on. It is cleared when locked or when LoopOnOff is on.
        /// PIN_LoopOnOffRule clears LoopOnOff when LoopEnd is on, so running that rule first, as
        /// the callers above do, keeps LoopEnd when both were set.
        /// </summary>
        public static void PIN_LoopEndRule(NY4Pin pin, NY4Option option)
        {
            bool isOkyKeyInput = ((option.Oky1Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky1Select.Key.Value)) ||
                         (option.Oky2Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky2Select.Key.Value))) &&
                        pin.IO.Value == PinIoModeType.Input &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          (pin.PinType == option.PauseResume.Key.Value)) &&
                        !(option.ModeSwitch.Value == SwitchType.Enable &&
                          (pin.PinType == option.ModeSwitch.Key.Value)) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          (pin.PinType == RESET_PIN));

            var loopEnd = pin.InputOption.LoopEnd;
            loopEnd.Enabled = isOkyKeyInput && pin.InputOption.EdgeLoop.Value == SwitchType.Enable;
            if (!pin.InputOption.LoopEnd.Enabled ||
                pin.InputOption.LoopOnOff.Value == SwitchType.Enable)
            {
                pin.InputOption.LoopEnd.Value = SwitchType.Disable;
            }

            var loopEnd2nd = pin.InputOption_2nd.LoopEnd;
            loopEnd2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable & isOkyKeyInput &&
                            pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Enable;
            if (!pin.InputOption_2nd.LoopEnd.Enabled ||
                pin.InputOption_2nd.LoopOnOff.Value == SwitchType.Enable)
            {
                pin.InputOption_2nd.LoopEnd.Value = SwitchType.Disable;
            }
        }

        public static void PIN_OKYResetOnOffRule(NY4Pin pin, QSpeechProject project)
        {
            // The OKY reset switch is unlocked for an enabled Oky key that is an Input and free of
            // other claims, when at least one other unclaimed pin is an Input, and when the
            // trigger function's number differs from SwitchType.Enable's number. Example: if the
            // Oky1Select key is the only input pin, noOtherInputPin is true, and both pages' reset
            // switches are cleared to Disable.
            NY4Option option = (NY4Option)project.Option;
            // noOtherInputPin is true when every pin outside the function set is non-input. The OKY exemption
            // applies only to the pin being ruled, so the other OKY key still counts.
            bool noOtherInputPin = project.Pins.Where(item => !(option.Oky1Select.Value == SwitchType.Enable &&
                          item.Key == option.Oky1Select.Key.Value && (pin.PinType == item.Key)) &&
                        !(option.Oky2Select.Value == SwitchType.Enable &&
                          item.Key == option.Oky2Select.Key.Value && (pin.PinType == item.Key)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          item.Key == option.MotorRecover1.InputPin.Value) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          item.Key == option.MotorRecover2.InputPin.Value) &&
                        !(option.ModeSwitch.Value == SwitchType.Enable &&
                          item.Key == option.ModeSwitch.Key.Value) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          item.Key == option.PauseResume.Key.Value) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          item.Key == RESET_PIN))
                .All(item => item.Value.IO.Value != PinIoModeType.Input);

            // The same Oky key test that the trigger function rule uses, applied to the pin being
            // ruled.
            bool isOkyKeyInput = pin.IO.Value == PinIoModeType.Input &&
                        ((option.Oky1Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky1Select.Key.Value)) ||
                         (option.Oky2Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky2Select.Key.Value))) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.InputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.InputPin.Value)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover1.OutputPin.Value)) &&
                        !(option.MotorRecover2.Value == SwitchType.Enable &&
                          (pin.PinType == option.MotorRecover2.OutputPin.Value)) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          (pin.PinType == option.PauseResume.Key.Value)) &&
                        !(option.ModeSwitch.Value == SwitchType.Enable &&
                          (pin.PinType == option.ModeSwitch.Key.Value)) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          (pin.PinType == RESET_PIN));

            var reset = pin.InputOption.Reset;
            // The trigger function enum is compared with SwitchType.Enable through their
            // underlying integers, so this test depends on the numeric values of both enums.
            reset.Enabled = isOkyKeyInput && !noOtherInputPin && (int)pin.InputOption.TriggerFunction.Value != (int)SwitchType.Enable;
            if (!pin.InputOption.Reset.Enabled)
            {
                pin.InputOption.Reset.Value = SwitchType.Disable;
            }

            var reset2nd = pin.InputOption_2nd.Reset;
            // The second page also requires ModeSwitch and checks the second-page trigger
            // function.
            reset2nd.Enabled = option.ModeSwitch.Value == SwitchType.Enable & isOkyKeyInput && !noOtherInputPin && (int)pin.InputOption_2nd.TriggerFunction.Value != (int)SwitchType.Enable;
            if (!pin.InputOption_2nd.Reset.Enabled)
            {
                pin.InputOption_2nd.Reset.Value = SwitchType.Disable;
            }
        }

        #endregion Pin

        #region Sentence

        /// <summary>
        /// The first sentence page is enabled when Oky1Select, Oky2Select or PowerOnPlay is on, or
        /// when any project pin is an Input. A project whose option is not an NY4Option is left
        /// untouched, because the as cast then yields null.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            NY4Option option = project.Option as NY4Option;
            if (option != null)
            {
                project.Sentences.Enabled = new[]
                {
                    option.Oky1Select.Value,
                    option.Oky2Select.Value,
                    option.PowerOnPlay.Value
                }.Any(item => item == SwitchType.Enable) ||
                                            project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
            }
        }

        /// <summary>
        /// The second page needs ModeSwitch, and it counts only input pins whose IO editor is
        /// unlocked. Input pins locked by a function, such as the enabled PauseResume key,
        /// therefore do not enable it by themselves, as they can on the first page.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project)
        {
            NY4Option option = project.Option as NY4Option;
            if (option != null)
            {
                Option_Sentence sentencesPage2 = project.Sentences_Page2;
                sentencesPage2.Enabled = (new[]
                {
                    option.Oky1Select.Value,
                    option.Oky2Select.Value,
                    option.PowerOnPlay_2nd.Value
                }.Any(item => item == SwitchType.Enable) || project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.Input)) &&
                               option.ModeSwitch.Value == SwitchType.Enable;
            }
        }
        
        /// <summary>
        /// Refreshes a section's derived data from its audio file; nothing happens if section.Path
        /// does not name an existing file. On reload it reuses the sample count, rate and type
        /// already stored in the section. Otherwise it probes the file, and if no audio source is
        /// found, the count and rate stay 0 and the type stays Unknown.
        /// </summary>
        public static void ModifySectionData(QSpeechProject project, NY3Section section, bool isReLoadFile = false)
        {
            if (System.IO.File.Exists(section.Path.Value))
            {
                int sourceData = 0;
                int sampleRate = 0;
                Quaneno.Core.FileType fileType = Quaneno.Core.FileType.Unknown;
                if (isReLoadFile)
                {
                    sourceData = section.SourceData.Length;
                    sampleRate = section.SampleRate;
                    fileType = section.AudionType;
                }
                else
                {
                    // When the probe returns null, the zero and Unknown values set above are
                    // passed on unchanged.
                    Quaneno.Audio.Core.IRawAudioSource audio = Quaneno.QSpeech.Core.Factory.EncodeFactory.AudioSourceSearch(section.Path.Value);
                    if (audio != null)
                    {
                        sourceData = audio.Format.SampleCount;
                        sampleRate = audio.Format.SamplesPerSecond;
                        fileType = audio.FileType;
                    }
                }
                // The ROM word size comes from the sample count, the section's Factor and the
                // Frame32 frame size; both byte arrays below get this length.
                int wordSize = Quaneno.Audio.Encode.VoiceEncodeManager.GetTargetROMSizeInWord(new Quaneno.Audio.Encode.NY4SampleCountRomSizeConfig(sourceData, section.Factor.Value, Quaneno.Core.NY4VoiceFrameSize.Frame32));
                // The section receives a zero-filled short array of sourceData samples, two
                // zero-filled byte arrays of wordSize bytes, the type, the rate and 0. The
                // project's voice ROM size is then recomputed for this section.
                section.ModifySectionData(new short[sourceData], new byte[wordSize], new byte[wordSize], fileType, sampleRate, 0);
                project.CalculateVoiceRomSize(section);
            }
        }

        /// <summary>
        /// Sets whether the pin offers output signals, true only when it is an Output, and then
        /// visits every step of every table in the sentence. Each step's signal list is rebuilt,
        /// its value is normalised when project.RuleEnable is on, and its Enabled flag is set from
        /// the pin. The last of these reads OutputSignalEnabled, so it must follow the assignment
        /// at the top.
        /// </summary>
        public static void OutputSignalRule(Option_Sentence sentence, NY4Pin pin, QSpeechProject project)
        {
            bool value = pin.IO.Value == PinIoModeType.Output;
            pin.OutputSignalEnabled = value;
            // SelectMany turns the steps of all table keys into one sequence, so a single loop
            // covers the whole sentence.
            foreach (NY3Step item in sentence.Items.Keys.SelectMany(table => sentence[table]))
            {
                ModifyStepOutputSignalList(item, pin);

                if (project.RuleEnable)
                {
                    ModifyOutputSignal(item, pin.PinType);
                }

                STEP_OutputSignalRule(item, pin);
            }
        }

        public static void ModifyStepOutputSignalList(NY3Step step, NY4Pin pin)
        {
            // Delegates to GlobalRule_NY4B with the NY4BB series.
            GlobalRule_NY4B.ModifyOutputSignalList(ChipSeries.NY4BB, step, pin);
        }

        /// <summary>
        /// Clears a step's signal for one pin when the step has no section, or when the section is
        /// not MicrosoftPCM audio and the current signal is one of GlobalRule_NY4B.QIOItems. Other
        /// values are kept.
        /// </summary>
        public static void ModifyOutputSignal(NY3Step step, PinType type)
        {
            if (step.Section.Value == null)
            {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else
            {
                if (step.Section.Value.AudionType != Quaneno.Core.FileType.MicrosoftPCM && GlobalRule_NY4B.QIOItems.Any(item => item == step.OutputSignal[type].Value))
                {
                    step.OutputSignal[type].Value = StepOutputSignalType.None;
                }
            }
        }

        /// <summary>
        /// Copies the pin's OutputSignalEnabled to the step's signal. A section on a virtual path
        /// locks the signal and returns before the reset, so its value stays as it was. Otherwise a
        /// locked signal is set to None.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step, NY4Pin pin)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;

            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }

            if (!step.OutputSignal[pin.PinType].Enabled)
            {
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
            }
        }
        /// <summary>
        /// Fits a range's sentence list to a sentence count. When index is past the end
        /// (sentenceCount &lt; index + 1), the list is filled with every valid index and entries at
        /// or above the count are dropped; a locked range whose value is missing and not -1 then
        /// moves to Count - 1. Otherwise the list is cut down to index alone, and a locked range
        /// takes index as its value.
        /// </summary>
        public static void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount)
        {
            if (sentenceCount < (index + 1))
            {
                // Example: count 3, index 5, list 1, 7. Adding 0 and 2 gives 1, 7, 0, 2; dropping
                // 7 leaves 1, 0, 2; a locked value 7 then becomes 2.
                for (int i = 0; i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }

                // Walks backwards, so RemoveAt never shifts entries that have not been checked
                // yet.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // A value of -1 is left alone, and so is the value of an enabled range.
                if ((!range.Enabled) && !(range.SentenceList.Contains(range.Value)) && range.Value != -1)
                {
                    range.Value = range.SentenceList.Count - 1;
                }
            }
            else
            {
                if (!range.SentenceList.Contains(index))
                {
                    range.SentenceList.Add(index);
                }
                if (!range.Enabled)
                {
                    range.Value = index;
                }

                // Example: index 2 with list 0, 1. First 2 is added, then 0 and 1 are removed,
                // leaving only 2.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Sets the power-on play ranges. Each page's POP sentence is enabled from that page's
        /// PowerOnPlay switch, and its value becomes -1 if it is not below that page's TOR sentence
        /// count.
        /// </summary>
        public static void POPRangeRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;

            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            SentenceRangeRule(project.Sentences.POPSentence, project.Sentences, false);

            project.Sentences_Page2.POPSentence.Enabled = option.PowerOnPlay_2nd.Value == SwitchType.Enable;
            SentenceRangeRule(project.Sentences_Page2.POPSentence, project.Sentences_Page2, false);
        }

        /// <summary>
        /// Sets the range to -1 when resetValue is true, or when its value is not below the TOR
        /// table's sentence count; the TOR count is used whatever table the range points at.
        /// Example: with a count of 4, value 4 becomes -1 and value 3 is kept. A value of -1 passes
        /// whenever the count is 0 or more.
        /// </summary>
        public static void SentenceRangeRule(RuleOption_SentenceRange<int> range, Option_Sentence sentence, bool resetValue = false)
        {
            if (resetValue || range.Value >= sentence[StepTableType.TOR].SentenceCount)
            {
                range.Value = -1;
            }
        }

        /// <summary>
        /// Per-pin ranges. The first-page range can be used on an Input pin that no enabled
        /// function claims; the second-page range also needs ModeSwitch. Both are then checked
        /// against their own page's TOR count.
        /// </summary>
        public static void SentenceRangeRule(NY4Pin pin, QSpeechProject project, bool resetValue = false)
        {
            NY4Option option = (NY4Option)project.Option;
            // isFreePin uses the same claim list as the IO lock in PIN_IOModeRule.
            bool isFreePin = !(option.ModeSwitch.Value == SwitchType.Enable &&
                          (pin.PinType == option.ModeSwitch.Key.Value)) &&
                        !(option.PauseResume.Value == SwitchType.Enable &&
                          (pin.PinType == option.PauseResume.Key.Value)) &&
                        !(option.Oky1Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky1Select.Key.Value)) &&
                        !(option.Oky2Select.Value == SwitchType.Enable &&
                          (pin.PinType == option.Oky2Select.Key.Value)) &&
                        !(option.Reset.Value == SwitchType.Enable &&
                          (pin.PinType == RESET_PIN)) &&
                        !(option.MotorRecover1.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover1.InputPin.Value || (pin.PinType == option.MotorRecover1.OutputPin.Value)))
                        && !(option.MotorRecover2.Value == SwitchType.Enable && (pin.PinType == option.MotorRecover2.InputPin.Value || (pin.PinType == option.MotorRecover2.OutputPin.Value)));
            pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input && isFreePin;
            SentenceRangeRule(pin.Range, project.Sentences, resetValue);

            pin.Range_2nd.Enabled = pin.Range.Enabled && option.ModeSwitch.Value == SwitchType.Enable;
            SentenceRangeRule(pin.Range_2nd, project.Sentences_Page2, resetValue);
        }
        /// <summary>
        /// Removes from the caller's list the pins used by the selected matrix combination; NORMAL
        /// removes nothing. Each chain starts from Matrix_CLK plus M2 and M3, with A3 added for
        /// M3_2 and A3 and O1 added for A3_4. The plain, EXTEND and A1_1 steps then add the first
        /// one, two or three of Matrix_GND, Matrix_SIG and Matrix_RESET, one fewer while MatrixGnd
        /// is on. A1_2 always adds all three.
        /// </summary>
        public static void ClearMatrixCombinationPins(NY4Option option, List<PinType> list)
        {
            if (option.MatrixCombination.Value != MatrixCombinationType.NORMAL)
            {
                // Starts empty, so a value not listed in the switch removes nothing.
                var removeList = new PinType[0];
                switch (option.MatrixCombination.Value)
                {
                    case MatrixCombinationType.M2_1:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK } : new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND };
                        break;
                    case MatrixCombinationType.M2_1_EXTEND:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND } : new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG };
                        break;
                    case MatrixCombinationType.M2_1_A1_1:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG } : new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                    case MatrixCombinationType.M2_1_A1_2:
                        removeList = new[] { PinType.M2, PinType.M3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                    case MatrixCombinationType.M3_2:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND };
                        break;
                    // Example: M3_2_EXTEND with MatrixGnd off removes M2, M3, A3, Matrix_CLK,
                    // Matrix_GND and Matrix_SIG; with MatrixGnd on, Matrix_SIG stays.
                    case MatrixCombinationType.M3_2_EXTEND:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG };
                        break;
                    case MatrixCombinationType.M3_2_A1_1:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                    case MatrixCombinationType.M3_2_A1_2:
                        removeList = new[] { PinType.M2, PinType.M3, PinType.A3, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                    case MatrixCombinationType.A3_4:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND };
                        break;
                    case MatrixCombinationType.A3_4_EXTEND:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG };
                        break;
                    case MatrixCombinationType.A3_4_A1_1:
                        removeList = option.MatrixGnd.Value == SwitchType.Enable ? new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG } : new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                    case MatrixCombinationType.A3_4_A1_2:
                        removeList = new[] { PinType.M2, PinType.M3, PinType.A3, PinType.O1, PinType.Matrix_CLK, PinType.Matrix_GND, PinType.Matrix_SIG, PinType.Matrix_RESET };
                        break;
                }
                // Only pins present in the list are removed. The list is edited in place, which is
                // how every caller sees the result.
                foreach (var removePin in removeList.Where(list.Contains))
                {
                    list.Remove(removePin);
                }
            }
        }
        /// <summary>
        /// Enables the TOR and PCM step tables on each page from whatever uses them. Oky1Select
        /// uses TOR and Oky2Select uses PCM on both pages. An enabled POP sentence of that table
        /// type uses the table on its own page, and so does any pin whose range on that page is
        /// enabled with that type. Second-page tables also require ModeSwitch.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
            bool torUsed = option.Oky1Select.Value == SwitchType.Enable ||
                        (project.Sentences.POPSentence.Enabled &&
                         project.Sentences.POPSentence.SentenceType.Value == StepTableType.TOR);
            bool torUsedPage2 = option.Oky1Select.Value == SwitchType.Enable ||
                         (project.Sentences_Page2.POPSentence.Enabled &&
                          project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.TOR);
            bool pcmUsed = option.Oky2Select.Value == SwitchType.Enable ||
                         (project.Sentences.POPSentence.Enabled &&
                          project.Sentences.POPSentence.SentenceType.Value == StepTableType.PCM);
            bool pcmUsedPage2 = option.Oky2Select.Value == SwitchType.Enable ||
                         (project.Sentences_Page2.POPSentence.Enabled &&
                          project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.PCM);
            // The flags accumulate with |=, so a single pin range of a type is enough to enable
            // that table.
            foreach (KeyValuePair<PinType, NY4Pin> pin in pins)
            {
                torUsed |= (pin.Value.Range.Enabled && pin.Value.Range.SentenceType.Value == StepTableType.TOR);
                torUsedPage2 |= (pin.Value.Range_2nd.Enabled &&
                          pin.Value.Range_2nd.SentenceType.Value == StepTableType.TOR);
                pcmUsed |= (pin.Value.Range.Enabled && pin.Value.Range.SentenceType.Value == StepTableType.PCM);
                pcmUsedPage2 |= (pin.Value.Range_2nd.Enabled &&
                          pin.Value.Range_2nd.SentenceType.Value == StepTableType.PCM);
            }
            project.Sentences[StepTableType.TOR].Enabled = torUsed;
            // & between bools here gives the same result as &&, so with ModeSwitch off both
            // second-page tables are disabled whatever the usage flags hold.
            project.Sentences_Page2[StepTableType.TOR].Enabled = option.ModeSwitch.Value == SwitchType.Enable & torUsedPage2;
            project.Sentences[StepTableType.PCM].Enabled = pcmUsed;
            project.Sentences_Page2[StepTableType.PCM].Enabled = option.ModeSwitch.Value == SwitchType.Enable & pcmUsedPage2;
        }

        #endregion Sentence

        #region
        /// <summary>
        /// 剋Rom建構式
        /// </summary>
        public static readonly RomSizeCollection_NY4AB ROMS = new RomSizeCollection_NY4AB();

        #endregion
    }
}
