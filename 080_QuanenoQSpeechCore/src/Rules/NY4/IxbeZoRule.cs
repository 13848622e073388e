/*
 * Keeps the IxbeZo project options, per-pin settings, sentence tables and step output signals
 * consistent by recomputing Enabled flags and forcing values back to fallbacks when a setting is
 * no longer allowed. Throughout, a function whose Value is SwitchType.Off is treated as in use and
 * claims its pin. Each pin-picking rule starts from the chip's display pins for that function,
 * strikes out pins held by other in-use functions and by the selected key matrix combination, then
 * rebuilds the selectable list and the current pin. The *_InputRule methods and pin-level rules
 * then shape the chosen pin: PIN_IOModeRule settles its direction first, and the trigger, toggle,
 * loop and reset rules read that direction and each other's values, so call order changes the
 * outcome. Sentence-range, step-table and output-signal rules read the pins' Range flags and
 * directions once those are settled, and all state lives in the option, pins and project passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChipFactory = Quaneno.QSpeech.Core.Factory.ChipFactory;
using Collection = Quaneno.QSpeech.Core.Collection;
using DebounceType = Quaneno.Bin.Core.Options.DebounceType;
using Encode = Quaneno.Audio.Encode;
using EncodeFactory = Quaneno.QSpeech.Core.Factory.EncodeFactory;
using EnumEx = Quaneno.Util.EnumEx;
using FileType = Quaneno.Core.FileType;
using IAudioSource = Quaneno.Audio.Core.IAudioSource;
using IRawAudioSource = Quaneno.Audio.Core.IRawAudioSource;
using MatrixCombinationType = Quaneno.Bin.Core.Options.MatrixCombinationType;
using OptionFactory = Quaneno.QSpeech.Core.Factory.OptionFactory;
using OutputInitialType = Quaneno.Bin.Core.Options.OutputInitialType;
using PinInputType = Quaneno.Bin.Core.Options.PinInputType;
using PinIoModeType = Quaneno.Bin.Core.Options.PinIoModeType;
using PinOutputType = Quaneno.Bin.Core.Options.PinOutputType;
using PinTriggerFunciton = Quaneno.Bin.Core.Options.PinTriggerFunciton;
using PinTriggerMode1 = Quaneno.Bin.Core.Options.PinTriggerMode1;
using PinTriggerMode2 = Quaneno.Bin.Core.Options.PinTriggerMode2;
using PinTriggerMode3 = Quaneno.Bin.Core.Options.PinTriggerMode3;
using PinType = Quaneno.Bin.Core.Options.PinType;
using StepTableType = Quaneno.Bin.Core.Options.StepTableType;
using SwitchType = Quaneno.Bin.Core.Options.SwitchType;

namespace Quaneno.QSpeech.Core.Rules.NY4 {
    /// <summary>
    /// Holds only static rule methods, the constants and the ROMS instance; every other change
    /// lands on the option, pin, section or project passed to a method.
    /// </summary>
    class IxbeZoRule {
        /// <summary>
        /// Created once when the class is first used and shared by every caller through this static
        /// field.
        /// </summary>
        public readonly static Collection.RomSizeCollection_IxbeZo ROMS =
            new Collection.RomSizeCollection_IxbeZo();

        // To simplify the differences between series of ICs.
        public const PinType RESET_PIN = (PinType) 0x11; // 17
        public const PinType IO4_RESET_PIN = (PinType) 9;

        #region Option - Mode Switch, OKY, etc.
        /// <summary>
        /// Rebuilds the pins offered for the mode switch key and fixes its current pin. Candidates
        /// are the ModeSwitchInput pins; pins held by other in-use functions and by the active key
        /// matrix combination are struck out, and the switch is enabled only if at least one
        /// candidate remains. The exclusions read the other functions' current switches and pins,
        /// so the result is only as fresh as those values.
        /// </summary>
        public static void OPTION_ModeSwitchRule(ICBody body, NY4Option option) {
            // The full candidate list is kept untouched in _options, because the rebuild loop
            // below must visit pins that were struck out in order to remove them from the
            // selectable list.
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.ModeSwitchInput)).ToList());
            // A separate copy so that the exclusions shrink _pinlist while _options keeps every
            // candidate.
            var _pinlist = new List<PinType>(_options);
            // Drops list entries whose pin is not a candidate for this body at all; the keys are
            // gathered with ToList before any removal, so the loop never enumerates the list it is
            // changing.
            foreach (
                var pin in option.ModeSwitch.Key.List
                    .Where(item => !_pinlist.Contains(item.Key))
                    .Select(item => item.Key)
                    .ToList()) {
                option.ModeSwitch.Key.List.Remove(pin);
            }

            // Each block below removes a pin claimed by another function in use (Value Off); a
            // function left On claims nothing. Both motor recover pins are claimed together, and
            // the mode switch's own pin is never struck out, so its current selection stays a
            // candidate.
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.TestMode.Key.Value))
                    _pinlist.Remove(option.TestMode.Key.Value);
            }
            // The reset pin is not stored in the option; it comes from GetResetPin, which yields
            // RESET_PIN whatever the body.
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            // Matrix pins are removed last; with combination None nothing is removed here.
            ClearMatrixCombinationPins(option, _pinlist);

            // Enabled only tells whether any candidate survived; with zero left the switch is
            // greyed out, yet its current pin is still kept in the list by the loop below.
            option.ModeSwitch.Enabled = _pinlist.Count > 0;
            // Keep-or-remove pass over every original candidate: a surviving pin is added if
            // missing, a struck-out pin is removed, except that when nothing survived the current
            // Key.Value stays listed so the list never loses its selected entry. Example:
            // candidates {A, B}, both claimed elsewhere, current A: A stays listed and B is
            // removed.
            foreach (PinType _pin in _options) {
                if (_pinlist.Contains(_pin) ||
                    (_pinlist.Count == 0 &&
                     _pin == option.ModeSwitch.Key.Value)) {
                    if (!option.ModeSwitch.Key.List.ContainsKey(_pin)) {
                        option.ModeSwitch.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                // IoPinSort reorders the list by the ModeSwitchInput display order on every pass,
                // after the possible insertion and before the possible removal of the current pin.
                option.ModeSwitch.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.ModeSwitch.Key.Value))
                        if (option.ModeSwitch.Key.List.ContainsKey(_pin))
                            option.ModeSwitch.Key.List.Remove(_pin);
            }

            // Moves a struck-out current pin to the first survivor in display order; with none
            // left the old value stands, matching the entry the loop kept.
            if (!_pinlist.Contains(option.ModeSwitch.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.ModeSwitch.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// Applies the mode switch choice to the pin under its key. The key selector is editable
        /// only while the switch is in use; if the key pin is not in project.Pins the method
        /// returns right after setting that flag.
        /// </summary>
        public static void OPTION_ModeSwitch_InputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.ModeSwitch.Key.Enabled =
                option.ModeSwitch.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.ModeSwitch.Key.Value, out pin))
                return;
            // Direction is settled first so the test below sees the current claims; PIN_IOModeRule
            // blocks the direction selector of a mode switch pin but, unlike for the other key
            // functions, does not force it to Input.
            PIN_IOModeRule(project.Chip.Value, pin, option);

            // The trigger-mode rules enable themselves only for Input pins, so running them while
            // the pin is still an Output disables them and resets their values to Immediate and
            // Rising_Edge before the pin is switched below.
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);

                // The pin's Range flags and the OKY table flags depend on pin directions, so they
                // are refreshed in this branch too.
                SentenceRangeRule(pin, project);
                OKYStepTableRule(project);
            }

            // Input is forced last; setting it before the branch above would make the Output test
            // false and skip the resets.
            if (option.ModeSwitch.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Same candidate-and-rebuild procedure as the mode switch rule, applied to Oky1Select.Key
        /// and also drawing candidates and sort order from the ModeSwitchInput list. The mode
        /// switch pin is excluded when that switch is in use, the test mode pin is not, and this
        /// function's own pin never is.
        /// </summary>
        public static void OPTION_Oky1SelectRule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.ModeSwitchInput)).ToList());
            var _pinlist = new List<PinType>(_options);
            // Only pins that are not candidates at all are dropped here; pins struck out by the
            // exclusions are pruned inside the rebuild loop.
            foreach (var pin in option.Oky1Select.Key.List
                .Where(item => !_pinlist.Contains(item.Key)).Select(item => item.Key)
                .ToList()) {
                option.Oky1Select.Key.List.Remove(pin);
            }

            // Same exclusion blocks as the mode switch rule, with Oky2Select and the mode switch
            // taking the places of Oky1Select and the test mode.
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // At least one survivor enables the option; the loop below still keeps the current pin
            // when the count is zero.
            option.Oky1Select.Enabled = _pinlist.Count > 0;
            // Same keep-or-remove pass: surviving pins are inserted if missing, others removed,
            // except the current Key.Value when nothing survived.
            foreach (PinType _pin in _options) {
                if (_pinlist.Contains(_pin) ||
                    (_pinlist.Count == 0 &&
                     _pin == option.Oky1Select.Key.Value)) {
                    if (!option.Oky1Select.Key.List.ContainsKey(_pin)) {
                        option.Oky1Select.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                option.Oky1Select.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.Oky1Select.Key.Value))
                        if (option.Oky1Select.Key.List.ContainsKey(_pin))
                            option.Oky1Select.Key.List.Remove(_pin);
            }

            // Falls back to the first survivor only when the current pin was struck out and
            // something survived.
            if (!_pinlist.Contains(option.Oky1Select.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.Oky1Select.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// Mirror of the Oky1Select rule for Oky2Select.Key: Oky1Select's pin is excluded in place
        /// of Oky2Select's, and every other step and the ModeSwitchInput candidate list are the
        /// same.
        /// </summary>
        public static void OPTION_Oky2SelectRule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.ModeSwitchInput)).ToList());
            var _pinlist = new List<PinType>(_options);
            foreach (
                var pin in option.Oky2Select.Key.List
                    .Where(item => !_pinlist.Contains(item.Key))
                    .Select(item => item.Key)
                    .ToList()) {
                option.Oky2Select.Key.List.Remove(pin);
            }

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // Example: four candidates where Oky1Select, the mode switch and pause/resume are in
            // use on three of them and no matrix combination is set: one pin survives, the option
            // is enabled and Key.Value moves to that pin if it was one of the claimed three.
            option.Oky2Select.Enabled = _pinlist.Count > 0;
            foreach (PinType _pin in _options) {
                if (_pinlist.Contains(_pin) ||
                    (_pinlist.Count == 0 &&
                     _pin == option.Oky2Select.Key.Value)) {
                    if (!option.Oky2Select.Key.List.ContainsKey(_pin)) {
                        option.Oky2Select.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                option.Oky2Select.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.Oky2Select.Key.Value))
                        if (option.Oky2Select.Key.List.ContainsKey(_pin))
                            option.Oky2Select.Key.List.Remove(_pin);
            }

            // As in the other key rules, the current pin changes only when it was struck out and a
            // survivor exists.
            if (!_pinlist.Contains(option.Oky2Select.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.Oky2Select.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// Applies the Oky1Select choice to its key pin; the key selector is editable only while
        /// Oky1Select is in use, and a key pin missing from project.Pins ends the method after that
        /// flag is set.
        /// </summary>
        public static void OPTION_Oky1Select_InputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.Oky1Select.Key.Enabled =
                option.Oky1Select.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.Oky1Select.Key.Value, out pin))
                return;
            // PIN_IOModeRule may already turn the pin into an Input through its Oky1Select test,
            // in which case the output branch below is skipped.
            PIN_IOModeRule(project.Chip.Value, pin, option);

            // While the pin is an Output every rule in this block disables its setting and
            // restores the fallback value, so a pin that changes direction carries no stale input
            // settings. The order matters: PIN_TriggerFunctionRule runs before
            // PIN_OKYResetOnOffRule, which tests the trigger function value, and PIN_LoopOnOffRule
            // runs before PIN_LoopEndRule, which tests loop on/off.
            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
                PIN_ToggleOnOffRule(project.Chip.Value, pin, option);
                PIN_TriggerFunctionRule(project.Chip.Value, pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(project.Chip.Value, pin, option);
                PIN_EdgeLoopRule(project.Chip.Value, pin, option);
                PIN_LoopOnOffRule(project.Chip.Value, pin, option);
                PIN_LoopEndRule(project.Chip.Value, pin, option);
            }

            // Input is forced only while the function is in use, and only after the resets above.
            if (option.Oky1Select.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Like the Oky1Select input rule but on Oky2Select.Key; on an Output pin it resets only
        /// the two trigger-mode groups, leaving toggle, loop, reset and trigger function values as
        /// they are.
        /// </summary>
        public static void OPTION_Oky2Select_InputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.Oky2Select.Key.Enabled =
                option.Oky2Select.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.Oky2Select.Key.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);

            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
            }

            if (option.Oky2Select.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Decides whether the first motor recover function can be switched on. Candidates come
        /// from the MotorRecover1_SeneorInput list, other in-use functions and the matrix
        /// combination strike their pins out, and at least two must survive (Count &gt; 1),
        /// matching the pair InputPin and OutputPin chosen next.
        /// </summary>
        public static void OPTION_MotorRecover1Rule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover1_SeneorInput)).ToList());
            var _pinlist = new List<PinType>(_options);

            // This function's own pins are not excluded, and the test mode pin is not checked
            // here.
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // Example: candidates {A, B, C}; Oky1Select in use on A leaves {B, C}, Count 2, so the
            // option is enabled; if the mode switch also claims B, Count 1 disables it.
            option.MotorRecover1.Enabled = _pinlist.Count > 1;
            // Both pin rules read the Enabled value just set, and each strikes out the other's
            // current pin, so the input pin is settled before the output pin picks among what is
            // left.
            OPTION_MotorRecover1_InputPin_Rule(body, option);
            OPTION_MotorRecover1_OutputPin_Rule(body, option);
        }

        /// <summary>
        /// Same availability check for the second motor recover function, though its candidates
        /// come from the MotorRecover2_MotorOutput list rather than a sensor-input list.
        /// </summary>
        public static void OPTION_MotorRecover2Rule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover2_MotorOutput)).ToList());
            var _pinlist = new List<PinType>(_options);

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // Two survivors are again required, one per pin of the pair; the input rule runs
            // before the output rule as for the first function.
            option.MotorRecover2.Enabled = _pinlist.Count > 1;
            OPTION_MotorRecover2_InputPin_Rule(body, option);
            OPTION_MotorRecover2_OutputPin_Rule(body, option);
        }

        /// <summary>
        /// Rebuilds the selectable sensor-input pins of the first motor recover function. Its own
        /// output pin is struck out whether the function is in use or not, so the two selections
        /// cannot name the same pin; the other exclusions apply only to in-use functions and here
        /// include the test mode pin. When the function is unavailable it is switched to On instead
        /// of rebuilding the list.
        /// </summary>
        public static void OPTION_MotorRecover1_InputPin_Rule(ICBody body,
            NY4Option option) {
            var defaultPins = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover1_SeneorInput)).ToList());
            // Unlike the key rules, candidates are copied into _options and the original list is
            // named defaultPins; the roles are the same.
            var _options = new List<PinType>(defaultPins);
            foreach (
                var pin in option.MotorRecover1.InputPin.List
                    .Where(item => !_options.Contains(item.Key)).Select(item => item.Key)
                    .ToList()) {
                option.MotorRecover1.InputPin.List.Remove(pin);
            }

            // Unconditional, unlike every exclusion below.
            if (_options.Contains(option.MotorRecover1.OutputPin.Value))
                _options.Remove(option.MotorRecover1.OutputPin.Value);

            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover2.InputPin.Value))
                    _options.Remove(option.MotorRecover2.InputPin.Value);
                if (_options.Contains(option.MotorRecover2.OutputPin.Value))
                    _options.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky1Select.Key.Value))
                    _options.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky2Select.Key.Value))
                    _options.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_options.Contains(option.ModeSwitch.Key.Value))
                    _options.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_options.Contains(option.PauseResume.Key.Value))
                    _options.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_options.Contains(option.TestMode.Key.Value))
                    _options.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_options.Contains(GetResetPin(body)))
                    _options.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_options.Contains(option.VolumeSelect.Key.Value))
                    _options.Remove(option.VolumeSelect.Key.Value);
            }
            // Matrix pins go last, as in the key rules.
            ClearMatrixCombinationPins(option, _options);

            // The list is rebuilt only while the function is available; otherwise it is left as it
            // was.
            if (option.MotorRecover1.Enabled) {
                // Same keep-or-remove pass as the key rules: survivors are added, others removed,
                // except the current input pin when nothing survived.
                foreach (var pin in defaultPins) {
                    if (_options.Contains(pin) ||
                        (_options.Count == 0 &&
                         pin == option.MotorRecover1.InputPin.Value)) {
                        if (!option.MotorRecover1.InputPin.List.ContainsKey(
                            pin)) {
                            option.MotorRecover1.InputPin.List[pin] =
                                new BaseOption<PinType>(pin, true,
                                    ChipSeries.IxbeZo);
                        }
                    }
                    if (!_options.Contains(pin))
                        if (!(_options.Count == 0 &&
                              pin == option.MotorRecover1.InputPin.Value))
                            if (option.MotorRecover1.InputPin.List.ContainsKey(
                                pin))
                                option.MotorRecover1.InputPin.List.Remove(pin);
                }
                // The list is ordered by the ModeSwitchInput display order rather than by this
                // function's own candidate list, and only once, after the loop.
                option.MotorRecover1.InputPin.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                // Moves a struck-out input pin to the first survivor; with none left the old pin
                // stays selected.
                if (!_options.Contains(option.MotorRecover1.InputPin.Value)) {
                    if (_options.Count > 0) {
                        option.MotorRecover1.InputPin.Value = _options[0];
                        return;
                    }
                }
            }
            else {
                // Forcing On marks the function idle, which every other rule treats as claiming no
                // pins, so its pins stop being excluded when those rules next run.
                option.MotorRecover1.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Second-function twin of the rule above: MotorRecover2_SeneorInput candidates,
        /// MotorRecover2's own output pin always struck out, and the first function's pins struck
        /// out only while that function is in use.
        /// </summary>
        public static void OPTION_MotorRecover2_InputPin_Rule(ICBody body,
            NY4Option option) {
            var defaultPins = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover2_SeneorInput)).ToList());
            var _options = new List<PinType>(defaultPins);
            foreach (
                var pin in option.MotorRecover2.InputPin.List
                    .Where(item => !_options.Contains(item.Key)).Select(item => item.Key)
                    .ToList()) {
                option.MotorRecover2.InputPin.List.Remove(pin);
            }

            // Unconditional, as in the first function's input rule.
            if (_options.Contains(option.MotorRecover2.OutputPin.Value))
                _options.Remove(option.MotorRecover2.OutputPin.Value);

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover1.InputPin.Value))
                    _options.Remove(option.MotorRecover1.InputPin.Value);
                if (_options.Contains(option.MotorRecover1.OutputPin.Value))
                    _options.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky1Select.Key.Value))
                    _options.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky2Select.Key.Value))
                    _options.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_options.Contains(option.ModeSwitch.Key.Value))
                    _options.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_options.Contains(option.PauseResume.Key.Value))
                    _options.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_options.Contains(option.TestMode.Key.Value))
                    _options.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_options.Contains(GetResetPin(body)))
                    _options.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_options.Contains(option.VolumeSelect.Key.Value))
                    _options.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _options);

            // Rebuild, sort and fallback run only while MotorRecover2 is available.
            if (option.MotorRecover2.Enabled) {
                foreach (var pin in defaultPins) {
                    if (_options.Contains(pin) ||
                        (_options.Count == 0 &&
                         pin == option.MotorRecover2.InputPin.Value)) {
                        if (!option.MotorRecover2.InputPin.List.ContainsKey(
                            pin)) {
                            option.MotorRecover2.InputPin.List[pin] =
                                new BaseOption<PinType>(pin, true,
                                    ChipSeries.IxbeZo);
                        }
                    }
                    if (!_options.Contains(pin))
                        if (!(_options.Count == 0 &&
                              pin == option.MotorRecover2.InputPin.Value))
                            if (option.MotorRecover2.InputPin.List.ContainsKey(
                                pin))
                                option.MotorRecover2.InputPin.List.Remove(pin);
                }
                option.MotorRecover2.InputPin.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                // The current input pin moves to the first survivor only when it was struck out
                // and a survivor exists.
                if (!_options.Contains(option.MotorRecover2.InputPin.Value)) {
                    if (_options.Count > 0) {
                        option.MotorRecover2.InputPin.Value = _options[0];
                        return;
                    }
                }
            }
            else {
                // An unavailable second function is forced On, releasing its pins for the other
                // rules.
                option.MotorRecover2.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Output-pin counterpart for the first function: candidates from
        /// MotorRecover1_MotorOutput, the function's own input pin always struck out, then the same
        /// exclusions, rebuild and fallback as the input rule, and the same switch to On when
        /// unavailable. Because MotorRecover1Rule runs the input rule first, the output pin is
        /// chosen from what the freshly chosen input pin leaves.
        /// </summary>
        public static void OPTION_MotorRecover1_OutputPin_Rule(ICBody body,
            NY4Option option) {
            var defaultPins = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover1_MotorOutput)).ToList());
            var _options = new List<PinType>(defaultPins);
            foreach (
                var pin in option.MotorRecover1.OutputPin.List
                    .Where(item => !_options.Contains(item.Key)).Select(item => item.Key)
                    .ToList()) {
                option.MotorRecover1.OutputPin.List.Remove(pin);
            }

            // Keeps input and output apart regardless of the function's switch.
            if (_options.Contains(option.MotorRecover1.InputPin.Value))
                _options.Remove(option.MotorRecover1.InputPin.Value);

            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover2.InputPin.Value))
                    _options.Remove(option.MotorRecover2.InputPin.Value);
                if (_options.Contains(option.MotorRecover2.OutputPin.Value))
                    _options.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky1Select.Key.Value))
                    _options.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky2Select.Key.Value))
                    _options.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_options.Contains(option.ModeSwitch.Key.Value))
                    _options.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_options.Contains(option.PauseResume.Key.Value))
                    _options.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_options.Contains(option.TestMode.Key.Value))
                    _options.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_options.Contains(GetResetPin(body)))
                    _options.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_options.Contains(option.VolumeSelect.Key.Value))
                    _options.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _options);

            // Example: candidates {A, B}, input pin A: _options is {B}; if the current output pin
            // is anything other than B, it becomes B.
            if (option.MotorRecover1.Enabled) {
                foreach (var pin in defaultPins) {
                    if (_options.Contains(pin) ||
                        (_options.Count == 0 &&
                         pin == option.MotorRecover1.OutputPin.Value)) {
                        if (
                            !option.MotorRecover1.OutputPin.List.ContainsKey(
                                pin)) {
                            option.MotorRecover1.OutputPin.List[pin] =
                                new BaseOption<PinType>(pin, true,
                                    ChipSeries.IxbeZo);
                        }
                    }
                    if (!_options.Contains(pin))
                        if (
                            !(_options.Count == 0 &&
                              pin == option.MotorRecover1.OutputPin.Value))
                            if (
                                option.MotorRecover1.OutputPin.List
                                    .ContainsKey(pin))
                                option.MotorRecover1.OutputPin.List.Remove(pin);
                }
                option.MotorRecover1.OutputPin.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_options.Contains(option.MotorRecover1.OutputPin.Value)) {
                    if (_options.Count > 0) {
                        option.MotorRecover1.OutputPin.Value = _options[0];
                        return;
                    }
                }
            }
            else {
                // As in the input rule, an unavailable function is switched to On.
                option.MotorRecover1.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Second-function output twin; the own-input exclusion sits after the first function's
        /// block but is still unconditional.
        /// </summary>
        public static void OPTION_MotorRecover2_OutputPin_Rule(ICBody body,
            NY4Option option) {
            var defaultPins = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.MotorRecover2_MotorOutput)).ToList());
            var _options = new List<PinType>(defaultPins);
            foreach (
                var pin in option.MotorRecover2.OutputPin.List
                    .Where(item => !_options.Contains(item.Key)).Select(item => item.Key)
                    .ToList()) {
                option.MotorRecover2.OutputPin.List.Remove(pin);
            }

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover1.InputPin.Value))
                    _options.Remove(option.MotorRecover1.InputPin.Value);
                if (_options.Contains(option.MotorRecover1.OutputPin.Value))
                    _options.Remove(option.MotorRecover1.OutputPin.Value);
            }
            // Keeps the second function's output apart from its own input whatever its switch.
            if (_options.Contains(option.MotorRecover2.InputPin.Value))
                _options.Remove(option.MotorRecover2.InputPin.Value);

            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky1Select.Key.Value))
                    _options.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky2Select.Key.Value))
                    _options.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_options.Contains(option.ModeSwitch.Key.Value))
                    _options.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_options.Contains(option.PauseResume.Key.Value))
                    _options.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_options.Contains(option.TestMode.Key.Value))
                    _options.Remove(option.TestMode.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_options.Contains(GetResetPin(body)))
                    _options.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_options.Contains(option.VolumeSelect.Key.Value))
                    _options.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _options);

            if (option.MotorRecover2.Enabled) {
                foreach (var pin in defaultPins) {
                    if (_options.Contains(pin) ||
                        (_options.Count == 0 &&
                         pin == option.MotorRecover2.OutputPin.Value)) {
                        if (
                            !option.MotorRecover2.OutputPin.List.ContainsKey(
                                pin)) {
                            option.MotorRecover2.OutputPin.List[pin] =
                                new BaseOption<PinType>(pin, true,
                                    ChipSeries.IxbeZo);
                        }
                    }
                    if (!_options.Contains(pin))
                        if (
                            !(_options.Count == 0 &&
                              pin == option.MotorRecover2.OutputPin.Value))
                            if (
                                option.MotorRecover2.OutputPin.List
                                    .ContainsKey(pin))
                                option.MotorRecover2.OutputPin.List.Remove(pin);
                }
                option.MotorRecover2.OutputPin.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                // Falls back to the first survivor only when the current output pin was struck
                // out.
                if (!_options.Contains(option.MotorRecover2.OutputPin.Value)) {
                    if (_options.Count > 0) {
                        option.MotorRecover2.OutputPin.Value = _options[0];
                        return;
                    }
                }
            }
            else {
                // An unavailable second function is switched to On here too.
                option.MotorRecover2.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Applies the first motor recover output selection to its pin. The lookup comes before the
        /// Enabled assignment, so a pin missing from project.Pins leaves the selector's flag
        /// unchanged, unlike the sensor input rule.
        /// </summary>
        public static void OPTION_MotorRecover1_MotorOutputRule(
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.MotorRecover1.OutputPin.Value, out pin))
                return;
            option.MotorRecover1.OutputPin.Enabled =
                option.MotorRecover1.Value == SwitchType.Off;
            // An in-use function forces its output pin to Output; PIN_IOModeRule then blocks the
            // pin's own direction selector and assigns Output again for the same case.
            if (option.MotorRecover1.OutputPin.Enabled)
                pin.IO.Value = PinIoModeType.Output;
            PIN_IOModeRule(project.Chip.Value, pin, option);
        }

        /// <summary>
        /// Same as the rule above for the second motor recover output.
        /// </summary>
        public static void OPTION_MotorRecover2_MotorOutputRule(
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.MotorRecover2.OutputPin.Value, out pin))
                return;
            option.MotorRecover2.OutputPin.Enabled =
                option.MotorRecover2.Value == SwitchType.Off;
            if (option.MotorRecover2.OutputPin.Enabled)
                pin.IO.Value = PinIoModeType.Output;
            PIN_IOModeRule(project.Chip.Value, pin, option);
        }

        /// <summary>
        /// Sensor selector is editable only while the first motor recover function is in use.
        /// PIN_IOModeRule makes an in-use sensor pin an Input, so the long block below runs only
        /// when the pin ended up as an Output; there each input rule disables itself and restores
        /// its fallback.
        /// </summary>
        public static void OPTION_MotorRecover1_SensorInputRule(
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.MotorRecover1.InputPin.Enabled =
                option.MotorRecover1.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.MotorRecover1.InputPin.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);

            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
                // Debounce and input type are reset here too, which the Oky and mode switch input
                // rules do not do.
                PIN_DebounceRule(project.Chip.Value, pin, option);
                PIN_InputTypeRule(pin, option, project);
                PIN_ToggleOnOffRule(project.Chip.Value, pin, option);
                PIN_TriggerFunctionRule(project.Chip.Value, pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(project.Chip.Value, pin, option);
                PIN_EdgeLoopRule(project.Chip.Value, pin, option);
                PIN_LoopOnOffRule(project.Chip.Value, pin, option);
                PIN_LoopEndRule(project.Chip.Value, pin, option);
            }

            // Forced Input last, so the branch above saw the direction PIN_IOModeRule left.
            if (option.MotorRecover1.InputPin.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Second motor recover twin of the sensor input rule, with the same order of pin rules.
        /// </summary>
        public static void OPTION_MotorRecover2_SensorInputRule(
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.MotorRecover2.InputPin.Enabled =
                option.MotorRecover2.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.MotorRecover2.InputPin.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);

            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
                PIN_DebounceRule(project.Chip.Value, pin, option);
                PIN_InputTypeRule(pin, option, project);
                PIN_ToggleOnOffRule(project.Chip.Value, pin, option);
                PIN_TriggerFunctionRule(project.Chip.Value, pin, option);
                PIN_OKYResetOnOffRule(pin, project);
                PIN_LevelSequentialRule(project.Chip.Value, pin, option);
                PIN_EdgeLoopRule(project.Chip.Value, pin, option);
                PIN_LoopOnOffRule(project.Chip.Value, pin, option);
                PIN_LoopEndRule(project.Chip.Value, pin, option);
            }

            if (option.MotorRecover2.InputPin.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Signal selector editable only while the first function is in use.
        /// </summary>
        public static void OPTION_MotorRecover1_RecoverSignalRule(
            NY4Option option) {
            option.MotorRecover1.Signal.Enabled =
                option.MotorRecover1.Value == SwitchType.Off;
        }

        /// <summary>
        /// Same for the second function's signal selector.
        /// </summary>
        public static void OPTION_MotorRecover2_RecoverSignalRule(
            NY4Option option) {
            option.MotorRecover2.Signal.Enabled =
                option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// The one recover time is shared by both functions, so it stays editable while either is
        /// in use.
        /// </summary>
        public static void OPTION_MotorRecover_TimeRule(NY4Option option) {
            option.MotorRecoverTime.Enabled =
                option.MotorRecover1.Value == SwitchType.Off ||
                option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// PowerOnLoop depends on PowerOnPlay being in use; once PowerOnPlay is idle the loop is
        /// disabled and forced to On, the value treated as idle throughout this class.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY4Option option) {
            option.PowerOnLoop.Enabled =
                option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.PowerOnLoop.Enabled)
                option.PowerOnLoop.Value = SwitchType.On;
        }

        /// <summary>
        /// Second-page loop: like the other second-page option rules here, it also requires the
        /// mode switch in use, and it reads PowerOnPlay_2nd rather than PowerOnPlay.
        /// </summary>
        public static void OPTION_PowerOnLoop_2ndRule(NY4Option option) {
            option.PowerOnLoop_2nd.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                option.PowerOnPlay_2nd.Value == SwitchType.Off;
            if (!option.PowerOnLoop_2nd.Enabled)
                option.PowerOnLoop_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// Power-on-play interrupt follows PowerOnPlay the same way and falls back to On.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY4Option option) {
            option.POPInterrupt.Enabled =
                option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.POPInterrupt.Enabled)
                option.POPInterrupt.Value = SwitchType.On;
        }

        /// <summary>
        /// Second-page interrupt, gated by the mode switch and PowerOnPlay_2nd.
        /// </summary>
        public static void OPTION_POPInterrupt_2ndRule(NY4Option option) {
            option.POPInterrupt_2nd.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                option.PowerOnPlay_2nd.Value == SwitchType.Off;
            if (!option.POPInterrupt_2nd.Enabled)
                option.POPInterrupt_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// PowerOnPlay_2nd is available only while the mode switch is in use and falls back to On
        /// otherwise; PowerOnLoop_2nd and POPInterrupt_2nd read its value, so they see a stale
        /// value if they run before this rule.
        /// </summary>
        public static void OPTION_PowerOnPlay_2ndRule(NY4Option option) {
            option.PowerOnPlay_2nd.Enabled =
                option.ModeSwitch.Value == SwitchType.Off;
            if (!option.PowerOnPlay_2nd.Enabled)
                option.PowerOnPlay_2nd.Value = SwitchType.On;
        }

        /// <summary>
        /// Candidate-and-rebuild rule for the pause/resume key from the ModeSwitchInput list; it
        /// strikes out the mode switch and both Oky select pins when in use but not the test mode
        /// pin.
        /// </summary>
        public static void OPTION_PauseResumeRule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.ModeSwitchInput)).ToList());
            var _pinlist = new List<PinType>(_options);
            foreach (var pin in option.PauseResume.Key.List
                .Where(item => !_pinlist.Contains(item.Key))
                .Select(item => item.Key).ToList()) {
                option.PauseResume.Key.List.Remove(pin);
            }

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // At least one surviving candidate enables pause/resume; the current pin survives the
            // rebuild even with zero.
            option.PauseResume.Enabled = _pinlist.Count > 0;
            foreach (PinType _pin in _options) {
                if (_pinlist.Contains(_pin) ||
                    _pinlist.Count == 0 && _pin == option.PauseResume.Key.Value) {
                    if (!option.PauseResume.Key.List.ContainsKey(_pin)) {
                        option.PauseResume.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                option.PauseResume.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.PauseResume.Key.Value))
                        if (option.PauseResume.Key.List.ContainsKey(_pin))
                            option.PauseResume.Key.List.Remove(_pin);
            }

            // Current pin moves to the first survivor only when it was struck out.
            if (!_pinlist.Contains(option.PauseResume.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.PauseResume.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// Applies the pause/resume key to its pin. PIN_IOModeRule may already set Input through
        /// its PauseResume test, so the trigger-mode resets below run only for a key pin still left
        /// as Output.
        /// </summary>
        public static void OPTION_PauseResume_InputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.PauseResume.Key.Enabled =
                option.PauseResume.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.PauseResume.Key.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);

            if (pin.IO.Value == PinIoModeType.Output) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
            }

            // Input is forced last and only while pause/resume is in use.
            if (option.PauseResume.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// TableRandom is available while either Oky select is in use and is forced to On when both
        /// are idle.
        /// </summary>
        public static void OPTION_TableRandomRule(NY4Option option) {
            option.TableRandom.Enabled =
                option.Oky1Select.Value == SwitchType.Off ||
                option.Oky2Select.Value == SwitchType.Off;
            if (!option.TableRandom.Enabled)
                option.TableRandom.Value = SwitchType.On;
        }

        /// <summary>
        /// Unlike the other key-pin rules, this one forces no direction: PIN_IOModeRule does not
        /// consider the test mode at all, and the trigger-mode rules run only when the pin is
        /// already an Input, where they recompute their flags from the pin's current settings.
        /// </summary>
        public static void OPTION_TestMode_OutputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.TestMode.Key.Enabled =
                option.TestMode.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.TestMode.Key.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);

            if (pin.IO.Value == PinIoModeType.Input) {
                PIN_TriggerModeRule(project.Chip.Value, pin, option);
                PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);
            }
        }

        /// <summary>
        /// Candidate-and-rebuild rule for the test mode pin from the ModeSwitchInput list. It
        /// strikes out only the motor recover, mode switch, reset and volume select pins, and
        /// unlike the other key rules it leaves matrix combination pins in place.
        /// </summary>
        public static void OPTION_TestModeRule(ICBody body, NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.ModeSwitchInput)).ToList());
            var _pinlist = new List<PinType>(_options);
            foreach (var pin in option.TestMode.Key.List
                .Where(item => !_pinlist.Contains(item.Key))
                .Select(item => item.Key).ToList()) {
                option.TestMode.Key.List.Remove(pin);
            }

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.VolumeSelect.Key.Value))
                    _pinlist.Remove(option.VolumeSelect.Key.Value);
            }

            // Enabled needs one surviving candidate.
            option.TestMode.Enabled = _pinlist.Count > 0;
            // Same keep-or-remove pass as the other key rules, with IoPinSort inside the loop.
            foreach (PinType _pin in _options) {
                // Makes sure always has a pin checked in case UI gets broken.
                if (_pinlist.Contains(_pin) ||
                    (_pinlist.Count == 0 &&
                     _pin == option.TestMode.Key.Value)) {
                    if (!option.TestMode.Key.List.ContainsKey(_pin)) {
                        option.TestMode.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                option.TestMode.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.ModeSwitchInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.TestMode.Key.Value))
                        if (option.TestMode.Key.List.ContainsKey(_pin))
                            option.TestMode.Key.List.Remove(_pin);
            }

            // Current pin moves to the first survivor only when struck out and a survivor exists.
            if (!_pinlist.Contains(option.TestMode.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.TestMode.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// The reset function has one fixed pin, so the candidate list holds only GetResetPin's
        /// value. If an in-use function or the selected matrix combination occupies it, Reset is
        /// disabled and forced to On. Each of Combination_1 to Combination_12 includes RESET_PIN,
        /// so choosing any of them disables Reset.
        /// </summary>
        public static void OPTION_ResetRule(ICBody body,
            NY4Option option) {
            var _options =
                new List<PinType> {GetResetPin(body)};

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover1.InputPin.Value))
                    _options.Remove(option.MotorRecover1.InputPin.Value);
                if (_options.Contains(option.MotorRecover1.OutputPin.Value))
                    _options.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_options.Contains(option.MotorRecover2.InputPin.Value))
                    _options.Remove(option.MotorRecover2.InputPin.Value);
                if (_options.Contains(option.MotorRecover2.OutputPin.Value))
                    _options.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky1Select.Key.Value))
                    _options.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_options.Contains(option.Oky2Select.Key.Value))
                    _options.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_options.Contains(option.ModeSwitch.Key.Value))
                    _options.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_options.Contains(option.PauseResume.Key.Value))
                    _options.Remove(option.PauseResume.Key.Value);
            }
            if (option.TestMode.Value == SwitchType.Off) {
                if (_options.Contains(option.TestMode.Key.Value))
                    _options.Remove(option.TestMode.Key.Value);
            }
            if (option.VolumeSelect.Value == SwitchType.Off) {
                if (_options.Contains(option.VolumeSelect.Key.Value))
                    _options.Remove(option.VolumeSelect.Key.Value);
            }
            ClearMatrixCombinationPins(option, _options);

            // Example: pause/resume in use on the reset pin: the list becomes empty, Enabled is
            // false and Reset.Value is set to On.
            option.Reset.Enabled = _options.Count > 0;
            if (!option.Reset.Enabled)
                option.Reset.Value = SwitchType.On;
        }

        /// <summary>
        /// Refreshes the reset pin's settings in a fixed order: direction, input type, debounce,
        /// toggle, edge loop (which reads the toggle just settled) and the trigger modes (which
        /// read both), then its sentence ranges, the second-page sentence flag and the OKY table
        /// flags that read those ranges. Returns early when the reset pin is not in project.Pins.
        /// </summary>
        public static void OPTION_ResetPinRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                GetResetPin(project.Chip.Value), out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);
            PIN_InputTypeRule(pin, option, project);
            PIN_DebounceRule(project.Chip.Value, pin, option);
            PIN_ToggleOnOffRule(project.Chip.Value, pin, option);
            PIN_EdgeLoopRule(project.Chip.Value, pin, option);
            PIN_TriggerModeRule(project.Chip.Value, pin, option);
            PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);

            SentenceRangeRule(pin, project);
            Sentence2ndRule(project);
            OKYStepTableRule(project);
        }

        /// <summary>
        /// While MatrixGnd is Off it may be switched only if the larger pin set it leads to is
        /// free. GetMatrixCombinationPins gives each combination with MatrixGnd On the same pins as
        /// the next combination of its group with Off, so when OPTION_MatrixCombinationRule last
        /// ran with Off, the next combination's Enabled answers the question. Example:
        /// Combination_1 with MatrixGnd On uses Pin9, Pin10, RESET_PIN and Pin18, which is
        /// Combination_2's set with Off.
        /// </summary>
        public static void OPTION_MatrixGndRule(NY4Option option) {
            if (option.MatrixGnd.Value == SwitchType.Off) {
                switch (option.MatrixCombination.Value) {
                    // Values not listed leave Enabled as it was.
                    default:
                        break;
                    // With no combination selected there is no pin set to grow, so MatrixGnd stays
                    // switchable.
                    case MatrixCombinationType.None:
                        option.MatrixGnd.Enabled = true;
                        break;
                    case MatrixCombinationType.Combination_1:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_2
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_5:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_6
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_9:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_10
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_2:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_3
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_6:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_7
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_10:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_11
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_3:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_4
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_7:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_8
                            ].Enabled;
                        break;
                    case MatrixCombinationType.Combination_11:
                        option.MatrixGnd.Enabled =
                            option.MatrixCombination.List[
                                MatrixCombinationType.Combination_12
                            ].Enabled;
                        break;
                    // The last combination of each group uses the same pins whatever MatrixGnd is,
                    // so there is nothing to switch and the option is disabled.
                    case MatrixCombinationType.Combination_4:
                    case MatrixCombinationType.Combination_8:
                    case MatrixCombinationType.Combination_12:
                        option.MatrixGnd.Enabled = false;
                        break;
                }
            }
            else {
                // Any value other than Off keeps MatrixGnd switchable, so it can always return to
                // the smaller pin set.
                option.MatrixGnd.Enabled = true;
            }
        }
        #endregion
        #region Pin
        /// <summary>
        /// Sets whether the pin's direction may be edited and forces the direction the claiming
        /// function needs. Editing is blocked when the mode switch, pause/resume, either Oky
        /// select, reset, volume select or a motor recover function in use claims the pin; the test
        /// mode is not considered. A mode switch pin is blocked but keeps its direction.
        /// </summary>
        public static void PIN_IOModeRule(ICBody body, NY4Pin pin,
            NY4Option option, QSpeechProject Project = null) {
            var rule = pin.IO;
            rule.Enabled =
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.Oky1Select.CheckKey(SwitchType.Off, pin.PinType) &&
                !option.Oky2Select.CheckKey(SwitchType.Off, pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.MotorRecover1.Value == SwitchType.Off &&
                  (pin.PinType ==
                   option.MotorRecover1.InputPin.Value ||
                  pin.PinType ==
                  option.MotorRecover1.OutputPin.Value)) &&
                !(option.MotorRecover2.Value == SwitchType.Off &&
                  (pin.PinType ==
                   option.MotorRecover2.InputPin.Value ||
                  pin.PinType ==
                  option.MotorRecover2.OutputPin.Value));

            // Motor recover input pins become Input and output pins Output; if one function's
            // input and output named the same pin, the Output assignment comes second and wins.
            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (pin.PinType == option.MotorRecover1.InputPin.Value)
                    pin.IO.Value = PinIoModeType.Input;
                if (pin.PinType == option.MotorRecover1.OutputPin.Value)
                    pin.IO.Value = PinIoModeType.Output;
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (pin.PinType == option.MotorRecover2.InputPin.Value)
                    pin.IO.Value = PinIoModeType.Input;
                if (pin.PinType == option.MotorRecover2.OutputPin.Value)
                    pin.IO.Value = PinIoModeType.Output;
            }
            // Later assignments override earlier ones, so a pause/resume, reset, volume select or
            // Oky claim turns a motor recover output on the same pin back to Input.
            if (option.PauseResume.CheckKey(SwitchType.Off, pin.PinType))
                pin.IO.Value = PinIoModeType.Input;
            if (option.Reset.Value == SwitchType.Off &&
                pin.PinType == GetResetPin(body))
                pin.IO.Value = PinIoModeType.Input;
            if (option.VolumeSelect.CheckKey(SwitchType.Off, pin.PinType))
                pin.IO.Value = PinIoModeType.Input;
            if (option.Oky1Select.CheckKey(SwitchType.Off, pin.PinType))
                pin.IO.Value = PinIoModeType.Input;
            if (option.Oky2Select.CheckKey(SwitchType.Off, pin.PinType))
                pin.IO.Value = PinIoModeType.Input;
        }

        /// <summary>
        /// Output type is editable only for an Output pin not claimed by an in-use key function;
        /// the motor recover functions are tested with CheckInputKey rather than CheckKey. When the
        /// selector is disabled, or the current value's own list entry is disabled, the value
        /// returns to Active_High.
        /// </summary>
        public static void PIN_OutputTypeRule(NY4Pin pin, QSpeechProject project) {
            var option = project.Option as NY4Option;
            var rule = pin.OutputOption.OutputType;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Output &&
                !option.MotorRecover1.CheckInputKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckInputKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off, pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off, pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(project.Chip.Value)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off,
                    pin.PinType);

            // A value whose list entry was disabled elsewhere is replaced as well, not only the
            // value of a disabled selector.
            if (!rule.Enabled || !rule.List[rule.Value].Enabled)
                rule.Value = PinOutputType.Active_High;
        }

        /// <summary>
        /// Chooses the input type in three steps whose order decides the result: mode switch and
        /// volume select key pins get None first when project.RuleEnable is set; otherwise a pin
        /// with an editable direction, or an Oky key pin, gets Pull_Up when KeyTrigger is High_Z,
        /// it is an Input and RuleEnable is set; otherwise a disabled selector falls back to None.
        /// With RuleEnable false only the last step can change the value.
        /// </summary>
        public static void PIN_InputTypeRule(NY4Pin pin, NY4Option option,
            QSpeechProject project) {
            var rule = pin.InputOption.InputType;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(project.Chip.Value));

            if (option.ModeSwitch.CheckKey(SwitchType.Off, pin.PinType) ||
                option.VolumeSelect.CheckKey(SwitchType.Off, pin.PinType)) {
                if (project.RuleEnable) {
                    pin.InputOption.InputType.Value = PinInputType.None;
                    return;
                }
            }

            // The Oky tests are needed because PIN_IOModeRule blocks the direction selector of a
            // pin an in-use Oky select claims, so pin.IO.Enabled alone would skip it. Example: an
            // Input pin chosen by an in-use Oky1Select, KeyTrigger High_Z, RuleEnable true:
            // IO.Enabled is false but the Oky1Select test passes, so the value becomes Pull_Up.
            if ((pin.IO.Enabled ||
                 option.Oky1Select.CheckKey(SwitchType.Off,
                     pin.PinType) || option.Oky2Select.CheckKey(
                     SwitchType.Off, pin.PinType)) &&
                option.KeyTrigger.Value ==
                OutputInitialType.High_Z &&
                pin.IO.Value == PinIoModeType.Input &&
                project.RuleEnable) {
                pin.InputOption.InputType.Value = PinInputType.Pull_Up;
                return;
            }

            // Reached only when neither forced value applied; an enabled selector keeps its value.
            if (!rule.Enabled)
                pin.InputOption.InputType.Value = PinInputType.None;
        }

        /// <summary>
        /// Runs the three first-page trigger-mode groups; each recomputes its own flag and fallback
        /// from the pin's edge loop, toggle and sentence sequence values, so those should be
        /// settled first.
        /// </summary>
        public static void PIN_TriggerModeRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            PIN_TriggerModeRule_EL(body, pin, option);
            PIN_TriggerModeRule_UH(body, pin, option);
            PIN_TriggerModeRule_RI(body, pin, option);
        }

        /// <summary>
        /// EL is editable on a free Input pin when edge loop is Off with toggle On, or when
        /// sentence sequence is On; otherwise it returns to Immediate. Example: a free Input pin
        /// with edge loop On, toggle On and sentence sequence Off leaves EL disabled at Immediate,
        /// while UH and RI become editable.
        /// </summary>
        public static void PIN_TriggerModeRule_EL(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption.TriggerMode.EL;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                ((pin.InputOption.EdgeLoop.Value == SwitchType.Off &&
                  pin.InputOption.Toggle.Value == SwitchType.On) ||
                 pin.InputOption.SentenceSeq.Value == SwitchType.On);

            if (!pin.InputOption.TriggerMode.EL.Enabled)
                pin.InputOption.TriggerMode.EL.Value =
                    PinTriggerMode1.Immediate;
        }

        /// <summary>
        /// UH, like RI below, is editable only on a free Input pin with both edge loop and toggle
        /// On, and falls back to Immediate otherwise.
        /// </summary>
        public static void PIN_TriggerModeRule_UH(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption.TriggerMode.UH;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                pin.InputOption.EdgeLoop.Value == SwitchType.On &&
                pin.InputOption.Toggle.Value == SwitchType.On &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !(option.VolumeSelect.Value == SwitchType.Off &&
                  pin.PinType == option.VolumeSelect.Key.Value);

            if (!pin.InputOption.TriggerMode.UH.Enabled)
                pin.InputOption.TriggerMode.UH.Value =
                    PinTriggerMode2.Immediate;
        }

        /// <summary>
        /// Same condition as UH; the fallback value is Rising_Edge.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption.TriggerMode.RI;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                pin.InputOption.EdgeLoop.Value == SwitchType.On &&
                pin.InputOption.Toggle.Value == SwitchType.On &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !(option.VolumeSelect.Value == SwitchType.Off &&
                  pin.PinType == option.VolumeSelect.Key.Value);

            if (!pin.InputOption.TriggerMode.RI.Enabled)
                pin.InputOption.TriggerMode.RI.Value =
                    PinTriggerMode3.Rising_Edge;
        }

        /// <summary>
        /// Second-page trigger groups, computed from InputOption_2nd with the extra condition that
        /// the mode switch is in use.
        /// </summary>
        public static void PIN_TriggerMode_2ndRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            PIN_TriggerModeRule_2nd_EL(body, pin, option);
            PIN_TriggerModeRule_2nd_UH(body, pin, option);
            PIN_TriggerModeRule_2nd_RI(body, pin, option);
        }

        /// <summary>
        /// Same as the first-page EL rule but reading the second page's edge loop, toggle and
        /// sentence sequence, and disabled whenever the mode switch is idle.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_EL(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption_2nd.TriggerMode.EL;
            rule.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                ((pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off &&
                  pin.InputOption_2nd.Toggle.Value == SwitchType.On) ||
                 pin.InputOption_2nd.SentenceSeq.Value == SwitchType.On);

            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled)
                pin.InputOption_2nd.TriggerMode.EL.Value =
                    PinTriggerMode1.Immediate;
        }

        /// <summary>
        /// Second-page UH; falls back to Immediate.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_UH(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption_2nd.TriggerMode.UH;
            rule.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                pin.InputOption_2nd.EdgeLoop.Value == SwitchType.On &&
                pin.InputOption_2nd.Toggle.Value == SwitchType.On &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !(option.VolumeSelect.Value == SwitchType.Off &&
                  pin.PinType == option.VolumeSelect.Key.Value);

            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled)
                pin.InputOption_2nd.TriggerMode.UH.Value =
                    PinTriggerMode2.Immediate;
        }

        /// <summary>
        /// Second-page RI; falls back to Rising_Edge.
        /// </summary>
        public static void PIN_TriggerModeRule_2nd_RI(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption_2nd.TriggerMode.RI;
            rule.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                pin.InputOption_2nd.EdgeLoop.Value == SwitchType.On &&
                pin.InputOption_2nd.Toggle.Value == SwitchType.On &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !(option.VolumeSelect.Value == SwitchType.Off &&
                  pin.PinType == option.VolumeSelect.Key.Value);

            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled)
                pin.InputOption_2nd.TriggerMode.RI.Value =
                    PinTriggerMode3.Rising_Edge;
        }

        /// <summary>
        /// Debounce is editable on an Input pin unless an in-use motor recover, mode switch, reset
        /// or volume select function claims it; a pause/resume pin keeps it. Disabled falls back to
        /// NoDidi.
        /// </summary>
        public static void PIN_DebounceRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption.Debounce;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off, pin.PinType);

            if (!pin.InputOption.Debounce.Enabled)
                pin.InputOption.Debounce.Value = DebounceType.NoDidi;
        }

        /// <summary>
        /// Enables toggle on a free Input pin and keeps it from being Off together with edge loop:
        /// while enabled, an edge loop of Off forces toggle On; while disabled, toggle is On.
        /// PIN_EdgeLoopRule does the reverse, so once both have run the pair is never Off/Off.
        /// Example: toggle Off and edge loop Off gives toggle On here, and edge loop then stays
        /// Off.
        /// </summary>
        public static void PIN_ToggleOnOffRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var rule = pin.InputOption.Toggle;
            rule.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off, pin.PinType);

            pin.InputOption.Toggle.Value = pin.InputOption.Toggle.Enabled
                ? (pin.InputOption.EdgeLoop.Value == SwitchType.Off
                    ? SwitchType.On
                    : pin.InputOption.Toggle.Value)
                : SwitchType.On;
            // The second-page toggle follows the first page's availability, also needs the mode
            // switch in use, and applies the same rule against the second page's edge loop.
            pin.InputOption_2nd.Toggle.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                pin.InputOption.Toggle.Enabled;
            pin.InputOption_2nd.Toggle.Value =
                pin.InputOption_2nd.Toggle.Enabled
                    ? (pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off
                        ? SwitchType.On
                        : pin.InputOption_2nd.Toggle.Value)
                    : SwitchType.On;
        }

        /// <summary>
        /// Trigger function applies only to an Input pin that an in-use Oky select has chosen and
        /// nothing else claims; it is editable only while that page's edge loop is On and returns
        /// to Hold otherwise. PIN_OKYResetOnOffRule reads the resulting value, so this rule runs
        /// first in the callers.
        /// </summary>
        public static void PIN_TriggerFunctionRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var level = pin.IO.Value == PinIoModeType.Input &&
                        ((option.Oky1Select.Value == SwitchType.Off &&
                          option.Oky1Select.Key.Value == pin.PinType) ||
                         (option.Oky2Select.Value == SwitchType.Off &&
                          option.Oky2Select.Key.Value == pin.PinType)) &&
                        !option.MotorRecover1.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.MotorRecover2.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.PauseResume.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.ModeSwitch.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !(option.Reset.Value == SwitchType.Off &&
                          pin.PinType == GetResetPin(body)) &&
                        !(option.VolumeSelect.Value == SwitchType.Off &&
                          pin.PinType == option.VolumeSelect.Key.Value);
            // The shared Oky-key condition is computed once and reused for both pages.
            var rule = pin.InputOption.TriggerFunction;
            rule.Enabled = level &&
                           pin.InputOption.EdgeLoop.Value == SwitchType.On;
            if (!pin.InputOption.TriggerFunction.Enabled)
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Hold;

            // Second page adds the mode switch condition and reads its own edge loop.
            rule = pin.InputOption_2nd.TriggerFunction;
            rule.Enabled = option.ModeSwitch.Value == SwitchType.Off &&
                           level &&
                           pin.InputOption_2nd.EdgeLoop.Value == SwitchType.On;
            if (!pin.InputOption_2nd.TriggerFunction.Enabled)
                pin.InputOption_2nd.TriggerFunction.Value =
                    PinTriggerFunciton.Hold;
        }

        /// <summary>
        /// Sentence sequence uses the same Oky-key condition and is editable only while that page's
        /// loop end is On; otherwise it is On. The EL trigger-mode rules read this value.
        /// </summary>
        public static void PIN_LevelSequentialRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var level =
                ((option.Oky1Select.Value == SwitchType.Off &&
                  option.Oky1Select.Key.Value == pin.PinType) ||
                 (option.Oky2Select.Value == SwitchType.Off &&
                  option.Oky2Select.Key.Value == pin.PinType)) &&
                pin.IO.Value == PinIoModeType.Input &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(body)) &&
                !(option.VolumeSelect.Value == SwitchType.Off &&
                  pin.PinType == option.VolumeSelect.Key.Value) &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off, pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off, pin.PinType);

            // First page reads InputOption.LoopEnd; the second page below reads
            // InputOption_2nd.LoopEnd.
            var rule = pin.InputOption.SentenceSeq;
            rule.Enabled = level &&
                           pin.InputOption.LoopEnd.Value == SwitchType.On;
            if (!pin.InputOption.SentenceSeq.Enabled)
                pin.InputOption.SentenceSeq.Value = SwitchType.On;

            rule = pin.InputOption_2nd.SentenceSeq;
            rule.Enabled = option.ModeSwitch.Value == SwitchType.Off &&
                           level &&
                           pin.InputOption_2nd.LoopEnd.Value == SwitchType.On;
            if (!pin.InputOption_2nd.SentenceSeq.Enabled)
                pin.InputOption_2nd.SentenceSeq.Value = SwitchType.On;
        }

        /// <summary>
        /// Edge loop is available on any free Input pin; while available, a toggle of Off forces it
        /// On, and when unavailable it is On. The second page follows the first page's availability
        /// plus the mode switch being in use.
        /// </summary>
        public static void PIN_EdgeLoopRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var level = pin.IO.Value == PinIoModeType.Input &&
                        !option.MotorRecover1.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.MotorRecover2.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.PauseResume.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.ModeSwitch.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !(option.Reset.Value == SwitchType.Off &&
                          pin.PinType == GetResetPin(body)) &&
                        !(option.VolumeSelect.Value == SwitchType.Off &&
                          pin.PinType == option.VolumeSelect.Key.Value);
            var rule = pin.InputOption.EdgeLoop;
            rule.Enabled = level;
            pin.InputOption.EdgeLoop.Value = pin.InputOption.EdgeLoop.Enabled
                ? (pin.InputOption.Toggle.Value == SwitchType.Off
                    ? SwitchType.On
                    : pin.InputOption.EdgeLoop.Value)
                : SwitchType.On;

            pin.InputOption_2nd.EdgeLoop.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                pin.InputOption.EdgeLoop.Enabled;
            pin.InputOption_2nd.EdgeLoop.Value =
                pin.InputOption_2nd.EdgeLoop.Enabled
                    ? (pin.InputOption_2nd.Toggle.Value == SwitchType.Off
                        ? SwitchType.On
                        : pin.InputOption_2nd.EdgeLoop.Value)
                    : SwitchType.On;
        }

        /// <summary>
        /// Loop on/off is editable on a free Input pin while that page's edge loop is Off. Enabled,
        /// it is forced On when loop end is Off; disabled, it is On. PIN_LoopEndRule forces loop
        /// end On when this is Off, so the two are never both Off once both have run.
        /// </summary>
        public static void PIN_LoopOnOffRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var level = pin.IO.Value == PinIoModeType.Input &&
                        !option.MotorRecover1.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.MotorRecover2.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.PauseResume.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.ModeSwitch.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !(option.Reset.Value == SwitchType.Off &&
                          pin.PinType == GetResetPin(body)) &&
                        !(option.VolumeSelect.Value == SwitchType.Off &&
                          pin.PinType == option.VolumeSelect.Key.Value);

            var rule = pin.InputOption.LoopOnOff;
            rule.Enabled = level &&
                           pin.InputOption.EdgeLoop.Value == SwitchType.Off;
            pin.InputOption.LoopOnOff.Value = pin.InputOption.LoopOnOff.Enabled
                ? (pin.InputOption.LoopEnd.Value == SwitchType.Off
                    ? SwitchType.On
                    : pin.InputOption.LoopOnOff.Value)
                : SwitchType.On;
            // Second-page loop on/off uses the same free-pin condition with the second page's edge
            // loop and loop end.
            rule = pin.InputOption_2nd.LoopOnOff;
            rule.Enabled = level &&
                           pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off;
            pin.InputOption_2nd.LoopOnOff.Value =
                pin.InputOption_2nd.LoopOnOff.Enabled
                    ? (pin.InputOption_2nd.LoopEnd.Value == SwitchType.Off
                        ? SwitchType.On
                        : pin.InputOption_2nd.LoopOnOff.Value)
                    : SwitchType.On;
        }

        /// <summary>
        /// Loop end uses the Oky-key condition and is editable only while edge loop is Off; it is
        /// forced On when disabled or when loop on/off is Off. Example: edge loop Off, loop on/off
        /// Off and loop end Off: PIN_LoopOnOffRule has already set loop on/off On, so loop end may
        /// stay Off.
        /// </summary>
        public static void PIN_LoopEndRule(ICBody body, NY4Pin pin,
            NY4Option option) {
            var level = ((option.Oky1Select.Value == SwitchType.Off &&
                          option.Oky1Select.Key.Value == pin.PinType) ||
                         (option.Oky2Select.Value == SwitchType.Off &&
                          option.Oky2Select.Key.Value == pin.PinType)) &&
                        pin.IO.Value == PinIoModeType.Input &&
                        !(option.Reset.Value == SwitchType.Off &&
                          pin.PinType == GetResetPin(body)) &&
                        !option.VolumeSelect.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.MotorRecover1.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.MotorRecover2.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.PauseResume.CheckKey(SwitchType.Off,
                            pin.PinType) &&
                        !option.ModeSwitch.CheckKey(SwitchType.Off,
                            pin.PinType);

            var rule = pin.InputOption.LoopEnd;
            rule.Enabled = level &&
                           pin.InputOption.EdgeLoop.Value == SwitchType.Off;
            if (!pin.InputOption.LoopEnd.Enabled ||
                pin.InputOption.LoopOnOff.Value == SwitchType.Off)
                pin.InputOption.LoopEnd.Value = SwitchType.On;

            rule = pin.InputOption_2nd.LoopEnd;
            // Second page adds the mode switch condition and reads its own edge loop and loop
            // on/off.
            rule.Enabled = option.ModeSwitch.Value == SwitchType.Off &&
                           level &&
                           pin.InputOption_2nd.EdgeLoop.Value == SwitchType.Off;
            if (!pin.InputOption_2nd.LoopEnd.Enabled ||
                pin.InputOption_2nd.LoopOnOff.Value == SwitchType.Off)
                pin.InputOption_2nd.LoopEnd.Value = SwitchType.On;
        }

        /// <summary>
        /// Candidate-and-rebuild rule for the volume select key, drawing candidates and sort order
        /// from the VolumeSelectInput list instead of ModeSwitchInput. It strikes out pause/resume,
        /// both Oky selects, the mode switch, reset, motor recover and matrix pins, but not the
        /// test mode pin.
        /// </summary>
        public static void OPTION_VolumeSelectRule(ICBody body,
            NY4Option option) {
            var _options = ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                    ItemType.VolumeSelectInput)).ToList());
            var _pinlist = new List<PinType>(_options);
            foreach (var pin in option.VolumeSelect.Key.List
                .Where(item => !_pinlist.Contains(item.Key))
                .Select(item => item.Key).ToList()) {
                option.VolumeSelect.Key.List.Remove(pin);
            }

            if (option.MotorRecover1.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover1.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover1.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.MotorRecover2.InputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                if (_pinlist.Contains(option.MotorRecover2.OutputPin.Value))
                    _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky1Select.Key.Value))
                    _pinlist.Remove(option.Oky1Select.Key.Value);
            }
            if (option.Oky2Select.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.Oky2Select.Key.Value))
                    _pinlist.Remove(option.Oky2Select.Key.Value);
            }
            if (option.ModeSwitch.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.ModeSwitch.Key.Value))
                    _pinlist.Remove(option.ModeSwitch.Key.Value);
            }
            if (option.PauseResume.Value == SwitchType.Off) {
                if (_pinlist.Contains(option.PauseResume.Key.Value))
                    _pinlist.Remove(option.PauseResume.Key.Value);
            }
            if (option.Reset.Value == SwitchType.Off) {
                if (_pinlist.Contains(GetResetPin(body)))
                    _pinlist.Remove(GetResetPin(body));
            }
            ClearMatrixCombinationPins(option, _pinlist);

            // One survivor enables volume select; with zero the current pin is still kept listed.
            option.VolumeSelect.Enabled = _pinlist.Count > 0;
            foreach (PinType _pin in _options) {
                if (_pinlist.Contains(_pin) ||
                    (_pinlist.Count == 0 &&
                     _pin == option.VolumeSelect.Key.Value)) {
                    if (!option.VolumeSelect.Key.List.ContainsKey(_pin)) {
                        option.VolumeSelect.Key.List[_pin] =
                            new BaseOption<PinType>(_pin, true,
                                ChipSeries.IxbeZo);
                    }
                }
                option.VolumeSelect.Key.List.IoPinSort(
                    ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                        (OptionFactory.GetList<PinType>(ChipSeries.IxbeZo,
                            ItemType.VolumeSelectInput)).ToList()));

                if (!_pinlist.Contains(_pin))
                    if (!(_pinlist.Count == 0 &&
                          _pin == option.VolumeSelect.Key.Value))
                        if (option.VolumeSelect.Key.List.ContainsKey(_pin))
                            option.VolumeSelect.Key.List.Remove(_pin);
            }

            // Current pin moves to the first survivor only when it was struck out.
            if (!_pinlist.Contains(option.VolumeSelect.Key.Value)) {
                if (_pinlist.Count > 0)
                    option.VolumeSelect.Key.Value = _pinlist[0];
            }
        }

        /// <summary>
        /// Refreshes the volume select key pin: direction, input type (None for this pin when
        /// RuleEnable is set), debounce, toggle, edge loop and trigger modes, then its sentence
        /// range. Input is forced only while the function is in use, and the OKY table flags come
        /// last because they read the pins' Range flags.
        /// </summary>
        public static void OPTION_VolumeSelect_InputRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.VolumeSelect.Key.Enabled =
                option.VolumeSelect.Value == SwitchType.Off;
            NY4Pin pin;
            if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins,
                option.VolumeSelect.Key.Value, out pin))
                return;
            PIN_IOModeRule(project.Chip.Value, pin, option);
            PIN_InputTypeRule(pin, option, project);
            PIN_DebounceRule(project.Chip.Value, pin, option);
            PIN_ToggleOnOffRule(project.Chip.Value, pin, option);
            PIN_EdgeLoopRule(project.Chip.Value, pin, option);
            PIN_TriggerModeRule(project.Chip.Value, pin, option);
            PIN_TriggerMode_2ndRule(project.Chip.Value, pin, option);

            SentenceRangeRule(pin, project);

            if (option.VolumeSelect.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;

            OKYStepTableRule(project);
        }

        /// <summary>
        /// Both volume level selectors follow the function's in-use state.
        /// </summary>
        public static void OPTION_VolumeSelect_VolumeRule(
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            option.VolumeSelect.InputHigh.Enabled =
                option.VolumeSelect.Value == SwitchType.Off;
            option.VolumeSelect.InputLow.Enabled =
                option.VolumeSelect.Value == SwitchType.Off;
        }

        /// <summary>
        /// Decides whether an Oky key pin may use its reset setting on each page. The setting is
        /// editable only if the pin passes the Oky-key checks, some other free pin is an Input, and
        /// that page's trigger function is not the enum's zero value; otherwise it is forced On.
        /// </summary>
        public static void PIN_OKYResetOnOffRule(NY4Pin pin,
            QSpeechProject project) {
            var option = project.Option as NY4Option;
            // IO is true when every pin left after removing this pin (when it is an in-use Oky
            // key) and the pins other in-use functions claim is a non-Input. Motor recover
            // functions are filtered with CheckInputKey. If nothing is left, All returns true, so
            // reset is disabled.
            var IO =
                project.Pins.Where(item => !(option.Oky1Select.Value == SwitchType.Off && option.Oky1Select.Key.Value == item.Key && pin.PinType == item.Key))
                    .Where(item => !(option.Oky2Select.Value == SwitchType.Off && option.Oky2Select.Key.Value == item.Key && pin.PinType == item.Key))
                    .Where(item => !option.MotorRecover1.CheckInputKey(SwitchType.Off, item.Key))
                    .Where(item => !option.MotorRecover2.CheckInputKey(SwitchType.Off, item.Key))
                    .Where(item => !option.ModeSwitch.CheckKey(SwitchType.Off, item.Key))
                    .Where(item => !option.PauseResume.CheckKey(SwitchType.Off, item.Key))
                    .Where(item => !(option.Reset.Value == SwitchType.Off && GetResetPin(project.Chip.Value) == item.Key))
                    .Where(item => !option.VolumeSelect.CheckKey(SwitchType.Off, item.Key))
                    .All(item => item.Value.IO.Value != PinIoModeType.Input);

            // Same Oky-key condition as the trigger function rule.
            var level = pin.IO.Value == PinIoModeType.Input &&
                ((option.Oky1Select.Value == SwitchType.Off &&
                  option.Oky1Select.Key.Value == pin.PinType) ||
                 (option.Oky2Select.Value == SwitchType.Off &&
                  option.Oky2Select.Key.Value == pin.PinType)) &&
                !option.MotorRecover1.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.MotorRecover2.CheckKey(SwitchType.Off,
                    pin.PinType) &&
                !option.PauseResume.CheckKey(SwitchType.Off, pin.PinType) &&
                !option.ModeSwitch.CheckKey(SwitchType.Off, pin.PinType) &&
                !(option.Reset.Value == SwitchType.Off &&
                  pin.PinType == GetResetPin(project.Chip.Value)) &&
                !option.VolumeSelect.CheckKey(SwitchType.Off, pin.PinType);

            var rule = pin.InputOption.Reset;
            // Example: this pin is the in-use Oky1Select key and an Input, another free pin is an
            // Input so IO is false, and the trigger function is not the zero value: reset becomes
            // editable.
            rule.Enabled = level && !IO &&
                           pin.InputOption.TriggerFunction.Value !=
                           default(PinTriggerFunciton);
            if (!pin.InputOption.Reset.Enabled)
                pin.InputOption.Reset.Value = SwitchType.On;

            rule = pin.InputOption_2nd.Reset;
            // Second page also needs the mode switch in use and tests its own trigger function.
            rule.Enabled = option.ModeSwitch.Value == SwitchType.Off &&
                           level && !IO &&
                           pin.InputOption_2nd.TriggerFunction.Value !=
                           default(PinTriggerFunciton);
            if (!pin.InputOption_2nd.Reset.Enabled)
                pin.InputOption_2nd.Reset.Value = SwitchType.On;
        }

        /// <summary>
        /// Resets a section's buffers to sizes derived from its audio. With the file present,
        /// sample count, rate and file type come either from the section itself (isReLoadFile) or
        /// from probing the file, and the two byte buffers are sized by GetTargetROMSizeInWord from
        /// that count and the section's Factor. A failed probe leaves zero samples, rate 0 and
        /// Wave; a missing file gets empty buffers. The project's voice ROM size is recalculated in
        /// every case.
        /// </summary>
        public static void ModifySectionData(QSpeechProject project, NY3Section section, bool isReLoadFile = false) {
            if (File.Exists(section.Path.Value)) {
                int sampleCount = 0;
                int sampleRate = 0;
                FileType fileType = FileType.Wave;

                // Reloading reuses the section's current data length and settings instead of
                // reopening the file.
                if (isReLoadFile) {
                    sampleCount = section.SourceData.Length;
                    sampleRate = section.SampleRate;
                    fileType = section.AudionType;
                }
                else {
                    // A null result keeps the zero count, zero rate and Wave set above.
                    IRawAudioSource sectionDataSource = EncodeFactory.AudioSourceSearch(section.Path.Value);
                    if (sectionDataSource != null) {
                        sampleCount = sectionDataSource.Format.SampleCount;
                        sampleRate = sectionDataSource.Format.SamplesPerSecond;
                        fileType = sectionDataSource.FileType;
                    }
                }

                // The same size is used for both byte arrays below.
                int targetROMSZInBytes = Encode.VoiceEncodeManager.GetTargetROMSizeInWord(
                    new Encode.IxbeZoSampleCountRomSizeConfig(sampleCount, section.Factor.Value));
                section.ModifySectionData(new short[sampleCount], new byte[targetROMSZInBytes], new byte[targetROMSZInBytes],
                    fileType, sampleRate, 0);
            }
            else {
                // Empty arrays with Wave and rate 0 when the file is missing.
                section.ModifySectionData(new short[0], new byte[0], new byte[0],
                    FileType.Wave, 0, 0);
            }

            // Runs after either branch, so the ROM total also reflects a section whose file
            // disappeared.
            project.CalculateVoiceRomSize(section);
        }
        #endregion
        #region Sentence

        /// <summary>
        /// First-page sentences are needed while either Oky select or power-on play is in use, or
        /// while any pin is an Input; a project whose option is not an NY4Option is left unchanged.
        /// </summary>
        public static void SentenceRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            if (option != null) {
                project.Sentences.Enabled =
                    new[] {option.Oky1Select.Value, option.Oky2Select.Value,
                        option.PowerOnPlay.Value}
                    .Any(item => item == SwitchType.Off) ||
                    project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
            }
        }

        /// <summary>
        /// Second page: same test with PowerOnPlay_2nd, counting only Input pins whose direction is
        /// editable, and only while the mode switch is in use.
        /// </summary>
        public static void Sentence2ndRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            if (option != null) {
                Option_Sentence sentence = project.Sentences_Page2;
                sentence.Enabled =
                    (new[] { option.Oky1Select.Value, option.Oky2Select.Value,
                        option.PowerOnPlay_2nd.Value }.Any(item => item == SwitchType.Off) ||
                     project.Pins.Any(pin => pin.Value.IO.Enabled && pin.Value.IO.Value == PinIoModeType.Input)) &&
                    option.ModeSwitch.Value == SwitchType.Off;
            }
        }
        #endregion
        #region Step
        /// <summary>
        /// Updates one pin's output signal column in every step of every table of the given
        /// sentence set. The pin may carry output signals only when it is an Output and is a value
        /// of OptionFactory.GetPins(project); for each step the signal list is rebuilt, signals in
        /// the QIO_SIGNAL set are cleared when RuleEnable is set, and STEP_OutputSignalRule then
        /// applies the pin's flag.
        /// </summary>
        public static void OutputSignalRule(Option_Sentence sentence,
            NY4Option option, NY4Pin pin, QSpeechProject project) {
            var pinIOModeTypeEnabled = pin.IO.Value == PinIoModeType.Output;
            var pins = OptionFactory.GetPins(project);
            pin.OutputSignalEnabled = pinIOModeTypeEnabled && pins.ContainsValue(pin);

            // SelectMany flattens the steps of all tables and is evaluated lazily as the loop
            // advances.
            var steps = sentence.Items.Keys.SelectMany(table => sentence[table]);

            foreach (var step in steps)
            {
                ModifyStepOutputSignalList(option, step, pin);

                // The QIO_SIGNAL clearing runs only with RuleEnable set; the list rebuild above
                // and the flag below run either way.
                if (project.RuleEnable)
                {
                    ModifyOutputSignal(step, pin.PinType,
                        ChipFactory.QIO_SIGNAL(project));
                }
                STEP_OutputSignalRule(step, pin);
            }
        }

        public static void ModifyStepOutputSignalList(NY4Option option,
            NY3Step step, NY4Pin pin) {
            GlobalRule_NY4B.ModifyOutputSignalList(ChipSeries.IxbeZo,
                step, pin);
        }

        /// <summary>
        /// Clears one signal on a step: to None when the step has no section, and, for audio that
        /// is not Virtual, when the current value is one of the given types. A Virtual section
        /// keeps its value. Example: types {X, Y} and value X on a Wave section gives None; on a
        /// Virtual section it stays X.
        /// </summary>
        public static void ModifyOutputSignal(NY3Step step, PinType type,
            IEnumerable<StepOutputSignalType> stepOutputSignalTypes) {
            if (step.Section.Value == null) {
                step.OutputSignal[type].Value = StepOutputSignalType.None;
            }
            else {
                if (step.Section.Value.AudionType != FileType.Virtual) {
                    if (stepOutputSignalTypes.Any(outputSignalType =>
                        outputSignalType == step.OutputSignal[type].Value)) {
                        step.OutputSignal[type].Value =
                            StepOutputSignalType.None;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the pin's OutputSignalEnabled onto this step's cell, then disables the cell for a
        /// section with a virtual path and returns before the value reset, so such a step keeps its
        /// value while greyed out. Any other disabled cell is set to None.
        /// </summary>
        public static void STEP_OutputSignalRule(NY3Step step,
            NY4Pin pin) {
            var rule = step.OutputSignal;
            rule[pin.PinType].Enabled = pin.OutputSignalEnabled;

            if (step.Section.Value != null) {
                if (step.Section.Value.IsVirtualPath) {
                    step.OutputSignal[pin.PinType].Enabled = false;
                    return;
                }
            }

            if (!rule[pin.PinType].Enabled)
                rule[pin.PinType].Value = StepOutputSignalType.None;
        }
        #endregion
        #region Sentence Range

        /// <summary>
        /// Rebuilds a range's sentence list for the given index and count. When index is past the
        /// last sentence (sentenceCount &lt; index + 1) the list becomes every valid index 0 to
        /// sentenceCount - 1; otherwise it becomes just index. Only a disabled range has its Value
        /// moved; an enabled range keeps its value in both branches.
        /// </summary>
        public static void ResetRangeList(
            RuleOption_SentenceRange<int> range,
            int index, int sentenceCount) {
            #region SentenceList / Value
            // Example: sentenceCount 3, index 5: 0, 1 and 2 are added if missing, entries of 3 or
            // more are dropped, and a disabled range whose Value is 7 gets Value 2, the new Count
            // minus one. A Value of -1 is left alone.
            if (sentenceCount < index + 1) {
                for (int i = 0; i < sentenceCount; i++)
                    if (!range.SentenceList.Contains(i))
                        range.SentenceList.Add(i);

                // Walks backwards so RemoveAt does not shift entries still to be checked.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] >= sentenceCount)
                        range.SentenceList.RemoveAt(i);

                if (!range.Enabled && !range.SentenceList.Contains(range.Value)
                    && range.Value != -1)
                    range.Value = range.SentenceList.Count - 1;
            }
            else {
                // Example: index 1, sentenceCount 4: 1 is added if missing, a disabled range gets
                // Value 1, and every other entry is removed, leaving {1}.
                if (!range.SentenceList.Contains(index))
                    range.SentenceList.Add(index);

                if (!range.Enabled) range.Value = index;

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);
            }
            #endregion
        }

        /// <summary>
        /// Updates both pages' power-on-play ranges: each is enabled while its power-on-play
        /// function is in use, then the shared range rule runs with a flag telling whether the
        /// Oky2Select key pin has an enabled range on that page, the second page also requiring the
        /// mode switch in use.
        /// </summary>
        public static void POPRangeRule(QSpeechProject project) {
            var option = project.Option as NY4Option;

            project.Sentences.POPSentence.Enabled =
                option.PowerOnPlay.Value == SwitchType.Off;
            // Reads the Range flag the pin under the Oky2Select key was left with by its last
            // SentenceRangeRule call.
            var oky2Enabled =
                (option.Oky2Select.Value == SwitchType.Off &&
                 project.Pins[option.Oky2Select.Key.Value].Range.Enabled);
            SentenceRangeRule(project.Sentences.POPSentence,
                project.Sentences,
                oky2Enabled);

            project.Sentences_Page2.POPSentence.Enabled =
                option.PowerOnPlay_2nd.Value == SwitchType.Off;
            oky2Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                option.Oky2Select.Value == SwitchType.Off &&
                project.Pins[option.Oky2Select.Key.Value].Range_2nd.Enabled;
            SentenceRangeRule(project.Sentences_Page2.POPSentence,
                project.Sentences_Page2,
                oky2Enabled);
        }

        /// <summary>
        /// Adjusts one range against its sentence set. The table-type selector is editable only
        /// when the range is enabled and beepRule is false; beepRule holds when oKY2Enabled is set
        /// and the OKY_1 table has sentences. The value drops to -1 when resetValue is set or it no
        /// longer indexes a sentence of the selected table.
        /// </summary>
        public static void SentenceRangeRule(
            RuleOption_SentenceRange<int> range, Option_Sentence sentence,
            bool oKY2Enabled, bool resetValue = false) {
            #region SentenceType Enabled
            bool beepRule = oKY2Enabled &&
                (sentence[StepTableType.OKY_1].SentenceCount > 0);
            range.SentenceType.Enabled = range.Enabled && !beepRule;
            #endregion
            #region Sentence Value
            // Example: the selected table has 3 sentences and Value is 3, so Value becomes -1;
            // Value 2 stays, and -1 never matches because it is below any count.
            if (resetValue || range.Value >=
                sentence[range.SentenceType.Value].SentenceCount) {
                range.Value = -1;
            }
            #endregion
        }

        /// <summary>
        /// Sets a pin's two range flags and then checks both ranges. The first-page range is
        /// enabled only for an Input pin that no in-use function claims: mode switch, pause/resume,
        /// either Oky select, reset, volume select or a motor recover pin. The second page also
        /// needs the mode switch in use.
        /// </summary>
        public static void SentenceRangeRule(NY4Pin pin, QSpeechProject project,
            bool resetValue = false) {
            var option = project.Option as NY4Option;
            #region Range Enabled
            var oKYKey = option.ModeSwitch.Value == SwitchType.Off &&
                         pin.PinType == option.ModeSwitch.Key.Value ||
                         option.PauseResume.Value == SwitchType.Off &&
                         pin.PinType == option.PauseResume.Key.Value ||
                         option.Oky1Select.Value == SwitchType.Off &&
                         pin.PinType == option.Oky1Select.Key.Value ||
                         option.Oky2Select.Value == SwitchType.Off &&
                         pin.PinType == option.Oky2Select.Key.Value ||
                         option.Reset.Value == SwitchType.Off &&
                         pin.PinType == GetResetPin(project.Chip.Value) ||
                         option.VolumeSelect.Value == SwitchType.Off &&
                         pin.PinType == option.VolumeSelect.Key.Value ||
                         option.MotorRecover1.Value == SwitchType.Off &&
                         (pin.PinType ==
                          option.MotorRecover1.InputPin.Value ||
                         pin.PinType ==
                         option.MotorRecover1.OutputPin.Value) ||
                         option.MotorRecover2.Value == SwitchType.Off &&
                         (pin.PinType ==
                          option.MotorRecover2.InputPin.Value ||
                          pin.PinType ==
                          option.MotorRecover2.OutputPin.Value);
            pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input &&
                                !oKYKey;
            #endregion
            #region SentenceRangeRule
            // Reads the Range flag of whichever pin holds the Oky2Select key, so when that pin is
            // the one being updated the flag set just above counts; for other pins it is whatever
            // their last update left.
            var oky2Enabled =
                (option.Oky2Select.Value == SwitchType.Off &&
                project.Pins[option.Oky2Select.Key.Value].Range.Enabled);
            SentenceRangeRule(pin.Range, project.Sentences,
                oky2Enabled, resetValue);
            #endregion
            #region Range_2nd Enabled
            // Derived from the first-page flag, so it is set after it.
            pin.Range_2nd.Enabled =
                pin.Range.Enabled &&
                option.ModeSwitch.Value == SwitchType.Off;
            #endregion
            #region 2nd SentenceRangeRule
            // Same lookup as above, against Range_2nd and gated by the mode switch.
            oky2Enabled =
                (option.ModeSwitch.Value == SwitchType.Off &&
                 option.Oky2Select.Value == SwitchType.Off &&
                 project.Pins[option.Oky2Select.Key.Value].Range_2nd.Enabled);
            SentenceRangeRule(pin.Range_2nd, project.Sentences_Page2,
                oky2Enabled, resetValue);
            #endregion
        }
        #endregion

        /// <summary>
        /// Removes from list, in place, every pin the selected key matrix combination occupies
        /// under the current MatrixGnd value; combination None leaves list unchanged. Callers pass
        /// their working candidate list, so they stop offering matrix pins to their function.
        /// </summary>
        public static void ClearMatrixCombinationPins(NY4Option option,
            List<PinType> list) {
            if (option.MatrixCombination.Value !=
                MatrixCombinationType.None) {
                PinType[] pins = GetMatrixCombinationPins(
                    option.MatrixCombination.Value, option.MatrixGnd.Value);

                // Enumeration runs over the combination's pin array, not over list, so removing
                // from list inside the loop is allowed.
                foreach (var pin in pins.Where(item => list.Contains(item)).Select(item => item))
                {
                    list.Remove(pin);
                }
            }
        }

        /// <summary>
        /// The pins a key matrix combination occupies with the given MatrixGnd value (see
        /// ClearMatrixCombinationPins); None occupies no pin.
        /// </summary>
        internal static PinType[] GetMatrixCombinationPins(
            MatrixCombinationType type, SwitchType matrixGnd) {
            PinType[] pins = new PinType[0];

            // Combinations form three groups of four with a shared base: 1 to 4 use Pin9, Pin10
            // and RESET_PIN, 5 to 8 add Pin11, 9 to 12 add Pin11 and Pin12. Each step in a group
            // adds the next of Pin18, Pin19 and ChipFactory.LAST_PIN, and a MatrixGnd value other
            // than Off adds one more from that chain, so combination N with MatrixGnd On equals
            // combination N+1 with Off.
            switch (type) {
                // Values not listed share None's empty array.
                default:
                case MatrixCombinationType.None:
                    break;
                case MatrixCombinationType.Combination_1:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN,
                            PinType.Pin18
                        });
                    break;
                case MatrixCombinationType.Combination_2:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN,
                            PinType.Pin18
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN,
                            PinType.Pin18, PinType.Pin19
                        });
                    break;
                case MatrixCombinationType.Combination_3:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN,
                            PinType.Pin18, PinType.Pin19
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, RESET_PIN,
                            PinType.Pin18, PinType.Pin19,
                            ChipFactory.LAST_PIN
                        });
                    break;
                // The fourth of each group lists the whole chain and ignores MatrixGnd.
                case MatrixCombinationType.Combination_4:
                    pins = new PinType[] {
                        PinType.Pin9, PinType.Pin10, RESET_PIN,
                        PinType.Pin18, PinType.Pin19,
                        ChipFactory.LAST_PIN
                    };
                    break;
                case MatrixCombinationType.Combination_5:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN, PinType.Pin18
                        });
                    break;
                case MatrixCombinationType.Combination_6:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN, PinType.Pin18
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN, PinType.Pin18, PinType.Pin19
                        });
                    break;
                case MatrixCombinationType.Combination_7:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN, PinType.Pin18, PinType.Pin19
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            RESET_PIN, PinType.Pin18, PinType.Pin19,
                            ChipFactory.LAST_PIN
                        });
                    break;
                case MatrixCombinationType.Combination_8:
                    pins = new PinType[] {
                        PinType.Pin9, PinType.Pin10, PinType.Pin11,
                        RESET_PIN, PinType.Pin18, PinType.Pin19,
                        ChipFactory.LAST_PIN
                    };
                    break;
                case MatrixCombinationType.Combination_9:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN, PinType.Pin18
                        });
                    break;
                case MatrixCombinationType.Combination_10:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN, PinType.Pin18
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN, PinType.Pin18,
                            PinType.Pin19
                        });
                    break;
                case MatrixCombinationType.Combination_11:
                    pins =
                        matrixGnd == SwitchType.Off ?
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN, PinType.Pin18,
                            PinType.Pin19
                        }) :
                        (new PinType[] {
                            PinType.Pin9, PinType.Pin10, PinType.Pin11,
                            PinType.Pin12, RESET_PIN, PinType.Pin18,
                            PinType.Pin19, ChipFactory.LAST_PIN
                        });
                    break;
                case MatrixCombinationType.Combination_12:
                    pins = new PinType[] {
                        PinType.Pin9, PinType.Pin10, PinType.Pin11,
                        PinType.Pin12, RESET_PIN, PinType.Pin18,
                        PinType.Pin19, ChipFactory.LAST_PIN
                    };
                    break;
            }
            return pins;
        }

        /// <summary>
        /// A combination can be chosen only when none of its pins is held by an in-use (Off)
        /// function; the option itself stays enabled while a combination other than None is
        /// left.
        /// </summary>
        public static void OPTION_MatrixCombinationRule(ICBody body, NY4Option option) {
            // Starts from every display pin of the chip (ItemType.Pins) rather than a
            // function-specific list. List.Remove returns false for an absent pin, so no Contains
            // checks are needed; unlike the key rules, the test mode pin is struck out too.
            var _pinlist = new List<PinType>(ChipFactory.DisplayPins(EnumEx.GetDescription(body),
                OptionFactory.GetList<PinType>(ChipSeries.IxbeZo, ItemType.Pins).ToList()));

            if (option.MotorRecover1.Value == SwitchType.Off) {
                _pinlist.Remove(option.MotorRecover1.InputPin.Value);
                _pinlist.Remove(option.MotorRecover1.OutputPin.Value);
            }
            if (option.MotorRecover2.Value == SwitchType.Off) {
                _pinlist.Remove(option.MotorRecover2.InputPin.Value);
                _pinlist.Remove(option.MotorRecover2.OutputPin.Value);
            }
            if (option.Oky1Select.Value == SwitchType.Off)
                _pinlist.Remove(option.Oky1Select.Key.Value);
            if (option.Oky2Select.Value == SwitchType.Off)
                _pinlist.Remove(option.Oky2Select.Key.Value);
            if (option.ModeSwitch.Value == SwitchType.Off)
                _pinlist.Remove(option.ModeSwitch.Key.Value);
            if (option.PauseResume.Value == SwitchType.Off)
                _pinlist.Remove(option.PauseResume.Key.Value);
            if (option.TestMode.Value == SwitchType.Off)
                _pinlist.Remove(option.TestMode.Key.Value);
            if (option.Reset.Value == SwitchType.Off)
                _pinlist.Remove(GetResetPin(body));
            if (option.VolumeSelect.Value == SwitchType.Off)
                _pinlist.Remove(option.VolumeSelect.Key.Value);

            // Every entry, None included, is recomputed; None's empty pin array makes All return
            // true, so None is always selectable. Example: with Reset in use RESET_PIN is gone,
            // and Combination_1 to Combination_12 are all disabled since each lists it.
            foreach (var item in option.MatrixCombination.List) {
                item.Value.Enabled = GetMatrixCombinationPins(item.Key, option.MatrixGnd.Value)
                    .All(_pinlist.Contains);
            }
            // The selector stays editable only if some real combination is available; with all of
            // them blocked only None remains.
            option.MatrixCombination.Enabled = option.MatrixCombination.List
                .Any(item => item.Key != MatrixCombinationType.None && item.Value.Enabled);
        }

        /// <summary>
        /// Enables each OKY step table on each page. OKY_0 follows Oky1Select and OKY_1 follows
        /// Oky2Select: a table is enabled while that select is in use, or while any pin's enabled
        /// range, or the enabled power-on-play range, picks that table. The second page reads
        /// Range_2nd and its own power-on-play range and also needs the mode switch in use; all of
        /// these are read as the pin and POP range rules last left them.
        /// </summary>
        public static void OKYStepTableRule(QSpeechProject project) {
            var option = project.Option as NY4Option;
            var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

            var sentence1 = project.Sentences[StepTableType.OKY_0];
            var rule = sentence1;
            rule.Enabled = option.Oky1Select.Value ==
                SwitchType.Off ||
                pins.Any(pin => pin.Value.Range.Enabled &&
                pin.Value.Range.SentenceType.Value == StepTableType.OKY_0) ||
                (project.Sentences.POPSentence.Enabled &&
                project.Sentences.POPSentence.SentenceType.Value == StepTableType.OKY_0);

            var sentence2 = project.Sentences_Page2[StepTableType.OKY_0];
            var rule2 = sentence2;
            // Same test as the first page but against Range_2nd and the second page's
            // power-on-play range, all gated by the mode switch.
            rule2.Enabled = option.ModeSwitch.Value == SwitchType.Off &&
                (option.Oky1Select.Value ==
                SwitchType.Off ||
                pins.Any(pin => pin.Value.Range_2nd.Enabled &&
                pin.Value.Range_2nd.SentenceType.Value == StepTableType.OKY_0) ||
                (project.Sentences_Page2.POPSentence.Enabled &&
                project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.OKY_0));

            var sentence3 = project.Sentences[StepTableType.OKY_1];
            var rule3 = sentence3;
            // OKY_1 uses the same three sources as OKY_0, keyed to Oky2Select instead of
            // Oky1Select.
            rule3.Enabled = option.Oky2Select.Value ==
                SwitchType.Off ||
                pins.Any(pin => pin.Value.Range.Enabled &&
                pin.Value.Range.SentenceType.Value == StepTableType.OKY_1) ||
                (project.Sentences.POPSentence.Enabled &&
                project.Sentences.POPSentence.SentenceType.Value == StepTableType.OKY_1);

            var sentence4 = project.Sentences_Page2[StepTableType.OKY_1];
            var rule4 = sentence4;
            rule4.Enabled = (option.ModeSwitch.Value == SwitchType.Off) &&
                ((option.Oky2Select.Value == SwitchType.Off) ||
                pins.Any(pin => pin.Value.Range_2nd.Enabled &&
                pin.Value.Range_2nd.SentenceType.Value == StepTableType.OKY_1) ||
                (project.Sentences_Page2.POPSentence.Enabled &&
                project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.OKY_1));
        }

        /// <summary>
        /// Resets every pin to Output with first- and second-page input settings at the same
        /// fallbacks the pin rules assign when a setting is disabled, output type Active_High, and
        /// both ranges pointing at OKY_0 with the table selector disabled. Apart from the two range
        /// selectors no Enabled flag is touched, so the other flags keep their old values until the
        /// rules run again.
        /// </summary>
        public static void InitializePinOption(QSpeechProject project) {
            var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
            foreach (var key in pins.Select(item => item.Key)) {
                pins[key].IO.Value = PinIoModeType.Output;
                pins[key].InputOption.TriggerMode.EL.Value =
                    PinTriggerMode1.Immediate;
                pins[key].InputOption.TriggerMode.UH.Value =
                    PinTriggerMode2.Immediate;
                pins[key].InputOption.TriggerMode.RI.Value =
                    PinTriggerMode3.Rising_Edge;
                pins[key].InputOption.Debounce.Value =
                    DebounceType.NoDidi;
                pins[key].InputOption.InputType.Value = PinInputType.None;
                pins[key].InputOption.TriggerFunction.Value =
                    PinTriggerFunciton.Hold;
                pins[key].InputOption.Toggle.Value = SwitchType.On;
                pins[key].InputOption.Reset.Value = SwitchType.On;
                pins[key].InputOption.SentenceSeq.Value = SwitchType.On;
                pins[key].InputOption.EdgeLoop.Value = SwitchType.On;
                pins[key].InputOption.LoopOnOff.Value = SwitchType.On;
                pins[key].InputOption.LoopEnd.Value = SwitchType.On;

                pins[key].InputOption_2nd.TriggerMode.EL.Value =
                    PinTriggerMode1.Immediate;
                pins[key].InputOption_2nd.TriggerMode.UH.Value =
                    PinTriggerMode2.Immediate;
                pins[key].InputOption_2nd.TriggerMode.RI.Value =
                    PinTriggerMode3.Rising_Edge;

                // The second page receives no debounce or input type value here.
                pins[key].InputOption_2nd.Toggle.Value = SwitchType.On;
                pins[key].InputOption_2nd.TriggerFunction.Value =
                    PinTriggerFunciton.Hold;
                pins[key].InputOption_2nd.Reset.Value = SwitchType.On;
                pins[key].InputOption_2nd.SentenceSeq.Value = SwitchType.On;
                pins[key].InputOption_2nd.EdgeLoop.Value = SwitchType.On;
                pins[key].InputOption_2nd.LoopOnOff.Value = SwitchType.On;
                pins[key].InputOption_2nd.LoopEnd.Value = SwitchType.On;

                pins[key].OutputOption.OutputType.Value =
                    PinOutputType.Active_High;

                pins[key].Range.SentenceType.Enabled = false;
                pins[key].Range_2nd.SentenceType.Enabled = false;
                pins[key].Range.SentenceType.Value = StepTableType.OKY_0;
                pins[key].Range_2nd.SentenceType.Value = StepTableType.OKY_0;
            }
        }

        /// <summary>
        /// Every body gets the same reset pin, RESET_PIN; body is not consulted.
        /// </summary>
        internal static PinType GetResetPin(ICBody body) { return RESET_PIN; }
    }
}
