/*
 * Keeps the settings of an NY3LA speech project consistent by recomputing, from the current values
 * of other settings, whether each option, pin or step setting may be edited. Nearly every rule
 * writes an `Enabled` flag, and when the setting is locked it forces the value to a fixed default,
 * so a locked setting never keeps a stale choice. Pin rules read chip-wide switches from
 * `NY3Option` and write into one `NY3Pin`. Composite rules such as `OPTION_PWM_TriggerKeyRule`
 * call pin rules in a set order, because later rules read values that earlier ones just wrote.
 * After encoding, `Encode_Finally_Rule` refreshes the section, then ROM sizes, then the
 * output-signal choices of every step that uses the section.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.Speech.AudioFormat;

    using Quaneno.Audio.Encode.NY3;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.QSpeech.Core;
    using Quaneno.QSpeech.Core.Collection;
    using Quaneno.QSpeech.Core.Factory;
    using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;
    using OutputCurrentType = Quaneno.QSpeech.Core.OutputCurrentType;


    /// <summary>
    /// Stateless static rule set. Each rule is meant to be re-run whenever one of the values it
    /// reads changes, so its results stay in step with the option and pins.
    /// </summary>
    internal class NY3LARule
    {
        #region Fields
        /// <summary>
        /// The pwm toggle on off keys
        /// </summary>
        public static readonly PinType[] PWM_TOGGLE_ON_OFF_KEYS = new PinType[] { PinType.GPIO3, PinType.GPIO4 };
        /// <summary>
        /// The noise trigger keys
        /// </summary>
        public static readonly PinType[] NOISE_TRIGGET_KEYS = new PinType[] { PinType.GPIO0, PinType.GPIO4 };
        /// <summary>
        /// The roms
        /// </summary>
        public static readonly RomSizeCollection_NY3LA ROMS = new RomSizeCollection_NY3LA();
        #endregion
        #region Methods
        /// <summary>
        /// OPTIONs the power on loop rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            // Power-on loop can be edited only while power-on play is enabled. Forcing it to
            // Disable keeps a hidden loop setting from staying active and feeding into
            // `PIN_IOModeRule`.
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.Disable;
            }
        }
        /// <summary>
        /// OPTIONs the pop interrupt rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            // Same gating as the power-on loop. `POPInterrupt` stays at Disable whenever power-on
            // play is off.
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            if (!option.POPInterrupt.Enabled)
            {
                option.POPInterrupt.Value = SwitchType.Disable;
            }
        }
        /// <summary>
        /// OPTIONs the toggle on off rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_ToggleOnOffRule(NY3Option option)
        {
            // Toggle on/off and edge loop are mutually exclusive. If edge loop is Enable, toggle
            // is forced to Disable; otherwise it keeps its value. With both at Enable, running
            // this rule before `OPTION_EdgeLoopRule` leaves edge loop on and toggle off, so call
            // order decides which one survives.
            option.ToggleOnOff.Value = option.EdgeLoop.Value == SwitchType.Enable ? SwitchType.Disable : option.ToggleOnOff.Value;
        }
        /// <summary>
        /// OPTIONs the edge loop rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_EdgeLoopRule(NY3Option option)
        {
            // Mirror of `OPTION_ToggleOnOffRule`: an enabled toggle on/off forces edge loop to
            // Disable.
            option.EdgeLoop.Value = option.ToggleOnOff.Value == SwitchType.Enable ? SwitchType.Disable : option.EdgeLoop.Value;
        }
        /// <summary>
        /// OPTIONs the toggle key rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void OPTION_ToggleKeyRule(NY3Option option, NY3Pin pin)
        {
            // Trigger modes are evaluated against the pin's IO value as it is before
            // `PIN_IOModeRule` runs. If that rule then switches the pin, the trigger modes are not
            // re-evaluated here.
            if (pin.IO.Value == PinIoModeType.INPUT)
            {
                PIN_TriggerModeRule(option, pin);
            }
            PIN_IOModeRule(option, pin);
        }
        /// <summary>
        /// OPTIONs the loop on off rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_LoopOnOffRule(NY3Option option)
        {
            // Loop on/off exists only under edge loop. It is also forced off when loop end is
            // enabled, so at most one of the two can end up Enable.
            option.LoopOnOff.Enabled = option.EdgeLoop.Value == SwitchType.Enable;
            option.LoopOnOff.Value = (!option.LoopOnOff.Enabled || option.LoopEnd.Value == SwitchType.Enable) ? SwitchType.Disable : option.LoopOnOff.Value;
        }
        /// <summary>
        /// OPTIONs the loop end rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_LoopEndRule(NY3Option option)
        {
            // Counterpart of `OPTION_LoopOnOffRule`. It is forced off while loop on/off is
            // enabled, so the rule run second yields to the first.
            option.LoopEnd.Enabled = option.EdgeLoop.Value == SwitchType.Enable;
            option.LoopEnd.Value = (!option.LoopEnd.Enabled || option.LoopOnOff.Value == SwitchType.Enable) ? SwitchType.Disable : option.LoopEnd.Value;
        }
        /// <summary>
        /// OPTIONs the pop sentence rule.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void OPTION_POPSentenRule(QSpeechProject project)
        {
            // Soft cast: a project whose option is not `NY3Option` is left unchanged. The rules
            // below that use a hard cast throw `InvalidCastException` instead.
            NY3Option option = project.Option as NY3Option;
            if (option != null)
            {
                project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.Enable;
            }
        }
        /// <summary>
        /// OPTIONs the PWM trigger key rule.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pin">The pin.</param>
        public static void OPTION_PWM_TriggerKeyRule(QSpeechProject project, NY3Pin pin)
        {
            NY3Option option = (NY3Option)project.Option;
            // Noise trigger is resolved first because the trigger-mode and IO-mode rules read
            // `pin.NoiseTrigger.Value`.
            PIN_NoiseTriggerRule(option, pin);
            if (pin.IO.Value == PinIoModeType.INPUT)
            {
                PIN_InputTypeRule(option, pin);
                // Trigger function must be settled before `PIN_ResetOnOffRule`, which disables
                // reset when the function is KEY.
                PIN_TriggerFunctionRule(option, pin);
                PIN_DebounceRule(option, pin);
                PIN_TriggerModeRule(option, pin);
                PIN_ResetOnOffRule(project, pin);
                PIN_SentenceRangeRule(option, pin);
            }
            // IO mode runs last so it sees the final noise-trigger value. The input-only rules
            // above used the IO value from before this call.
            PIN_IOModeRule(option, pin);
        }

        /// <summary>
        /// OPTIONs the PWM key rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_PWM_KeyRule(NY3Option option)
        {
            // The PWM toggle key can be chosen only while PWM toggle is enabled. The key value is
            // kept, and the pin rules ignore it unless PWMToggle is Enable.
            option.PWMToggle.Key.Enabled = option.PWMToggle.Value == SwitchType.Enable;
        }

        /// <summary>
        /// OPTIONs the pwm debounce rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_PWM_DebounceRule(NY3Option option)
        {
            // PWM debounce is editable only with PWM toggle enabled. `PIN_DebounceRule` copies
            // this value onto the key pin.
            option.PWMToggle.Debounce.Enabled = option.PWMToggle.Value == SwitchType.Enable;
        }

        /// <summary>
        /// OPTIONs the pwm play end reset rule.
        /// </summary>
        /// <param name="option">The option.</param>
        public static void OPTION_PWM_PlayEndResetRule(NY3Option option)
        {
            // Play-end reset is another PWM-toggle sub-setting with the same gating. Its value is
            // left as it is.
            option.PWMToggle.PlayEndReset.Enabled = option.PWMToggle.Value == SwitchType.Enable;
        }

        /// <summary>
        /// OPTIONs the anti noise debounce rule.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            // The dictionary indexer requires GPIO0, GPIO3 and GPIO4 to be present; a missing key
            // throws `KeyNotFoundException`.
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            // Anti-noise is offered only when all three of these pins use 8 ms debounce. For
            // example, GPIO3 at any other debounce disables it and resets it to Disable.
            option.AntiNoise.Enabled = (pins[PinType.GPIO0].InputOption.Debounce.Value == DebounceType._8ms) &&
                                       (pins[PinType.GPIO3].InputOption.Debounce.Value == DebounceType._8ms) &&
                                       (pins[PinType.GPIO4].InputOption.Debounce.Value == DebounceType._8ms);
            if (!option.AntiNoise.Enabled)
            {
                option.AntiNoise.Value = SwitchType.Disable;
            }
        }
        /// <summary>
        /// OPTIONs the pop pol pop interrupt rule.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void OPTION_POP_POL_POPInterruptRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            // Re-runs the IO rule on every pin except POP and POL. Its `ioB` term depends on
            // power-on play, power-on loop and POP interrupt, so any change to those can flip a
            // pin between locked and free.
            foreach (var item in from item in OptionFactory.GetPins<NY3Pin>(project.Pins)
                                 where new PinType[]
                                 {
                                     PinType.POP, PinType.POL 
                                 }.All(type => type != item.Key)
                                 select item)
            {
                PIN_IOModeRule(option, item.Value);
            }
        }

        /// <summary>
        /// PINs the io mode rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_IOModeRule(NY3Option option, NY3Pin pin)
        {
            // `ioA` is true unless the pin is GPIO0 while edge loop or toggle on/off is enabled;
            // GPIO0 then has to stay an input.
            bool ioA = true;
            if (pin.PinType == PinType.GPIO0)
            {
                ioA = option.EdgeLoop.Value == SwitchType.Disable && option.ToggleOnOff.Value == SwitchType.Disable;
            }
            // `ioB` is false only when power-on play and power-on loop are both Enable and POP
            // interrupt is Disable. It reads no pin data, so it locks every pin the rule is
            // applied to.
            bool ioB =
                        option.PowerOnPlay.Value != SwitchType.Enable ||
                        option.PowerOnLoop.Value != SwitchType.Enable ||
                        option.POPInterrupt.Value != SwitchType.Disable;
            // `ioC` is false for the pin selected as PWM toggle key while PWM toggle is enabled.
            bool ioC = option.PWMToggle.Value != SwitchType.Enable ||
                        option.PWMToggle.Key.Value != pin.PinType;
            bool ioD = pin.NoiseTrigger.Value != SwitchType.Enable;
            // IO is editable only when no condition locks it. If none applies, the user's chosen
            // IO value is left untouched.
            pin.IO.Enabled = ioA && ioB && ioC && ioD;
            // Input-forcing conditions take priority over output forcing. For example, GPIO0 under
            // edge loop with a power-on loop setup has `ioA` and `ioB` both false and still
            // becomes INPUT.
            if (!ioA || !ioC || !ioD)
            {
                pin.IO.Value = PinIoModeType.INPUT;
            }
            else if (!ioB)
            {
                pin.IO.Value = PinIoModeType.OUTPUT;
            }
        }
        /// <summary>
        /// PINs the trigger mode rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_TriggerModeRule(NY3Option option, NY3Pin pin)
        {
            // UH must be resolved before RI, because the RI rule reads the UH value.
            PIN_TriggerMode_EL_Rule(option, pin);
            PIN_TriggerMode_UH_Rule(option, pin);
            PIN_TriggerModeRule_RI(pin, option);
        }
        /// <summary>
        /// PINs the trigger mode el rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_TriggerMode_EL_Rule(NY3Option option, NY3Pin pin)
        {
            // EL is locked on the PWM key pin and on pins with noise trigger enabled. It is also
            // locked when the pin is not an input, and then falls back to the EL default.
            bool ioB = ((option.PWMToggle.Value != SwitchType.Enable ||
                    option.PWMToggle.Key.Value != pin.PinType)) &&
                    pin.NoiseTrigger.Value == SwitchType.Disable;
            pin.InputOption.TriggerMode.EL.Enabled = ioB && pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.EL;
            }
        }
        /// <summary>
        /// PINs the trigger mode uh rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_TriggerMode_UH_Rule(NY3Option option, NY3Pin pin)
        {
            bool ioD = ((option.PWMToggle.Value != SwitchType.Enable || 
                        option.PWMToggle.Key.Value != pin.PinType)) && 
                        pin.NoiseTrigger.Value == SwitchType.Disable;
            // GPIO0 additionally loses UH whenever edge loop or toggle on/off is active, matching
            // the GPIO0 lock in `PIN_IOModeRule`.
            if (pin.PinType == PinType.GPIO0)
            {
                ioD = ioD && option.ToggleOnOff.Value == SwitchType.Disable && option.EdgeLoop.Value == SwitchType.Disable;
            }
            pin.InputOption.TriggerMode.UH.Enabled = ioD && pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                // A locked UH resets to ON, which is not RI, so the RI rule can still enable RI if
                // its other conditions hold.
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.ON;
            }
        }
        /// <summary>
        /// PINs the trigger mode rule ri.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="option">The option.</param>
        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            // Unlike EL and UH, RI ignores noise trigger and depends only on the PWM key, the
            // GPIO0 conditions and the IO mode.
            bool ioD = option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != pin.PinType;
            if (pin.PinType == PinType.GPIO0)
            {
                ioD = ioD && option.ToggleOnOff.Value == SwitchType.Disable && option.EdgeLoop.Value == SwitchType.Disable;
            }
            // RI is also locked when UH already selects RI, so the two settings cannot both pick
            // it independently.
            pin.InputOption.TriggerMode.RI.Enabled = ioD && pin.IO.Value == PinIoModeType.INPUT && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.RI;
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                // When locked, RI follows UH. It becomes RI if UH is RI, otherwise NO. For
                // example, UH = RI yields a disabled RI field showing RI.
                pin.InputOption.TriggerMode.RI.Value = (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.RI) ? PinTriggerMode3.RI : PinTriggerMode3.NO;
            }
        }
        /// <summary>
        /// PINs the debounce rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_DebounceRule(NY3Option option, NY3Pin pin)
        {
            // Debounce is editable only on an input pin that is not the active PWM toggle key.
            pin.InputOption.Debounce.Enabled = ((option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != pin.PinType) &&
                                               pin.IO.Value == PinIoModeType.INPUT);
            if (!pin.InputOption.Debounce.Enabled)
            {
                // On the PWM key pin, the debounce is taken from the PWM toggle's own debounce.
                // Any other locked pin gets 8 ms, which keeps `OPTION_AntiNoiseDebounceRule`
                // satisfiable.
                if (option.PWMToggle.Value == SwitchType.Enable && option.PWMToggle.Key.Value == pin.PinType)
                    pin.InputOption.Debounce.Value = option.PWMToggle.Debounce.Value;
                else
                    pin.InputOption.Debounce.Value = DebounceType._8ms;
            }
        }
        /// <summary>
        /// PINs the input type rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_InputTypeRule(NY3Option option, NY3Pin pin)
        {
            // Input type applies only to inputs; otherwise it resets to CMOS.
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.InputType.Enabled)
            {
                pin.InputOption.InputType.Value = PinInputType.CMOS;
            }
        }
        /// <summary>
        /// PINs the trigger function rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_TriggerFunctionRule(NY3Option option, NY3Pin pin)
        {
            // GPIO0 cannot change its trigger function while edge loop is enabled and is held at
            // OKY. Any non-input pin is held at OKY too.
            pin.InputOption.TriggerFunction.Enabled = pin.IO.Value == PinIoModeType.INPUT && (pin.PinType != PinType.GPIO0 || option.EdgeLoop.Value != SwitchType.Enable);
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.OKY;
            }
        }
        /// <summary>
        /// PINs the reset on off rule.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_ResetOnOffRule(QSpeechProject project, NY3Pin pin)
        {
            NY3Option option = (NY3Option)project.Option;
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            // `ioC1` applies only to GPIO0: reset is blocked when GPIO3 and GPIO4 are both
            // outputs.
            bool ioC1 =  pin.PinType != PinType.GPIO0 || 
                        (pins[PinType.GPIO3].IO.Value != PinIoModeType.OUTPUT || pins[PinType.GPIO4].IO.Value != PinIoModeType.OUTPUT);
            // `ioC2` and `ioC3` apply to any pin. Reset is blocked when one of GPIO3/GPIO4 is the
            // active PWM key and the other is an output.
            bool ioC2 = option.PWMToggle.Value != SwitchType.Enable || 
                        option.PWMToggle.Key.Value != PinType.GPIO3 || 
                        pins[PinType.GPIO4].IO.Value != PinIoModeType.OUTPUT;
            bool ioC3 = option.PWMToggle.Value != SwitchType.Enable ||
                        option.PWMToggle.Key.Value != PinType.GPIO4 ||
                        pins[PinType.GPIO3].IO.Value != PinIoModeType.OUTPUT;
            // Reset also requires an input pin whose trigger function is not KEY, so
            // `PIN_TriggerFunctionRule` must have run first.
            pin.InputOption.Reset.Enabled = pin.IO.Value == PinIoModeType.INPUT && ioC1 && ioC2 && ioC3 && (pin.InputOption.TriggerFunction.Value != PinTriggerFunciton.KEY);
            if (!pin.InputOption.Reset.Enabled)
            {
                pin.InputOption.Reset.Value = OKYResetSwitch.Disable;
            }
        }
        /// <summary>
        /// PINs the output current rule.
        /// </summary>
        /// <param name="pin">The pin.</param>
        public static void PIN_OutputCurrentRule(NY3Pin pin)
        {
            // Output current is adjustable only on outputs whose type is not RTZ. Otherwise it
            // resets to C50.
            pin.OutputOption.OutputCurrent.Enabled = pin.IO.Value == PinIoModeType.OUTPUT && pin.OutputOption.OutputType.Value != PinOutputType.RTZ;
            if(!pin.OutputOption.OutputCurrent.Enabled)
            {
                pin.OutputOption.OutputCurrent.Value = OutputCurrentType.C50;
            }
        }
        /// <summary>
        /// PINs the output type rule.
        /// </summary>
        /// <param name="pin">The pin.</param>
        public static void PIN_OutputTypeRule(NY3Pin pin)
        {
            // Output type is editable only on outputs. Otherwise it resets to RTZPWM, which leaves
            // output current enabled if the pin later becomes an output.
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.OUTPUT;
            if (!pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = PinOutputType.RTZPWM;
            }
        }
        /// <summary>
        /// PINs the noise trigger rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_NoiseTriggerRule(NY3Option option, NY3Pin pin)
        {
            // The pin acting as PWM toggle key cannot use noise trigger. Its noise trigger is
            // forced to Disable, which keeps `ioD` in the IO rule true for it.
            pin.NoiseTrigger.Enabled = option.PWMToggle.Value != SwitchType.Enable ||
                                       option.PWMToggle.Key.Value != pin.PinType;
            if (!pin.NoiseTrigger.Enabled)
            {
                pin.NoiseTrigger.Value = SwitchType.Disable;
            }
        }
        /// <summary>
        /// PINs the sentence range rule.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="pin">The pin.</param>
        public static void PIN_SentenceRangeRule(NY3Option option, NY3Pin pin)
        {
            // Only the enabled state is derived here. The range value is kept even when locked.
            pin.Range.Enabled = pin.IO.Value == PinIoModeType.INPUT &&
                                              (option.PWMToggle.Value != SwitchType.Enable ||
                                              option.PWMToggle.Key.Value != pin.PinType);
        }
        /// <summary>
        /// STEPs the output signal rule.
        /// </summary>
        /// <param name="pin">The pin.</param>
        public static void STEP_OutputSignalRule(NY3Pin pin)
        {
            // Cached flag that `GetOutputSignalList` reads when building each step's choices.
            pin.OutputSignalEnabled = pin.IO.Value == PinIoModeType.OUTPUT;
        }

        public static void ModifyOutputCurrentString(NY3PinOutputOption option, VoltageType vdd)
        {
            // Replaces the display labels of the four current levels with voltage-specific text.
            // Voltages other than V48 and V69 leave the existing labels as they are.
            if (vdd == VoltageType.V48)
            {
                option.OutputCurrent.List[OutputCurrentType.C30].Text = "30%   (7.35mA)";
                option.OutputCurrent.List[OutputCurrentType.C50].Text = "50%   (12.30mA)";
                option.OutputCurrent.List[OutputCurrentType.C80].Text = "80%   (19.50mA)";
                option.OutputCurrent.List[OutputCurrentType.C100].Text = "100% (24.00mA)";
            }
            if (vdd == VoltageType.V69)
            {
                option.OutputCurrent.List[OutputCurrentType.C30].Text = "30%   (11.40mA)";
                option.OutputCurrent.List[OutputCurrentType.C50].Text = "50%   (18.80mA)";
                option.OutputCurrent.List[OutputCurrentType.C80].Text = "80%   (30.00mA)";
                option.OutputCurrent.List[OutputCurrentType.C100].Text = "100% (36.00mA)";
            }
        }

        public static void GetOutputSignalList(NY3Step step, NY3Pin pin)
        {
            // The per-step enable starts from the pin's cached output flag, computed by
            // `STEP_OutputSignalRule`.
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;
            // A section with a virtual path cannot drive output signals. The step's signal is
            // disabled and its choice list is left as it is.
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }

            if (pin.OutputSignalEnabled && step.Section.Value != null)
            {
                // Maps the pin's output type to the step signal type of the same enum name.
                // `Enum.Parse` throws `ArgumentException` if `StepOutputSignalType` has no member
                // with that name.
                StepOutputSignalType mode = (StepOutputSignalType)Enum.Parse(typeof(StepOutputSignalType), string.Format("{0}", pin.OutputOption.OutputType.Value));

                if (!step.OutputSignal[pin.PinType].List.ContainsKey(mode))
                    step.OutputSignal[pin.PinType].List[mode] = new BaseOption<StepOutputSignalType>(mode, true, ChipSeries.NY3LA);

                // RTZPWM and RTZ both count as PWM-style outputs. Only these, combined with a
                // FILE_V section, offer the QIO signals below.
                bool ispwm = pin.OutputOption.OutputType.Value == PinOutputType.RTZPWM
                            || pin.OutputOption.OutputType.Value == PinOutputType.RTZ;

                // The factory returns a pair: `Item1` says whether this pin has a QIO signal on
                // NY3LA, and `Item2` is that signal. The second call below does the same for a
                // second QIO signal.
                var qio = OptionFactory.GetQIOSignal(ChipSeries.NY3LA, pin.PinType);
                if (qio.Item1)
                {
                    // The QIO entry is added or removed in place, so repeated calls do not
                    // duplicate it and the list stays in step with the section's file type.
                    if (step.Section.Value.AudionType == FileType.FILE_V && ispwm)
                    {
                        if (!step.OutputSignal[pin.PinType].List.ContainsKey(qio.Item2))
                            step.OutputSignal[pin.PinType].List[qio.Item2] = new BaseOption<StepOutputSignalType>(qio.Item2, true, ChipSeries.NY3LA);
                    }
                    else
                    {
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qio.Item2))
                            step.OutputSignal[pin.PinType].List.Remove(qio.Item2);
                    }
                }

                var qio2nd = OptionFactory.GetQIOSignal_2nd(ChipSeries.NY3LA, pin.PinType);
                if (qio2nd.Item1)
                {
                    if (step.Section.Value.AudionType == FileType.FILE_V && ispwm)
                    {
                        if (!step.OutputSignal[pin.PinType].List.ContainsKey(qio2nd.Item2))
                            step.OutputSignal[pin.PinType].List[qio2nd.Item2] = new BaseOption<StepOutputSignalType>(qio2nd.Item2, true, ChipSeries.NY3LA);
                    }
                    else
                    {
                        if (step.OutputSignal[pin.PinType].List.ContainsKey(qio2nd.Item2))
                            step.OutputSignal[pin.PinType].List.Remove(qio2nd.Item2);
                    }
                }

                // Prunes every choice except None, the mode and the two QIO keys. `Keys.ToArray`
                // takes a snapshot so removal does not modify the collection being enumerated.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None && key != mode && key != qio.Item2 && key != qio2nd.Item2))
                    step.OutputSignal[pin.PinType].List.Remove(key);

                // Sorting after the additions keeps the choice order stable regardless of which
                // entries were just inserted.
                step.OutputSignal[pin.PinType].List.Sort();
            }
            else
            {
                // With no output or no section, only the None choice remains.
                foreach (var key in step.OutputSignal[pin.PinType].List.Keys.ToArray().Where(key => key != StepOutputSignalType.None))
                    step.OutputSignal[pin.PinType].List.Remove(key);
            }
        }
        /// <summary>
        /// Calculates the size of the rom.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="section">The section.</param>
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            // Voice ROM size must be recomputed before the total, which presumably sums it. The
            // section lock keeps the section data from changing between the two calls.
            lock (section)
            {
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }
        /// <summary>
        /// Modifies the step output signal.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="section">The section.</param>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            // Visits every step in every sentence table to find those that use the re-encoded
            // section.
            foreach (StepTableType type in project.Sentences.Items.Keys)
            {
                // Locks are taken in a fixed order: table, step, step's section holder, section,
                // then signal list. Other code that takes the same locks in a different order
                // could deadlock with this loop.
                lock (project.Sentences[type])
                {
                    foreach (NY3Step step in project.Sentences[type])
                    {
                        lock (step)
                        {
                            lock (step.Section)
                            {
                                if (step.Section.Value != null)
                                {
                                    lock (step.Section.Value)
                                    {
                                        // Only steps bound to this section are updated. Steps for
                                        // other sections keep their signal lists.
                                        if (step.Section.Value == section)
                                        {
                                            foreach (PinType pintype in step.OutputSignal.Keys)
                                            {
                                                NY3Pin pin;
                                                // Output-signal keys with no matching project pin
                                                // are skipped rather than throwing.
                                                if (OptionFactory.TryGetPin<NY3Pin>(project.Pins, pintype, out pin))
                                                {
                                                    lock (step.OutputSignal[pintype].List)
                                                    {
                                                        // The list is rebuilt first, and
                                                        // `GlobalRule_NY3B.ModifyOutputSignal` then adjusts
                                                        // the step's signal for that pin against the rebuilt
                                                        // list.
                                                        GetOutputSignalList(step, pin);
                                                        GlobalRule_NY3B.ModifyOutputSignal(step, pintype);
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
        }

        /// <summary>
        /// Encodes the finally rule.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="section">The section.</param>
        /// <param name="result">The encoding result.</param>
        /// <param name="isChangePlaySpeed">if set to <c>true</c> the play speed was changed.</param>
        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                // The section data is replaced first, then the section is reloaded using the
                // file's timestamp, and the play speed is copied from the project option when a
                // play-speed change is requested.
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                section.Reload(File.GetLastWriteTime(section.Path.Value));
                NY3Option nyopt = project.Option as NY3Option;
                if (isChangePlaySpeed && nyopt != null)
                {
                    section.PlaySpeed.Value = nyopt.PlaySpeed.Value;
                }
            }
            // Runs after the section lock is released and after the new sample data is stored, so
            // ROM sizes reflect the re-encoded audio. `CalculateRomSize` takes the section lock
            // itself.
            CalculateRomSize(project, section);
            // Runs after the section is reloaded because `GetOutputSignalList` reads the section's
            // file type to decide whether QIO signals are offered.
            ModifyStepOutputSignal(project, section);
        }
        /// <summary>
        /// Sentences the rule.
        /// </summary>
        /// <param name="project">The project.</param>
        public static void SentenceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (option != null)
            {
                // Sentences are enabled when power-on play is on or at least one pin is an input;
                // otherwise nothing can start a sentence. A non-NY3 option leaves the flag
                // unchanged.
                project.Sentences.Enabled = new SwitchType[]
                {
                    option.PowerOnPlay.Value
                }.Any(item => item == SwitchType.Enable)
                || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.INPUT);
            }
        }
        #endregion
    }
}
