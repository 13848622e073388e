/*
 * Applies the NY4BB chip's configuration rules, keeping function options, per-pin settings,
 * sentence ranges, step tables and step output signals consistent by setting Enabled flags and
 * forcing fallback values on settings that become disabled. A function counts as in use while its
 * Value is Off. The OPTION_ rules for keyed functions copy a chip candidate pin list, strip pins
 * held by other in-use functions, RESET_PIN and the active matrix combination, then rebuild the
 * selectable list and reselect a free pin. The input and output rules look up the chosen pin in
 * the project and run PIN_ rules on it, which lock settings on pins a function owns. Several rules
 * read values that others write, so call order matters.
 */
using Quaneno.Audio.Encode;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using System.IO;
using System.Speech.AudioFormat;
using Quaneno.Audio.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4 {
    /// <summary>
    /// Holds only static members and keeps no state of its own beyond the two read-only fields.
    /// Every rule reads and mutates the NY4Option, NY4Pin, step or project passed in, so any rule
    /// can be re-run and simply recomputes its flags from the current values.
    /// </summary>
    internal class NY4BBRule {
        /// <summary>
        /// Pin used by the Reset function; many rules keep it away from other functions while Reset
        /// is in use. PIN_OKYResetOnOffRule and the matrix pin tables name P_B7 directly instead of
        /// this constant, so changing it here does not change them.
        /// </summary>
        public const PinType RESET_PIN = PinType.P_B7;
        /// <summary>
        /// Created once when the type is initialized and shared by all callers; nothing in these
        /// rules writes to it.
        /// </summary>
        public static readonly RomSizeCollection_NY4BB ROMS = new RomSizeCollection_NY4BB();

        /// <summary>
        /// Recomputes which pins the ModeSwitch key may use and whether ModeSwitch can be offered
        /// at all. It starts from the chip's ModeSwitchInput pins, drops pins claimed by in-use
        /// MotorRecover1/2 (input and output), Oky1Select, Oky2Select, PauseResume, TestMode and
        /// Reset and by the current matrix combination, then syncs Key.List and Key.Value with what
        /// is left.
        /// </summary>
        public static void OPTION_ModeSwitchRule(NY4Option option) {
            // The order of this list drives both the list sort and the fallback choice below,
            // because inputPins keeps that order while items are removed from it.
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType. ModeSwitchInput);
            // A separate copy: candidatePins must stay complete so the loop below can also visit,
            // and drop from Key.List, pins that are no longer free.
            var inputPins = new List<PinType>(candidatePins);
            // A pin is excluded only while the function owning it is in use (Value Off); an unused
            // function frees its pins. List.Remove takes out only one occurrence.
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            // Reset has no selectable key; while it is in use it always holds RESET_PIN.
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            // Must come after the function exclusions and before Count is read, otherwise pins
            // wired into the key matrix would still count as free.
            ClearMatrixCombinationPins(option, inputPins);
            // ModeSwitch stays selectable while at least one candidate pin is free; with zero free
            // pins the option is disabled and its stored key is left as it was.
            option.ModeSwitch.Enabled = inputPins.Count > 0;
            // Syncs Key.List with the free pins. Example: if the candidates were P_A0, P_A1, P_A2
            // and PauseResume were in use on P_A1 while ModeSwitch's key is P_A1, inputPins is
            // P_A0, P_A2; those two are added, P_A1 is removed, and the step after the loop moves
            // Key.Value to P_A0. If no pin is free, the current key is kept when it is a
            // candidate, so the list still shows the stored choice.
            foreach (var pinType in candidatePins) {
                if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.ModeSwitch.Key.Value)) {
                    // New entries are created enabled and tagged with the NY4BB series; an entry
                    // already in the list is kept as the same object.
                    if (!option.ModeSwitch.Key.List.ContainsKey(pinType)) option.ModeSwitch.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                }
                // Re-sorts into the chip's ModeSwitchInput order on every iteration, so entries
                // added by the line above end up in pin order rather than insertion order; the
                // order is requested from OptionFactory again each time.
                option.ModeSwitch.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(pinType)) {
                    // Exception to the removal: when nothing is free, the current key stays in the
                    // list, matching the add branch above.
                    if (!(inputPins.Count == 0 && pinType == option.ModeSwitch.Key.Value)) {
                        if (option.ModeSwitch.Key.List.ContainsKey(pinType)) option.ModeSwitch.Key.List.Remove(pinType);
                    }
                }
            }
            // Moves the key to the first free pin in candidate order only if its current pin is no
            // longer free and a free pin exists; a still-free key is never changed, and with no
            // free pin the key keeps its unavailable value.
            if (!inputPins.Contains(option.ModeSwitch.Key.Value) && inputPins.Count > 0) option.ModeSwitch.Key.Value = inputPins[0];
        }

        /// <summary>
        /// Applies pin-level rules to the pin chosen as the ModeSwitch key and, while ModeSwitch is
        /// in use, sets that pin to Input. If the project has no pin for the key, only Key.Enabled
        /// is updated.
        /// </summary>
        public static void OPTION_ModeSwitch_InputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            // The key is editable only while ModeSwitch is in use; this is set before the lookup
            // so it is refreshed even when the pin is missing.
            option.ModeSwitch.Key.Enabled = option.ModeSwitch.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.ModeSwitch.Key.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            // PIN_IOModeRule does not force the ModeSwitch pin's mode, so this branch can run
            // whether or not ModeSwitch is in use. Every rule called here requires Input, so on an
            // Output pin the trigger modes fall back to Disable and both ranges are disabled and
            // checked against the sentence count.
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                SentenceRangeRule(pin, project);
            }
            // Done last, after the rules above have run on the old IO mode, so the key pin ends up
            // Input whenever ModeSwitch is in use.
            if (option.ModeSwitch.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Same list maintenance as OPTION_ModeSwitchRule, for the Oky1Select key. Pins held by
        /// in-use MotorRecover1/2, Oky2Select, ModeSwitch, PauseResume and Reset are excluded along
        /// with the matrix pins; TestMode's key is not among them.
        /// </summary>
        public static void OPTION_Oky1SelectRule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType. ModeSwitchInput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            // Enabled while at least one free pin remains.
            option.Oky1Select.Enabled = inputPins.Count > 0;
            foreach (var pinType in candidatePins) {
                if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.Oky1Select.Key.Value)) {
                    if (!option.Oky1Select.Key.List.ContainsKey(pinType)) option.Oky1Select.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                }
                option.Oky1Select.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(pinType)) {
                    if (!(inputPins.Count == 0 && pinType == option.Oky1Select.Key.Value)) {
                        if (option.Oky1Select.Key.List.ContainsKey(pinType)) option.Oky1Select.Key.List.Remove(pinType);
                    }
                }
            }
            // Same fallback as for ModeSwitch: only an unavailable key moves, to the first free
            // candidate.
            if (!inputPins.Contains(option.Oky1Select.Key.Value) && inputPins.Count > 0) option.Oky1Select.Key.Value = inputPins[0];
        }

        /// <summary>
        /// Maintains the Oky2Select key list like the Oky1Select rule, excluding pins of in-use
        /// MotorRecover1/2, Oky1Select, ModeSwitch, PauseResume and Reset plus the matrix pins.
        /// </summary>
        public static void OPTION_Oky2SelectRule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType. ModeSwitchInput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            // Unlike the other keyed rules, Enabled is set to false however many pins are free;
            // Key.List and Key.Value are still kept in sync below.
            option.Oky2Select.Enabled = false;
            foreach (var pinType in candidatePins) {
                if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.Oky2Select.Key.Value)) {
                    if (!option.Oky2Select.Key.List.ContainsKey(pinType)) option.Oky2Select.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                }
                option.Oky2Select.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(pinType)) {
                    if (!(inputPins.Count == 0 && pinType == option.Oky2Select.Key.Value)) {
                        if (option.Oky2Select.Key.List.ContainsKey(pinType)) option.Oky2Select.Key.List.Remove(pinType);
                    }
                }
            }
            if (!inputPins.Contains(option.Oky2Select.Key.Value) && inputPins.Count > 0) option.Oky2Select.Key.Value = inputPins[0];
        }

        /// <summary>
        /// Runs the input-pin rules on the Oky1Select key pin, then sets it to Input while
        /// Oky1Select is in use. PIN_IOModeRule already makes the key Input while the function is
        /// in use, so the Output branch runs only for an unused Oky1Select whose pin is Output,
        /// where each rule, needing Input, disables its setting and resets it.
        /// </summary>
        public static void OPTION_Oky1Select_InputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.Oky1Select.Key.Enabled = option.Oky1Select.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
                PIN_ToggleOnOffRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                // Reads TriggerFunction.Value, so it must stay after PIN_TriggerFunctionRule; it
                // takes the whole project because it scans every pin's IO mode.
                PIN_OKYResetOnOffRule(pin, project);
                // Reads LoopEnd.Value as currently stored; PIN_LoopEndRule, which may change it,
                // runs after this call.
                PIN_LevelSequentialRule(pin, option);
                PIN_EdgeLoopRule(pin, option);
                // LoopOnOff and LoopEnd each force the other to On when one is Off, and both read
                // EdgeLoop, which PIN_EdgeLoopRule has just set.
                PIN_LoopOnOffRule(pin, option);
                PIN_LoopEndRule(pin, option);
            }
            if (option.Oky1Select.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Oky2Select counterpart of the ModeSwitch input rule: only the trigger-mode rules run on
        /// the Output path, and the key pin is set to Input while Oky2Select is in use.
        /// PIN_IOModeRule already forces that Input, so the branch runs only when Oky2Select is
        /// unused.
        /// </summary>
        public static void OPTION_Oky2Select_InputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.Oky2Select.Key.Enabled = option.Oky2Select.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.Oky2Select.Key.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
            }
            if (option.Oky2Select.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Decides whether MotorRecover1 can be offered, then refreshes its sensor input and motor
        /// output pin choices. Candidates are the chip's MotorRecover1_SeneorInput pins minus pins
        /// of the other in-use functions and the matrix; TestMode is not among the exclusions here.
        /// </summary>
        public static void OPTION_MotorRecover1Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover1_SeneorInput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            // Needs at least two free pins, one for the sensor input and a different one for the
            // motor output. Example: with exactly one free pin Enabled is false, and the pin rules
            // below then switch MotorRecover1's Value to On.
            option.MotorRecover1.Enabled = inputPins.Count > 1;
            // Both read MotorRecover1.Enabled, so they must run after it is set; the input rule
            // runs first so the output rule excludes the freshly chosen input pin.
            OPTION_MotorRecover1_InputPin_Rule(option);
            OPTION_MotorRecover1_OutputPin_Rule(option);
        }

        /// <summary>
        /// MotorRecover2 counterpart. Its availability is judged from the MotorRecover2_MotorOutput
        /// candidate list, while OPTION_MotorRecover2_InputPin_Rule later uses
        /// MotorRecover2_SeneorInput.
        /// </summary>
        public static void OPTION_MotorRecover2Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover2_MotorOutput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            option.MotorRecover2.Enabled = inputPins.Count > 1;
            OPTION_MotorRecover2_InputPin_Rule(option);
            OPTION_MotorRecover2_OutputPin_Rule(option);
        }

        /// <summary>
        /// Rebuilds the MotorRecover1 sensor-input choice list. Unlike OPTION_MotorRecover1Rule it
        /// also excludes TestMode's key and MotorRecover1's own output pin, so the output pin is
        /// left out of the input choices unless it is the current input and nothing else is free.
        /// </summary>
        public static void OPTION_MotorRecover1_InputPin_Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover1_SeneorInput);
            var inputPins = new List<PinType>(candidatePins);

            // Unconditional: applies whether or not MotorRecover1 is in use, because it separates
            // the pair's own two pins.
            if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            // Enabled comes from OPTION_MotorRecover1Rule; when true, the list is synced as in the
            // keyed rules, except that the sort runs once after the loop.
            if (option.MotorRecover1.Enabled) {
                foreach (var pinType in candidatePins) {
                    if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.MotorRecover1.InputPin.Value)) {
                        if (!option.MotorRecover1.InputPin.List.ContainsKey(pinType)) option.MotorRecover1.InputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                    if (!inputPins.Contains(pinType)) {
                        if (!(inputPins.Count == 0 && pinType == option.MotorRecover1.InputPin.Value)) {
                            if (option.MotorRecover1.InputPin.List.ContainsKey(pinType)) option.MotorRecover1.InputPin.List.Remove(pinType);
                        }
                    }
                }
                // Orders by the ModeSwitchInput list, not by the MotorRecover1_SeneorInput list
                // the candidates came from.
                option.MotorRecover1.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(option.MotorRecover1.InputPin.Value) && inputPins.Count > 0) {
                    option.MotorRecover1.InputPin.Value = inputPins[0];
                }
            } else {
                // No room for the pair: the function is switched to On, meaning not in use, and
                // the pin list is left untouched.
                option.MotorRecover1.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Same as the MotorRecover1 input rule for MotorRecover2: always excludes its own output
        /// pin, plus pins of other in-use functions (TestMode included) and the matrix, before
        /// syncing InputPin.
        /// </summary>
        public static void OPTION_MotorRecover2_InputPin_Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover2_SeneorInput);
            var inputPins = new List<PinType>(candidatePins);

            if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            if (option.MotorRecover2.Enabled) {
                foreach (var pinType in candidatePins) {
                    if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.MotorRecover2.InputPin.Value)) {
                        if (!option.MotorRecover2.InputPin.List.ContainsKey(pinType)) option.MotorRecover2.InputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                    if (!inputPins.Contains(pinType)) {
                        if (!(inputPins.Count == 0 && pinType == option.MotorRecover2.InputPin.Value)) {
                            if (option.MotorRecover2.InputPin.List.ContainsKey(pinType)) option.MotorRecover2.InputPin.List.Remove(pinType);
                        }
                    }
                }
                option.MotorRecover2.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(option.MotorRecover2.InputPin.Value) && inputPins.Count > 0) {
                    option.MotorRecover2.InputPin.Value = inputPins[0];
                }
            } else {
                option.MotorRecover2.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Rebuilds the MotorRecover1 motor-output choice list from the MotorRecover1_MotorOutput
        /// candidates. It drops MotorRecover1's input pin first; since OPTION_MotorRecover1Rule
        /// calls the input rule before this one, that is the input just chosen.
        /// </summary>
        public static void OPTION_MotorRecover1_OutputPin_Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover1_MotorOutput);
            var inputPins = new List<PinType>(candidatePins);

            if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            if (option.MotorRecover1.Enabled) {
                foreach (var pinType in candidatePins) {
                    if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.MotorRecover1.OutputPin.Value)) {
                        if (!option.MotorRecover1.OutputPin.List.ContainsKey(pinType)) option.MotorRecover1.OutputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                    if (!inputPins.Contains(pinType)) {
                        if (!(inputPins.Count == 0 && pinType == option.MotorRecover1.OutputPin.Value)) {
                            if (option.MotorRecover1.OutputPin.List.ContainsKey(pinType)) option.MotorRecover1.OutputPin.List.Remove(pinType);
                        }
                    }
                }
                option.MotorRecover1.OutputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(option.MotorRecover1.OutputPin.Value) && inputPins.Count > 0) {
                    option.MotorRecover1.OutputPin.Value = inputPins[0];
                }
            } else {
                // Either pin rule can switch the function off when Enabled is false; both write
                // the same value.
                option.MotorRecover1.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// MotorRecover2 motor-output list. Mirrors the MotorRecover1 output rule, with
        /// MotorRecover2's own input pin removed unconditionally.
        /// </summary>
        public static void OPTION_MotorRecover2_OutputPin_Rule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.MotorRecover2_MotorOutput);
            var inputPins = new List<PinType>(candidatePins);

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            if (option.MotorRecover2.Enabled) {
                foreach (var pinType in candidatePins) {
                    if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.MotorRecover2.OutputPin.Value)) {
                        if (!option.MotorRecover2.OutputPin.List.ContainsKey(pinType)) option.MotorRecover2.OutputPin.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                    }
                    if (!inputPins.Contains(pinType)) {
                        if (!(inputPins.Count == 0 && pinType == option.MotorRecover2.OutputPin.Value)) {
                            if (option.MotorRecover2.OutputPin.List.ContainsKey(pinType)) option.MotorRecover2.OutputPin.List.Remove(pinType);
                        }
                    }
                }
                option.MotorRecover2.OutputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(option.MotorRecover2.OutputPin.Value) && inputPins.Count > 0) {
                    option.MotorRecover2.OutputPin.Value = inputPins[0];
                }
            } else {
                option.MotorRecover2.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Makes MotorRecover1's output pin choice editable while the function is in use and sets
        /// that pin to Output, then lets PIN_IOModeRule lock its IO setting.
        /// </summary>
        public static void OPTION_MotorRecover1_MotorOutputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            // Returns before Enabled is updated if the project has no pin for the chosen output,
            // so OutputPin.Enabled keeps its previous value in that case.
            if (!OptionFactory.TryGetPin(project.Pins, option.MotorRecover1.OutputPin.Value, out NY4Pin pin)) return;
            option.MotorRecover1.OutputPin.Enabled = option.MotorRecover1.Value == SwitchType.Off;
            // PIN_IOModeRule below forces the same Output for this pin while MotorRecover1 is in
            // use and also disables its IO setting.
            if (option.MotorRecover1.OutputPin.Enabled) pin.IO.Value = PinIoModeType.Output;
            PIN_IOModeRule(pin, option);
        }

        public static void OPTION_MotorRecover2_MotorOutputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            if (!OptionFactory.TryGetPin(project.Pins, option.MotorRecover2.OutputPin.Value, out NY4Pin pin)) return;
            option.MotorRecover2.OutputPin.Enabled = option.MotorRecover2.Value == SwitchType.Off;
            if (option.MotorRecover2.OutputPin.Enabled) pin.IO.Value = PinIoModeType.Output;
            PIN_IOModeRule(pin, option);
        }

        /// <summary>
        /// Runs the full input-pin rule set on MotorRecover1's sensor pin, then sets it to Input
        /// while the function is in use. While in use PIN_IOModeRule has already made the pin
        /// Input, so the branch runs only for an unused function whose pin is Output, where every
        /// rule disables its setting because the pin is not Input.
        /// </summary>
        public static void OPTION_MotorRecover1_SensorInputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.MotorRecover1.InputPin.Enabled = option.MotorRecover1.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.MotorRecover1.InputPin.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output) {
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
            if (option.MotorRecover1.InputPin.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// MotorRecover2 counterpart of the sensor input rule, with the same branch behaviour.
        /// </summary>
        public static void OPTION_MotorRecover2_SensorInputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.MotorRecover2.InputPin.Enabled = option.MotorRecover2.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.MotorRecover2.InputPin.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output) {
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
            if (option.MotorRecover2.InputPin.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// The recover-signal setting is editable only while MotorRecover1 is in use.
        /// </summary>
        public static void OPTION_MotorRecover1_RecoverSignalRule(NY4Option option) {
            option.MotorRecover1.Signal.Enabled = option.MotorRecover1.Value == SwitchType.Off;
        }

        public static void OPTION_MotorRecover2_RecoverSignalRule(NY4Option option) {
            option.MotorRecover2.Signal.Enabled = option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// One shared time setting serves both motor-recover functions, so it stays editable while
        /// either is in use.
        /// </summary>
        public static void OPTION_MotorRecover_TimeRule(NY4Option option) {
            option.MotorRecoverTime.Enabled = option.MotorRecover1.Value == SwitchType.Off || option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// PowerOnLoop is editable only while PowerOnPlay is in use; when disabled it is reset to
        /// On so a hidden setting is not left Off.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY4Option option) {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.PowerOnLoop.Enabled) option.PowerOnLoop.Value = SwitchType.On;
        }

        /// <summary>
        /// Second-page variant: requires both ModeSwitch and PowerOnPlay_2nd in use; otherwise it
        /// is reset to On.
        /// </summary>
        public static void OPTION_PowerOnLoop_2ndRule(NY4Option option) {
            option.PowerOnLoop_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Off && option.PowerOnPlay_2nd.Value == SwitchType.Off;
            if (!option.PowerOnLoop_2nd.Enabled) option.PowerOnLoop_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// POPInterrupt follows the same rule as PowerOnLoop: editable only with PowerOnPlay in
        /// use, forced to On otherwise.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY4Option option) {
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.POPInterrupt.Enabled) option.POPInterrupt.Value = SwitchType.On;
        }

        /// <summary>
        /// Second-page counterpart, gated by ModeSwitch and PowerOnPlay_2nd.
        /// </summary>
        public static void OPTION_POPInterrupt_2ndRule(NY4Option option) {
            option.POPInterrupt_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Off && option.PowerOnPlay_2nd.Value == SwitchType.Off;
            if (!option.POPInterrupt_2nd.Enabled) option.POPInterrupt_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// PowerOnPlay_2nd depends only on ModeSwitch; forcing it to On here also disables
        /// PowerOnLoop_2nd and POPInterrupt_2nd when their rules run afterwards.
        /// </summary>
        public static void OPTION_PowerOnPlay_2ndRule(NY4Option option) {
            option.PowerOnPlay_2nd.Enabled = option.ModeSwitch.Value == SwitchType.Off;
            if (!option.PowerOnPlay_2nd.Enabled) option.PowerOnPlay_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// Maintains the PauseResume key list like OPTION_ModeSwitchRule, excluding pins of in-use
        /// MotorRecover1/2, Oky1Select, Oky2Select, ModeSwitch and Reset plus the matrix pins;
        /// TestMode's key is not among them.
        /// </summary>
        public static void OPTION_PauseResumeRule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType. ModeSwitchInput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            ClearMatrixCombinationPins(option, inputPins);
            option.PauseResume.Enabled = inputPins.Count > 0;
            foreach (var pinType in candidatePins) {
                if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.PauseResume.Key.Value)) {
                    if (!option.PauseResume.Key.List.ContainsKey(pinType)) option.PauseResume.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                }
                option.PauseResume.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(pinType)) {
                    if (!(inputPins.Count == 0 && pinType == option.PauseResume.Key.Value)) {
                        if (option.PauseResume.Key.List.ContainsKey(pinType)) option.PauseResume.Key.List.Remove(pinType);
                    }
                }
            }
            if (!inputPins.Contains(option.PauseResume.Key.Value) && inputPins.Count > 0) option.PauseResume.Key.Value = inputPins[0];
        }

        /// <summary>
        /// PauseResume counterpart of the input rules: trigger modes are re-evaluated only on the
        /// Output path, and the key pin is set to Input while PauseResume is in use. PIN_IOModeRule
        /// already forces that Input, so the branch runs only when PauseResume is unused.
        /// </summary>
        public static void OPTION_PauseResume_InputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.PauseResume.Key.Enabled = option.PauseResume.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.PauseResume.Key.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
            }
            if (option.PauseResume.Key.Enabled) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// TableRandom is editable while Oky1Select or Oky2Select is in use; otherwise it is forced
        /// to On.
        /// </summary>
        public static void OPTION_TableRandomRule(NY4Option option) {
            option.TableRandom.Enabled = option.Oky1Select.Value == SwitchType.Off || option.Oky2Select.Value == SwitchType.Off;
            if (!option.TableRandom.Enabled) option.TableRandom.Value = SwitchType.On;
        }

        /// <summary>
        /// Differs from the other key rules: the trigger-mode rules run when the pin is Input, and
        /// the pin's IO mode is not forced afterwards. PIN_IOModeRule neither locks nor forces a
        /// TestMode pin, so its IO stays editable.
        /// </summary>
        public static void OPTION_TestMode_OutputRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            option.TestMode.Key.Enabled = option.TestMode.Value == SwitchType.Off;
            if (!OptionFactory.TryGetPin(project.Pins, option.TestMode.Key.Value, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            if (pin.IO.Value == PinIoModeType.Input) {
                PIN_TriggerModeRule(pin, option);
                PIN_TriggerMode_2ndRule(pin, option);
            }
        }

        /// <summary>
        /// Maintains the TestMode key list. Only pins of in-use MotorRecover1/2, ModeSwitch and
        /// Reset are excluded, and ClearMatrixCombinationPins is not called, so matrix pins stay
        /// candidates here.
        /// </summary>
        public static void OPTION_TestModeRule(NY4Option option) {
            var candidatePins = OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType. ModeSwitchInput);
            var inputPins = new List<PinType>(candidatePins);
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (inputPins.Contains(RESET_PIN)) inputPins.Remove(RESET_PIN);
            }
            // Enabled while any candidate remains; the loop and fallback below match
            // OPTION_ModeSwitchRule.
            option.TestMode.Enabled = inputPins.Count > 0;
            foreach (var pinType in candidatePins) {
                if (inputPins.Contains(pinType) || (inputPins.Count == 0 && pinType == option.TestMode.Key.Value)) {
                    if (!option.TestMode.Key.List.ContainsKey(pinType)) option.TestMode.Key.List[pinType] = new BaseOption<PinType>(pinType, true, ChipSeries.NY4BB);
                }
                option.TestMode.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.ModeSwitchInput));
                if (!inputPins.Contains(pinType)) {
                    if (!(inputPins.Count == 0 && pinType == option.TestMode.Key.Value)) {
                        if (option.TestMode.Key.List.ContainsKey(pinType)) option.TestMode.Key.List.Remove(pinType);
                    }
                }
            }
            if (!inputPins.Contains(option.TestMode.Key.Value) && inputPins.Count > 0) option.TestMode.Key.Value = inputPins[0];
        }

        /// <summary>
        /// Decides whether Reset can be offered. RESET_PIN is its only possible pin, so Reset is
        /// enabled only if no in-use function and no matrix combination has taken that pin.
        /// Example: MatrixCombination S1_3_c4_c5 includes P_B7, the current RESET_PIN, so the list
        /// empties and Reset.Enabled becomes false.
        /// </summary>
        public static void OPTION_ResetRule(NY4Option option) {
            var inputPins = new List<PinType>(new[] { RESET_PIN });
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover1.InputPin.Value)) inputPins.Remove(option.MotorRecover1.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover1.OutputPin.Value)) inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (inputPins.Contains(option.MotorRecover2.InputPin.Value)) inputPins.Remove(option.MotorRecover2.InputPin.Value);
                if (inputPins.Contains(option.MotorRecover2.OutputPin.Value)) inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky1Select.Key.Value)) inputPins.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (inputPins.Contains(option.Oky2Select.Key.Value)) inputPins.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (inputPins.Contains(option.ModeSwitch.Key.Value)) inputPins.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (inputPins.Contains(option.PauseResume.Key.Value)) inputPins.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (inputPins.Contains(option.TestMode.Key.Value)) inputPins.Remove(option.TestMode.Key.Value);
            }
            ClearMatrixCombinationPins(option, inputPins);
            option.Reset.Enabled = inputPins.Count > 0;
        }

        /// <summary>
        /// Runs the pin rules on RESET_PIN whatever its IO mode or Reset's state; each rule decides
        /// from the IO mode and Reset's Value whether its setting stays enabled. Returns if the
        /// project has no such pin.
        /// </summary>
        public static void OPTION_ResetPinRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            if (!OptionFactory.TryGetPin(project.Pins, RESET_PIN, out NY4Pin pin)) return;
            PIN_IOModeRule(pin, option);
            PIN_InputTypeRule(pin, option, project);
            PIN_DebounceRule(pin, option);
            PIN_ToggleOnOffRule(pin, option);
            PIN_EdgeLoopRule(pin, option);
            PIN_TriggerModeRule(pin, option);
            PIN_TriggerMode_2ndRule(pin, option);
            SentenceRangeRule(pin, project);
        }

        /// <summary>
        /// Decides whether MatrixGnd may be changed. With MatrixGnd Off each combination uses one
        /// pin fewer than with it On, so leaving Off needs that extra pin free; the larger pin set
        /// equals the next combination's Off set, whose Enabled flag OPTION_MatrixCombinationRule
        /// computed.
        /// </summary>
        public static void OPTION_MatrixGndRule(NY4Option option) {
            // From any value other than Off the option is always allowed, since returning to Off
            // never needs another pin.
            if (option.MatrixGnd.Value != SwitchType.Off) {
                option.MatrixGnd.Enabled = true;
                return;
            }
            // Example: S1_3 with MatrixGnd Off uses P_A0, P_A1, P_A5; turning it On adds P_A4,
            // which is exactly the S1_3_c4 Off set, so the S1_3_c4 flag decides.
            switch (option.MatrixCombination.Value) {
                case MatrixCombinationType.None: option.MatrixGnd.Enabled = true; break;
                case MatrixCombinationType.S1_3: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_3_c4].Enabled; break;
                case MatrixCombinationType.S1_4: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_4_c4].Enabled; break;
                case MatrixCombinationType.S2_4: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S2_4_c4].Enabled; break;
                case MatrixCombinationType.S1_3_c4: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_3_c5].Enabled; break;
                case MatrixCombinationType.S1_4_c4: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_4_c5].Enabled; break;
                case MatrixCombinationType.S2_4_c4: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S2_4_c5].Enabled; break;
                case MatrixCombinationType.S1_3_c5: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_3_c4_c5].Enabled; break;
                case MatrixCombinationType.S1_4_c5: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S1_4_c4_c5].Enabled; break;
                case MatrixCombinationType.S2_4_c5: option.MatrixGnd.Enabled = option.MatrixCombination.List[MatrixCombinationType.S2_4_c4_c5].Enabled; break;
                case MatrixCombinationType.S1_3_c4_c5:
                case MatrixCombinationType.S1_4_c4_c5:
                // These combinations use the same pins whatever MatrixGnd is and have no larger
                // combination in their series, so MatrixGnd is locked.
                case MatrixCombinationType.S2_4_c4_c5: option.MatrixGnd.Enabled = false; break;
                // Unlisted values leave Enabled unchanged.
                default: break;
            }
        }

        /// <summary>
        /// Locks the IO mode of a pin owned by an in-use function and forces the mode that function
        /// needs. A ModeSwitch key is locked without a forced mode (OPTION_ModeSwitch_InputRule
        /// sets Input itself), and a TestMode key is neither locked nor forced.
        /// </summary>
        public static void PIN_IOModeRule(NY4Pin pin, NY4Option option) {
            var listOption = pin.IO;
            listOption.Enabled = !(
                (option.ModeSwitch.Value == SwitchType.Off && pin.PinType == option.ModeSwitch.Key.Value) ||
                (option.PauseResume.Value == SwitchType.Off && pin.PinType == option.PauseResume.Key.Value) ||
                (option.Oky1Select.Value == SwitchType.Off && pin.PinType == option.Oky1Select.Key.Value) ||
                (option.Oky2Select.Value == SwitchType.Off && pin.PinType == option.Oky2Select.Key.Value) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                (option.MotorRecover1.Value == SwitchType.Off && (pin.PinType == option.MotorRecover1.InputPin.Value || pin.PinType == option.MotorRecover1.OutputPin.Value)) ||
                (option.MotorRecover2.Value == SwitchType.Off && (pin.PinType == option.MotorRecover2.InputPin.Value || pin.PinType == option.MotorRecover2.OutputPin.Value))
            );
            // Done after the Enabled flag, so a locked motor pin also gets its mode: sensor input
            // becomes Input, motor output becomes Output.
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (pin.PinType == option.MotorRecover1.InputPin.Value) pin.IO.Value = PinIoModeType.Input;
                if (pin.PinType == option.MotorRecover1.OutputPin.Value) pin.IO.Value = PinIoModeType.Output;
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (pin.PinType == option.MotorRecover2.InputPin.Value) pin.IO.Value = PinIoModeType.Input;
                if (pin.PinType == option.MotorRecover2.OutputPin.Value) pin.IO.Value = PinIoModeType.Output;
            }
            // PauseResume, Reset and both OKY keys are inputs; these lines run after the motor
            // lines, so for a pin claimed by two functions the later assignment decides.
            if (option.PauseResume.Value == SwitchType.Off && pin.PinType == option.PauseResume.Key.Value) pin.IO.Value = PinIoModeType.Input;
            if (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) pin.IO.Value = PinIoModeType.Input;
            if (option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == pin.PinType) pin.IO.Value = PinIoModeType.Input;
            if (option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == pin.PinType) pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Output type is editable only on an Output pin not owned by an in-use MotorRecover input,
        /// PauseResume, ModeSwitch or Reset. Motor outputs and OKY keys are not in this exclusion
        /// list.
        /// </summary>
        public static void PIN_OutputTypeRule(NY4Pin pin, QSpeechProject project) {
            var option = (NY4Option)project.Option;
            var listOption = pin.OutputOption.OutputType;
            listOption.Enabled = (pin.IO.Value == PinIoModeType.Output) && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            // Falls back to Signal when the whole setting is disabled or the chosen type's own
            // list entry is disabled, so a forbidden selection is replaced.
            if (!pin.OutputOption.OutputType.Enabled || !pin.OutputOption.OutputType.List[pin.OutputOption.OutputType.Value].Enabled) pin.OutputOption.OutputType.Value = PinOutputType.Signal;
        }

        /// <summary>
        /// Input type is editable only on an Input pin not owned by an in-use MotorRecover pin,
        /// PauseResume or Reset; ModeSwitch and OKY keys are not excluded.
        /// </summary>
        public static void PIN_InputTypeRule(NY4Pin pin, NY4Option option, QSpeechProject project) {
            var listOption = pin.InputOption.InputType;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            // The ModeSwitch key's type is forced to SpeakBegin whenever project rules are
            // enabled, even though the setting itself may still show as enabled.
            if (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType && project.RuleEnable) pin.InputOption.InputType.Value = PinInputType.SpeakBegin;
            // Any disabled input type falls back to SpeakBegin.
            if (!pin.InputOption.InputType.Enabled) pin.InputOption.InputType.Value = PinInputType.SpeakBegin;
        }

        /// <summary>
        /// Runs the three first-page trigger-mode rules; each reads pin and option state and writes
        /// only its own setting, so their order does not matter.
        /// </summary>
        public static void PIN_TriggerModeRule(NY4Pin pin, NY4Option option) {
            PIN_TriggerModeRule_EL(pin, option);
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        /// <summary>
        /// EL trigger mode is editable only on an Input pin that no in-use function owns and whose
        /// loop settings allow it; otherwise it is reset to Disable.
        /// </summary>
        public static void PIN_TriggerModeRule_EL(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.TriggerMode.EL;
            // The last two terms disable EL when SentenceSeq is Off and either EdgeLoop is On or
            // Toggle is Off. Example: SentenceSeq Off, EdgeLoop Off, Toggle On keeps EL enabled;
            // flipping EdgeLoop to On disables it, which is the case where UH and RI become
            // available.
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                (pin.InputOption.EdgeLoop.Value == SwitchType.On && pin.InputOption.SentenceSeq.Value == SwitchType.Off) ||
                (pin.InputOption.Toggle.Value == SwitchType.Off && pin.InputOption.SentenceSeq.Value == SwitchType.Off)
            );
            if (!pin.InputOption.TriggerMode.EL.Enabled) pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.Disable;
        }

        /// <summary>
        /// UH is editable only on a free Input pin whose EdgeLoop and Toggle are both not Off;
        /// otherwise it is reset to Disable. Unlike EL, SentenceSeq plays no part.
        /// </summary>
        public static void PIN_TriggerModeRule_UH(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.TriggerMode.UH;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (pin.InputOption.EdgeLoop.Value == SwitchType.Off || pin.InputOption.Toggle.Value == SwitchType.Off) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            if (!pin.InputOption.TriggerMode.UH.Enabled) pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Disable;
        }

        /// <summary>
        /// Same conditions as UH, for the RI setting.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.TriggerMode.RI;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (pin.InputOption.EdgeLoop.Value == SwitchType.Off || pin.InputOption.Toggle.Value == SwitchType.Off) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            if (!pin.InputOption.TriggerMode.RI.Enabled) pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Disable;
        }

        /// <summary>
        /// Second-page trigger modes, evaluated from InputOption_2nd's own EdgeLoop, Toggle and
        /// SentenceSeq.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(NY4Pin pin, NY4Option option) {
            PIN_TriggerModeRule_2nd_EL(pin, option);
            PIN_TriggerModeRule_2nd_UH(pin, option);
            PIN_TriggerModeRule_2nd_RI(pin, option);
        }

        /// <summary>
        /// Same as the first-page EL rule, but additionally requires ModeSwitch in use.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_EL(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption_2nd.TriggerMode.EL;
            listOption.Enabled = option.ModeSwitch.Value == SwitchType.Off && pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                (pin.InputOption_2nd.EdgeLoop.Value == SwitchType.On && pin.InputOption_2nd.SentenceSeq.Value == SwitchType.Off) ||
                (pin.InputOption_2nd.Toggle.Value == SwitchType.Off && pin.InputOption_2nd.SentenceSeq.Value == SwitchType.Off)
            );
            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled) pin.InputOption_2nd.TriggerMode.EL.Value = PinTriggerMode1.Disable;
        }

        /// <summary>
        /// Same as the first-page UH rule with the added ModeSwitch condition.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_UH(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption_2nd.TriggerMode.UH;
            listOption.Enabled = option.ModeSwitch.Value == SwitchType.Off && pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off || pin.InputOption_2nd.Toggle.Value == SwitchType.Off) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled) pin.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.Disable;
        }

        /// <summary>
        /// Same as the first-page RI rule with the added ModeSwitch condition.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_RI(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption_2nd.TriggerMode.RI;
            listOption.Enabled = option.ModeSwitch.Value == SwitchType.Off && pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off || pin.InputOption_2nd.Toggle.Value == SwitchType.Off) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled) pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Disable;
        }

        /// <summary>
        /// Debounce is editable on a free Input pin; pins of in-use MotorRecover, ModeSwitch or
        /// Reset lock it to On. PauseResume and OKY keys are not excluded, so their debounce stays
        /// editable.
        /// </summary>
        public static void PIN_DebounceRule(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.Debounce;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            if (!pin.InputOption.Debounce.Enabled) pin.InputOption.Debounce.Value = DebounceType.On;
        }

        /// <summary>
        /// Toggle is editable on an Input pin no in-use function owns. The second-page flag copies
        /// the first page's Enabled and adds the ModeSwitch condition.
        /// </summary>
        public static void PIN_ToggleOnOffRule(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.Toggle;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            // Toggle keeps its value only while enabled and EdgeLoop is not Off, otherwise it
            // becomes On. PIN_EdgeLoopRule resets EdgeLoop to On when Toggle is Off, so whichever
            // of the two rules runs leaves Toggle and EdgeLoop not both Off.
            pin.InputOption.Toggle.Value = pin.InputOption.Toggle.Enabled && pin.InputOption.EdgeLoop.Value != SwitchType.Off ? pin.InputOption.Toggle.Value : SwitchType.On;
            // Computed from the first-page Enabled just set, so the first-page line must stay
            // above it.
            pin.InputOption_2nd.Toggle.Enabled = option.ModeSwitch.Value == SwitchType.Off && pin.InputOption.Toggle.Enabled;
            pin.InputOption_2nd.Toggle.Value = pin.InputOption_2nd.Toggle.Enabled && pin.InputOption_2nd.EdgeLoop.Value != SwitchType.Off ? pin.InputOption_2nd.Toggle.Value : SwitchType.On;

        }

        /// <summary>
        /// Trigger function applies only to a pin that is an in-use OKY select key, is Input, and
        /// is not also owned by another in-use function; each page also needs its EdgeLoop not Off,
        /// and the second page needs ModeSwitch in use. Disabled settings fall back to Disable.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY4Pin pin, NY4Option option) {
            // && binds tighter than ||, so the middle clause reads (Oky1Select in use and its key
            // is this pin) or (Oky2Select in use and its key is this pin).
            bool enabled = pin.IO.Value == PinIoModeType.Input &&
                    (option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == pin.PinType || option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == pin.PinType) &&
                    !(
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                        (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                        (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                        (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
                    );
            pin.InputOption.TriggerFunction.Enabled = enabled && pin.InputOption.EdgeLoop.Value != SwitchType.Off;
            if (!pin.InputOption.TriggerFunction.Enabled) pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Disable;
            pin.InputOption_2nd.TriggerFunction.Enabled = option.ModeSwitch.Value == SwitchType.Off && enabled && pin.InputOption_2nd.EdgeLoop.Value != SwitchType.Off;
            if (!pin.InputOption_2nd.TriggerFunction.Enabled) pin.InputOption_2nd.TriggerFunction.Value = PinTriggerFunciton.Disable;
        }

        /// <summary>
        /// SentenceSeq is editable on an Input pin that is an in-use OKY key and owned by no other
        /// in-use function, and only while that page's LoopEnd is On; otherwise it is reset to On.
        /// </summary>
        public static void PIN_LevelSequentialRule(NY4Pin pin, NY4Option option) {
            var enabled = (
                    (option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == pin.PinType || option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == pin.PinType) && pin.IO.Value == PinIoModeType.Input &&
                    !(
                        (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                        (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                        (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType)
                    )
            );
            // LoopEnd is read as currently stored, not recomputed here.
            pin.InputOption.SentenceSeq.Enabled = enabled && pin.InputOption.LoopEnd.Value == SwitchType.On;
            if (!pin.InputOption.SentenceSeq.Enabled) pin.InputOption.SentenceSeq.Value = SwitchType.On;
            pin.InputOption_2nd.SentenceSeq.Enabled = option.ModeSwitch.Value == SwitchType.Off && enabled && pin.InputOption_2nd.LoopEnd.Value == SwitchType.On;
            if (!pin.InputOption_2nd.SentenceSeq.Enabled) pin.InputOption_2nd.SentenceSeq.Value = SwitchType.On;
        }

        /// <summary>
        /// EdgeLoop is editable on an Input pin no in-use function owns; the second-page flag adds
        /// the ModeSwitch condition.
        /// </summary>
        public static void PIN_EdgeLoopRule(NY4Pin pin, NY4Option option) {
            var listOption = pin.InputOption.EdgeLoop;
            listOption.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            // EdgeLoop keeps its value only while enabled and Toggle is not Off; otherwise it
            // becomes On. This mirrors the Toggle line in PIN_ToggleOnOffRule.
            pin.InputOption.EdgeLoop.Value = pin.InputOption.EdgeLoop.Enabled && pin.InputOption.Toggle.Value != SwitchType.Off ? pin.InputOption.EdgeLoop.Value : SwitchType.On;
            pin.InputOption_2nd.EdgeLoop.Enabled = option.ModeSwitch.Value == SwitchType.Off && pin.InputOption.EdgeLoop.Enabled;
            pin.InputOption_2nd.EdgeLoop.Value = pin.InputOption_2nd.EdgeLoop.Enabled && pin.InputOption_2nd.Toggle.Value != SwitchType.Off ? pin.InputOption_2nd.EdgeLoop.Value : SwitchType.On;
        }

        /// <summary>
        /// LoopOnOff is editable on a free Input pin whose page's EdgeLoop is Off. Unlike the other
        /// second-page settings, the second-page flag here does not test ModeSwitch.
        /// </summary>
        public static void PIN_LoopOnOffRule(NY4Pin pin, NY4Option option) {
            var enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
            );
            pin.InputOption.LoopOnOff.Enabled = enabled && pin.InputOption.EdgeLoop.Value == SwitchType.Off;
            // Kept only while enabled and LoopEnd is not Off, else On; PIN_LoopEndRule in turn
            // forces LoopEnd to On when LoopOnOff is Off, so after both rules run the two are not
            // both Off.
            pin.InputOption.LoopOnOff.Value = pin.InputOption.LoopOnOff.Enabled && pin.InputOption.LoopEnd.Value != SwitchType.Off ? pin.InputOption.LoopOnOff.Value : SwitchType.On;
            pin.InputOption_2nd.LoopOnOff.Enabled = enabled && pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off;
            pin.InputOption_2nd.LoopOnOff.Value = pin.InputOption_2nd.LoopOnOff.Enabled && pin.InputOption_2nd.LoopEnd.Value != SwitchType.Off ? pin.InputOption_2nd.LoopOnOff.Value : SwitchType.On;
        }

        /// <summary>
        /// LoopEnd is editable only on a pin that is an in-use OKY key, Input, owned by no other
        /// in-use function, with its page's EdgeLoop Off; the second page also needs ModeSwitch.
        /// When disabled or when LoopOnOff is Off, it is forced to On.
        /// </summary>
        public static void PIN_LoopEndRule(NY4Pin pin, NY4Option option) {
            var enabled = (option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == pin.PinType || option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == pin.PinType) && pin.IO.Value == PinIoModeType.Input &&
                    !(
                        (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                        (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                        (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType));
            pin.InputOption.LoopEnd.Enabled = enabled && pin.InputOption.EdgeLoop.Value == SwitchType.Off;
            if (!pin.InputOption.LoopEnd.Enabled || pin.InputOption.LoopOnOff.Value == SwitchType.Off) pin.InputOption.LoopEnd.Value = SwitchType.On;
            pin.InputOption_2nd.LoopEnd.Enabled = option.ModeSwitch.Value == SwitchType.Off && enabled && pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off;
            if (!pin.InputOption_2nd.LoopEnd.Enabled || pin.InputOption_2nd.LoopOnOff.Value == SwitchType.Off) pin.InputOption_2nd.LoopEnd.Value = SwitchType.On;
        }

        /// <summary>
        /// Decides whether the OKY reset option may be turned on for an OKY key pin. It needs at
        /// least one other Input pin not owned by an in-use MotorRecover input, ModeSwitch,
        /// PauseResume or Reset, and a trigger function other than None; otherwise the option is
        /// disabled and forced On.
        /// </summary>
        public static void PIN_OKYResetOnOffRule(NY4Pin pin, QSpeechProject project) {
            var option = (NY4Option)project.Option;
            // Each Where keeps a pin unless an in-use function owns it; the two OKY filters drop
            // only the pin being evaluated, so the other OKY key still counts. All is true on an
            // empty sequence. Example: Oky1Select key on P_A0 with every remaining pin Output
            // gives true, so the option is disabled. Reset is matched by the literal P_B7.
            var hasOkyReset = project.Pins
                .Where(item => (option.Oky1Select.Value != SwitchType.Off || option.Oky1Select.Key.Value != item.Key) || (option.Oky1Select.Key.Value != pin.PinType))
                .Where(item => (option.Oky2Select.Value != SwitchType.Off || option.Oky2Select.Key.Value != item.Key) || (option.Oky2Select.Key.Value != pin.PinType))
                .Where(item => option.MotorRecover1.Value != SwitchType.Off || option.MotorRecover1.InputPin.Value != item.Key)
                .Where(item => option.MotorRecover2.Value != SwitchType.Off || option.MotorRecover2.InputPin.Value != item.Key)
                .Where(item => option.ModeSwitch.Value != SwitchType.Off || option.ModeSwitch.Key.Value != item.Key)
                .Where(item => option.PauseResume.Value != SwitchType.Off || option.PauseResume.Key.Value != item.Key)
                .Where(item => option.Reset.Value != SwitchType.Off || (int)PinType.P_B7 != (int)item.Key)
                .All(item => item.Value.IO.Value != PinIoModeType.Input);
            // Same ownership test as the trigger-function rule.
            bool enabled = (
                    (option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == pin.PinType || option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == pin.PinType) && pin.IO.Value == PinIoModeType.Input &&
                    !(
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pin.PinType) ||
                        (option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pin.PinType) ||
                        (option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pin.PinType) ||
                        (option.PauseResume.Value == SwitchType.Off && option.PauseResume.Key.Value == pin.PinType) ||
                        (option.ModeSwitch.Value == SwitchType.Off && option.ModeSwitch.Key.Value == pin.PinType) ||
                        (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN)
                    )
            );
            // TriggerFunction.Value is read here, so PIN_TriggerFunctionRule must run first.
            pin.InputOption.Reset.Enabled = enabled && !hasOkyReset && pin.InputOption.TriggerFunction.Value != PinTriggerFunciton.None;
            if (!pin.InputOption.Reset.Enabled) pin.InputOption.Reset.Value = SwitchType.On;
            pin.InputOption_2nd.Reset.Enabled = option.ModeSwitch.Value == SwitchType.Off && enabled && !hasOkyReset && pin.InputOption_2nd.TriggerFunction.Value != PinTriggerFunciton.None;
            if (!pin.InputOption_2nd.Reset.Enabled) pin.InputOption_2nd.Reset.Value = SwitchType.On;
        }

        /// <summary>
        /// The first-page sentence list is enabled when Oky1Select, Oky2Select or PowerOnPlay is in
        /// use, or any pin is Input; a project whose option is not an NY4Option is left untouched.
        /// </summary>
        public static void SentenceRule(QSpeechProject project) {
            if (project.Option is NY4Option option) project.Sentences.Enabled = new[] { option.Oky1Select.Value, option.Oky2Select.Value, option.PowerOnPlay.Value }.Any(item => item == SwitchType.Off) || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
        }

        /// <summary>
        /// The conditional operator binds looser than ||, so this reads (Oky1Select, Oky2Select or
        /// PowerOnPlay_2nd in use, or an Input pin whose IO is editable) ? ModeSwitch in use :
        /// false. Unlike SentenceRule, an Input pin counts only when its IO setting is enabled, so
        /// pins locked by a function do not count.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project) {
            if (project.Option is NY4Option option) project.Sentences_Page2.Enabled = new[] { option.Oky1Select.Value, option.Oky2Select.Value, option.PowerOnPlay_2nd.Value }.Any(item => item == SwitchType.Off) || project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.Input) ? option.ModeSwitch.Value == SwitchType.Off : false;
        }

        /// <summary>
        /// Rebuilds a section's sample and encoded-data arrays from its audio file so ROM usage can
        /// be recalculated. The arrays are allocated zero-filled at the sizes the audio implies; a
        /// missing file gives empty arrays and rate 0. The project's voice ROM size is recalculated
        /// in both cases.
        /// </summary>
        public static void ModifySectionData(QSpeechProject project, NY3Section section, bool isReLoadFile = false) {
            if (File.Exists(section.Path.Value)) {
                int sampleCount = 0;
                int sampleRate = 0;
                FileType fileType = FileType.Channel;
                // On reload, sizes come from the section's existing data instead of re-reading the
                // file.
                if (isReLoadFile) {
                    sampleCount = section.SourceData.Length;
                    sampleRate = section.SampleRate;
                    fileType = section.AudionType;
                } else {
                    // If no audio source is found, sample count and rate stay 0 and the type stays
                    // Channel.
                    var rawAudioSource = EncodeFactory.AudioSourceSearch(section.Path.Value);
                    if (rawAudioSource != null) {
                        sampleCount = rawAudioSource.Format.SampleCount;
                        // The cast requires Format to be a SpeechAudioFormatInfo; any other type
                        // throws InvalidCastException.
                        sampleRate = ((SpeechAudioFormatInfo)rawAudioSource.Format).SamplesPerSecond;
                        fileType = rawAudioSource.FileType;
                    }
                }
                // ROM size in words depends on the sample count, the section's Factor and the Q32
                // frame size; the same number sizes both byte arrays passed below.
                int romSiaeInWord = VoiceEncodeManager.GetTargetROMSizeInWord(new Audio.Encode.NY4SampleCountRomSizeConfig(sampleCount, section.Factor.Value, NY4VoiceFrameSize.Q32));
                section.ModifySectionData(new short[sampleCount], new byte[romSiaeInWord], new byte[romSiaeInWord], fileType, sampleRate, 0);
            } else {
                // No file: empty arrays, Channel type and rate 0.
                section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.Channel, 0, 0);
            }
            // Runs in both branches, so a missing file also updates the project's voice ROM size.
            project.CalculateVoiceRomSize(section);
        }

        /// <summary>
        /// Refreshes one pin's output signal on every step across all tables of a sentence set. The
        /// pin's OutputSignalEnabled is set first because STEP_OutputSignalRule copies it into each
        /// step.
        /// </summary>
        public static void OutputSignalRule(Option_Sentence sentence, NY4Option option, NY4Pin pin, QSpeechProject project) {
            bool enabled = pin.IO.Value == PinIoModeType.Output;
            pin.OutputSignalEnabled = enabled;
            // Flattens every table's steps into one sequence; per step the signal list is rebuilt,
            // QIO values are cleared only when project rules are on, then enablement is applied.
            foreach (NY3Step step in sentence.Items.Keys.SelectMany(table => sentence[table])) {
                ModifyStepOutputSignalList(option, step, pin);
                if (project.RuleEnable) ModifyOutputSignal(step, pin.PinType);
                STEP_OutputSignalRule(step, pin);
            }
        }

        /// <summary>
        /// Delegates to the shared NY4B rule with the NY4BB series.
        /// </summary>
        public static void ModifyStepOutputSignalList(NY4Option option, NY3Step step, NY4Pin pin) {
            GlobalRule_NY4B.ModifyOutputSignalList(ChipSeries.NY4BB, step, pin);
        }

        /// <summary>
        /// Sets the step's signal for this pin to None when the step has no section, or when a
        /// non-Sequencer section carries one of the QIO signal values.
        /// </summary>
        public static void ModifyOutputSignal(NY3Step step, PinType type) {
            if (step.Section.Value == null) {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
                return;
            }
            if (step.Section.Value.AudionType != FileType.Sequencer && GlobalRule_NY4B.QIOItems.Any(item => item == step.OutputSignal[type].Value)) step.OutputSignal[type].Value = StepOutputSignalType.None;
        }

        /// <summary>
        /// Copies the pin's output-signal permission into the step. Steps whose section has a
        /// virtual path are always disabled and return before the None reset, so their stored value
        /// is kept; other disabled steps are reset to None.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step, NY4Pin pin) {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath) {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }
            if (!step.OutputSignal[pin.PinType].Enabled) {
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
            }
        }

        /// <summary>
        /// Updates a range's sentence choices for an index. When index is past the last sentence,
        /// the list is made to cover 0 to sentenceCount-1 and a disabled range whose value is lost
        /// moves to the last entry, leaving -1 alone; otherwise the list is narrowed to index and a
        /// disabled range takes index.
        /// </summary>
        public static void ResetRangeList(RuleOption_SentenceRange<int> range, int index, int sentenceCount) {
            // Example: index 5, sentenceCount 3 adds 0, 1, 2, removes 5, and a disabled range
            // holding 5 becomes Count-1 = 2. Example: index 1, sentenceCount 4 leaves only 1 in
            // the list and a disabled range's value becomes 1.
            if (sentenceCount < index + 1) {
                for (int i = 0; i < sentenceCount; i++) {
                    if (!range.SentenceList.Contains(i)) range.SentenceList.Add(i);
                }
                // Walks backwards so RemoveAt does not shift entries not yet visited.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--) {
                    if (range.SentenceList[i] >= sentenceCount) range.SentenceList.RemoveAt(i);
                }
                if (!range.Enabled && !range.SentenceList.Contains(range.Value) && range.Value != -1) range.Value = range.SentenceList.Count - 1;
            } else {
                if (!range.SentenceList.Contains(index)) range.SentenceList.Add(index);
                if (!range.Enabled) range.Value = index;
                // Backwards for the same reason; every entry other than index is removed.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--) {
                    if (range.SentenceList[i] != index) range.SentenceList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Enables each page's power-on-play sentence choice while that page's PowerOnPlay is in
        /// use, then clears a choice that points beyond the page's main table.
        /// </summary>
        public static void POPRangeRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            SentenceRangeRule(project.Sentences.POPSentence, project.Sentences);
            project.Sentences_Page2.POPSentence.Enabled = option.PowerOnPlay_2nd.Value == SwitchType.Off;
            SentenceRangeRule(project.Sentences_Page2.POPSentence, project.Sentences_Page2);
        }

        /// <summary>
        /// Sets a range to -1 when asked or when its value no longer indexes a main-table sentence,
        /// whether or not the range is enabled. Example: with 3 main-table sentences, value 3
        /// becomes -1 and value 2 is kept.
        /// </summary>
        public static void SentenceRangeRule(RuleOption_SentenceRange<int> range, Option_Sentence sentence, bool resetValue = false) {
            int countTable0 = sentence[StepTableType.MainTable].SentenceCount;
            if (resetValue || range.Value >= countTable0) range.Value = -1;
        }

        /// <summary>
        /// Range settings are available only on an Input pin no in-use function owns, OKY keys
        /// included; the second-page range also needs ModeSwitch in use. Both ranges are then
        /// validated against their page's main-table count.
        /// </summary>
        public static void SentenceRangeRule(NY4Pin pin, QSpeechProject project, bool resetValue = false) {
            var option = (NY4Option)project.Option;
            pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input && !(
                (option.ModeSwitch.Value == SwitchType.Off && pin.PinType == option.ModeSwitch.Key.Value) ||
                (option.PauseResume.Value == SwitchType.Off && pin.PinType == option.PauseResume.Key.Value) ||
                (option.Oky1Select.Value == SwitchType.Off && pin.PinType == option.Oky1Select.Key.Value) ||
                (option.Oky2Select.Value == SwitchType.Off && pin.PinType == option.Oky2Select.Key.Value) ||
                (option.Reset.Value == SwitchType.Off && pin.PinType == RESET_PIN) ||
                (option.MotorRecover1.Value == SwitchType.Off && (pin.PinType == option.MotorRecover1.InputPin.Value || pin.PinType == option.MotorRecover1.OutputPin.Value)) ||
                (option.MotorRecover2.Value == SwitchType.Off && (pin.PinType == option.MotorRecover2.InputPin.Value || pin.PinType == option.MotorRecover2.OutputPin.Value))
            );
            SentenceRangeRule(pin.Range, project.Sentences, resetValue);
            // Derived from pin.Range.Enabled, so the first-page assignment must come first.
            pin.Range_2nd.Enabled = pin.Range.Enabled && option.ModeSwitch.Value == SwitchType.Off;
            SentenceRangeRule(pin.Range_2nd, project.Sentences_Page2, resetValue);
        }

        /// <summary>
        /// Removes from a candidate list the pins the selected matrix combination occupies for the
        /// current MatrixGnd value; with no combination the list is untouched. Remove takes out one
        /// occurrence per pin.
        /// </summary>
        public static void ClearMatrixCombinationPins(NY4Option option, List<PinType> list) {
            if (option.MatrixCombination.Value != MatrixCombinationType.None) {
                PinType[] matrixPins = GetMatrixCombinationPins(option.MatrixCombination.Value, option.MatrixGnd.Value);
                // Iterates the matrix pin array, not list, so removing from list inside the loop
                // does not invalidate the enumeration.
                foreach (var item in matrixPins.Where(list.Contains)) {
                    list.Remove(item);
                }
            }
        }

        /// <summary>
        /// The pins a key matrix combination occupies with the given MatrixGnd value (see
        /// ClearMatrixCombinationPins); None occupies no pin.
        /// </summary>
        internal static PinType[] GetMatrixCombinationPins(MatrixCombinationType type, SwitchType matrixGnd) {
            // None and any unlisted type fall through to this empty array.
            PinType[] matrixPins = new PinType[0];
            switch (type) {
                // Each combination with MatrixGnd On uses the same pins as the next one with
                // MatrixGnd Off, e.g. S1_3 On equals S1_3_c4 Off; OPTION_MatrixGndRule relies on
                // this.
                case MatrixCombinationType.S1_3: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4 }; break;
                case MatrixCombinationType.S1_3_c4: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4, PinType.P_A3 }; break;
                case MatrixCombinationType.S1_3_c5: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4, PinType.P_A3 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                // The c4_c5 types ignore matrixGnd and include P_B7, which is RESET_PIN, so
                // choosing one takes the pin Reset needs.
                case MatrixCombinationType.S1_3_c4_c5: matrixPins = new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                case MatrixCombinationType.S1_4: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4 }; break;
                case MatrixCombinationType.S1_4_c4: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4, PinType.P_A3 }; break;
                case MatrixCombinationType.S1_4_c5: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4, PinType.P_A3 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                case MatrixCombinationType.S1_4_c4_c5: matrixPins = new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                case MatrixCombinationType.S2_4: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4 }; break;
                case MatrixCombinationType.S2_4_c4: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4, PinType.P_A3 }; break;
                case MatrixCombinationType.S2_4_c5: matrixPins = matrixGnd == SwitchType.Off ? new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4, PinType.P_A3 } : new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                case MatrixCombinationType.S2_4_c4_c5: matrixPins = new PinType[] { PinType.P_A0, PinType.P_A1, PinType.P_A2, PinType.P_B6, PinType.P_A5, PinType.P_A4, PinType.P_A3, PinType.P_B7 }; break;
                default:
                    break;
            }
            return matrixPins;
        }

        /// <summary>
        /// A combination can be chosen only when none of its pins is held by an in-use (Off)
        /// function; the option itself stays enabled while a combination other than None is left.
        /// </summary>
        public static void OPTION_MatrixCombinationRule(NY4Option option) {
            // Starts from every NY4BB pin and removes those held by in-use functions, TestMode
            // included; List.Remove does nothing for a pin not in the list. The chosen
            // combination's own pins are not removed, so it does not block itself.
            var inputPins = new List<PinType>(OptionFactory.GetList<PinType>(ChipSeries.NY4BB, ItemType.Pins));
            if (option.MotorRecover1.Value == SwitchType.Off) {
                inputPins.Remove(option.MotorRecover1.InputPin.Value);
                inputPins.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                inputPins.Remove(option.MotorRecover2.InputPin.Value);
                inputPins.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) inputPins.Remove(option.Oky1Select.Key.Value);
            if (option.Oky2Select.Value == SwitchType.Off) inputPins.Remove(option.Oky2Select.Key.Value);
            if (option.ModeSwitch.Value == SwitchType.Off) inputPins.Remove(option.ModeSwitch.Key.Value);
            if (option.PauseResume.Value == SwitchType.Off) inputPins.Remove(option.PauseResume.Key.Value);
            if (option.TestMode.Value == SwitchType.Off) inputPins.Remove(option.TestMode.Key.Value);
            if (option.Reset.Value == SwitchType.Off) inputPins.Remove(RESET_PIN);
            // Per-combination flags use the current MatrixGnd value; OPTION_MatrixGndRule reads
            // them, so they should be current when it runs. None maps to no pins and All is true
            // on an empty set, so None is always enabled.
            foreach (var item in option.MatrixCombination.List) {
                item.Value.Enabled = GetMatrixCombinationPins(item.Key, option.MatrixGnd.Value).All(inputPins.Contains);
            }
            // The option stays usable only if some combination other than None fits.
            option.MatrixCombination.Enabled = option.MatrixCombination.List.Any(item => item.Key != MatrixCombinationType.None && item.Value.Enabled);
        }

        /// <summary>
        /// Enables each step table on each page when it can be referenced: the matching OKY select
        /// in use, a pin among P_A0, P_A1, P_A2, P_B6, P_A5, P_A4, P_A3, P_B7 whose enabled range
        /// targets that table, or an enabled power-on-play sentence targeting it. Second-page
        /// tables also need ModeSwitch in use.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project) {
            var option = (NY4Option)project.Option;
            // The dictionary is indexed by these eight pins directly below; they are the same pins
            // the matrix combinations draw from.
            var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
            var table0 = project.Sentences[StepTableType.MainTable];
            // The main table follows Oky1Select; the auxiliary table below follows Oky2Select.
            table0.Enabled = (option.Oky1Select.Value == SwitchType.Off) || (pins[PinType.P_A0].Range.Enabled && pins[PinType.P_A0].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_A1].Range.Enabled && pins[PinType.P_A1].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_A2].Range.Enabled && pins[PinType.P_A2].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_B6].Range.Enabled && pins[PinType.P_B6].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_A5].Range.Enabled && pins[PinType.P_A5].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_A4].Range.Enabled && pins[PinType.P_A4].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_A3].Range.Enabled && pins[PinType.P_A3].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (pins[PinType.P_B7].Range.Enabled && pins[PinType.P_B7].Range.SentenceType.Value == StepTableType.MainTable) ||
                                                                            (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.MainTable);
            // Same test with each pin's Range_2nd and the page-2 power-on-play sentence, all gated
            // by ModeSwitch in use.
            project.Sentences_Page2[StepTableType.MainTable].Enabled = option.ModeSwitch.Value == SwitchType.Off && ((option.Oky1Select.Value == SwitchType.Off) || (pins[PinType.P_A0].Range_2nd.Enabled && pins[PinType.P_A0].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_A1].Range_2nd.Enabled && pins[PinType.P_A1].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_A2].Range_2nd.Enabled && pins[PinType.P_A2].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_B6].Range_2nd.Enabled && pins[PinType.P_B6].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_A5].Range_2nd.Enabled && pins[PinType.P_A5].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_A4].Range_2nd.Enabled && pins[PinType.P_A4].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_A3].Range_2nd.Enabled && pins[PinType.P_A3].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (pins[PinType.P_B7].Range_2nd.Enabled && pins[PinType.P_B7].Range_2nd.SentenceType.Value == StepTableType.MainTable) ||
                                                                                                                                                                   (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.MainTable));
            var table1 = project.Sentences[StepTableType.AuxiliaryTable];
            // Auxiliary-table counterpart of the main-table test, keyed on Oky2Select.
            table1.Enabled = (option.Oky2Select.Value == SwitchType.Off) || (pins[PinType.P_A0].Range.Enabled && pins[PinType.P_A0].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_A1].Range.Enabled && pins[PinType.P_A1].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_A2].Range.Enabled && pins[PinType.P_A2].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_B6].Range.Enabled && pins[PinType.P_B6].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_A5].Range.Enabled && pins[PinType.P_A5].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_A4].Range.Enabled && pins[PinType.P_A4].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_A3].Range.Enabled && pins[PinType.P_A3].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (pins[PinType.P_B7].Range.Enabled && pins[PinType.P_B7].Range.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                            (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.AuxiliaryTable);
            project.Sentences_Page2[StepTableType.AuxiliaryTable].Enabled = option.ModeSwitch.Value == SwitchType.Off && ((option.Oky2Select.Value == SwitchType.Off) || (pins[PinType.P_A0].Range_2nd.Enabled && pins[PinType.P_A0].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_A1].Range_2nd.Enabled && pins[PinType.P_A1].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_A2].Range_2nd.Enabled && pins[PinType.P_A2].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_B6].Range_2nd.Enabled && pins[PinType.P_B6].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_A5].Range_2nd.Enabled && pins[PinType.P_A5].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_A4].Range_2nd.Enabled && pins[PinType.P_A4].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_A3].Range_2nd.Enabled && pins[PinType.P_A3].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (pins[PinType.P_B7].Range_2nd.Enabled && pins[PinType.P_B7].Range_2nd.SentenceType.Value == StepTableType.AuxiliaryTable) ||
                                                                                                                                                                   (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.AuxiliaryTable));
        }
    }
}
