/*
 * Enforces dependency rules for NY3CB chip projects. Each rule reads current option and pin
 * values, sets the Enabled flag of the settings that depend on them, and puts a fixed fallback
 * value into any setting it disables. Option rules depend mainly on PowerOnPlay, OneWire and
 * InternalFeedback. Pin rules decide IO mode, trigger modes, debounce and reset for Input1, Input2
 * and Input3, and sentence rules decide which sentence tables and ranges are available. After
 * encoding, Encode_Finally_Rule writes the result into a section under its lock, then recomputes
 * ROM sizes and the step output signals that use that section.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3CBRule
    {

        /// <summary>
        /// Shared ROM size collection for the NY3CB series, created once when the class is first
        /// used.
        /// </summary>
        public static readonly RomSizeCollection_NY3CB ROMS = new RomSizeCollection_NY3CB();

        #region Option

        /// <summary>
        /// LVR can be edited only while PowerOnPlay is Off. While PowerOnPlay is On, LVR is held at
        /// On.
        /// </summary>
        public static void OPTION_LVRRule(NY3Option option)
        {
            option.LVR.Enabled = option.PowerOnPlay.Value == SwitchType.Off;

            if(!option.LVR.Enabled)
            {
                option.LVR.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// PowerOnLoop can be edited only while PowerOnPlay is On. Otherwise it is forced to Off.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            
            if(!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// Same gating as PowerOnLoop: POPInterrupt follows PowerOnPlay and falls back to Off.
        /// </summary>
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.On;

            if(!option.POPInterrupt.Enabled)
            {
                option.POPInterrupt.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// AntiNoise can be edited only when all three inputs have Debounce set to Yes and
        /// InternalFeedback is Off. The non-short-circuit &amp; means all three debounce values are
        /// read even after one fails. PIN_DebounceRule sets Input1 and Input2 debounce to Off while
        /// OneWire is On, so OneWire On also makes AntiNoise unavailable.
        /// </summary>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;

            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            bool enabled = pins[PinType.Input1].InputOption.Debounce.Value == DebounceType.Yes
                & pins[PinType.Input2].InputOption.Debounce.Value == DebounceType.Yes
                & pins[PinType.Input3].InputOption.Debounce.Value == DebounceType.Yes;

            option.AntiNoise.Enabled = enabled & option.InternalFeedback.Value == InternalFeedbackType.Off;

            if(!option.AntiNoise.Enabled)
            {
                option.AntiNoise.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// Builds the list of pins that may serve as the ToggleOnOff key. It starts from the NY3CB
        /// default pin list. If OneWire is On, Input1 and Input2 are dropped. Pins that are not
        /// plain inputs are then dropped: a pin leaves if it is not in Input mode or has a UH or RI
        /// trigger mode set. Pins missing from project.Pins are never filtered out here, so they
        /// stay candidates.
        /// </summary>
        public static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            PinType[] DEFAULT_PIN_LIST = OptionFactory.GetList<PinType>(ChipSeries.NY3CB, ItemType.Pins);

            var temp_pins = new List<PinType>(DEFAULT_PIN_LIST);

            var option = (NY3Option)project.Option;

            var list = new List<Tuple<SwitchType, PinType[]>>()
            {
                 Tuple.Create(option.OneWire.Value, new PinType[] { PinType.Input1 ,  PinType.Input2 })
            };

            foreach (var item in list.Where(item => item.Item1 == SwitchType.On))
            {
                foreach (var pin in item.Item2)
                {
                    if (temp_pins.Contains(pin))
                    {
                        temp_pins.Remove(pin);
                    }
                }
            }

            // ToArray collects the pins to drop before any removal, so temp_pins is not changed
            // while the query is still enumerating it.
            foreach (var pin in temp_pins.Where(item => project.Pins.ContainsKey(item))
                .Select(item => project.Pins[item])
                .OfType<NY3Pin>()
                .Where(pin => pin.IO.Value != PinIoModeType.Input || pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Off || pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.Off)
                .Select(pin => pin.PinType)
                .ToArray()
                )
            {
                temp_pins.Remove(pin);
            }

            // ToggleOnOff can be offered only if at least one candidate pin is left.
            option.ToggleOnOff.Enabled = temp_pins.Count > 0;

            if (option.ToggleOnOff.Enabled)
            {
                // Syncs the key list with the candidates. Missing candidates are added as enabled
                // options, entries that are no longer candidates are removed, and existing entries
                // are kept as they are.
                foreach (var item in DEFAULT_PIN_LIST)
                {
                    if (temp_pins.Contains(item) && !option.ToggleOnOff.Key.List.ContainsKey(item))
                    {
                        option.ToggleOnOff.Key.List[item] = new BaseOption<PinType>(item, enabled: true, series: ChipSeries.NY3CB);
                    }

                    if (!temp_pins.Contains(item) && option.ToggleOnOff.Key.List.ContainsKey(item))
                    {
                        option.ToggleOnOff.Key.List.Remove(item);
                    }
                }

                // New entries are appended at the end, so the list is re-sorted into the default
                // pin order.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3CB, ItemType.Pins));

                // If the selected key has been filtered out, the first remaining candidate is
                // chosen. The Enabled check above guarantees temp_pins is not empty here.
                if (!temp_pins.Contains(option.ToggleOnOff.Key.Value))
                {
                    option.ToggleOnOff.Key.Value = temp_pins[0];
                }
            }
            else
            {
                // Only the switch is turned off. The key list and the selected key are left as
                // they were.
                option.ToggleOnOff.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// The key selector can be edited only while ToggleOnOff is On. Its value is not reset
        /// here.
        /// </summary>
        public static void OPTION_ToggleOnOffKeyRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            option.ToggleOnOff.Key.Enabled = option.ToggleOnOff.Value == SwitchType.On;
        }

        /// <summary>
        /// Reads LVR.Value, which OPTION_LVRRule may force to On, so that rule should run first for
        /// this one to see the final value. When disabled, the voltage falls back to
        /// VoltageType.预留空间.
        /// </summary>
        public static void OPTION_LVRVoltageRule(NY3Option option)
        {
            option.LVRVoltage.Enabled = option.LVR.Value == SwitchType.On;

            if(!option.LVRVoltage.Enabled)
            {
                option.LVRVoltage.Value = VoltageType.预留空间;
            }
        }

        /// <summary>
        /// Marks each PWM anti-noise entry as enabled only if the current chip's list contains it.
        /// If the selected entry exists but is now disabled, the value falls back to Decibel.原始值. A
        /// selected value that is not in the list is left unchanged.
        /// </summary>
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;

            var list = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);

            foreach(var item in option.PWMAntiNoise.List)
            {
                item.Value.Enabled = list.Contains(item.Key);
            }

            if(option.PWMAntiNoise.List.ContainsKey(option.PWMAntiNoise.Value))
            {
                if(!option.PWMAntiNoise.List[option.PWMAntiNoise.Value].Enabled)
                {
                    option.PWMAntiNoise.Value = Decibel.原始值;
                }
            }
        }

        /// <summary>
        /// OneWire is available while at least one of the series' OneWireInput pins has not been
        /// switched away from Input mode. Pins absent from project.Pins are never removed from the
        /// list, so they still count toward availability.
        /// </summary>
        public static void OPTION_OneWireRule(QSpeechProject project)
        {
            var pin1towire2mode = new List<PinType>(OptionFactory.GetList<PinType>(ChipSeries.NY3CB, ItemType.OneWireInput));

            var option = (NY3Option)project.Option;

            foreach(var pin in pin1towire2mode.Where(item => project.Pins.ContainsKey(item))
                .Select(item => project.Pins[item])
                .OfType<NY3Pin>()
                .Where(pin => pin.IO.Value != PinIoModeType.Input)
                .Select(pin=>pin.PinType)
                .ToArray()
                )
            {
                pin1towire2mode.Remove(pin);
            }

            option.OneWire.Enabled = pin1towire2mode.Count > 0;

            if(!option.OneWire.Enabled)
            {
                option.OneWire.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// Re-runs the pin rules for the current OneWire key pin and for Input2 after OneWire
        /// changes. If the key pin is not in the project, nothing happens, including the Input2
        /// step. PIN_IOModeRule runs first because every later rule reads pin.IO.Value.
        /// </summary>
        public static void OPTION_OneWire_InputRule(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;

            NY3Pin pin;

            if(!OptionFactory.TryGetPin<NY3Pin>(project.Pins, option.OneWire.Key.Value, out pin))
            {
                return;
            }

            // The key selector can be edited only while OneWire is On.
            option.OneWire.Key.Enabled = option.OneWire.Value == SwitchType.On;

            PIN_IOModeRule(pin, option);

            if(pin.IO.Value == PinIoModeType.Input)
            {
                // These rules run only for pins already in Input mode. TriggerFunction is settled
                // before ResetOnOff because the reset rule reads TriggerFunction.Value, and
                // ResetOnOff itself only acts on Input1.
                PIN_TriggerModeRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_ResetOnOffRule(project, pin.PinType);
            }

            // This assignment comes after the dependent rules, so their Enabled results in this
            // call reflect the IO value as it was before it.
            if (option.OneWire.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }

            // Input2 is handled whatever pin is the key, reusing the pin variable. Only trigger
            // mode and debounce are re-evaluated for it.
            if(OptionFactory.TryGetPin<NY3Pin>(project.Pins, PinType.Input2, out pin))
            {
                PIN_IOModeRule(pin, option);

                if(pin.IO.Value == PinIoModeType.Input)
                {
                    PIN_TriggerModeRule(pin, option);
                    PIN_DebounceRule(pin, option);
                }

                if (option.OneWire.Key.Enabled)
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }
        }

        /// <summary>
        /// InternalFeedback can be edited only while OneWire is not On; the single-element array
        /// makes this the same as one comparison. When locked, the value becomes UH2. When editable
        /// but the current value is not in the list, it falls back to Off.
        /// </summary>
        public static void OPTION_InternalFeedbackRule(NY3Option option)
        {
            option.InternalFeedback.Enabled = 
                new[]
                {
                    option.OneWire.Value
                }.All(item => item != SwitchType.On);

            if(!option.InternalFeedback.Enabled)
            {
                option.InternalFeedback.Value = InternalFeedbackType.UH2;
            }
            else if(!option.InternalFeedback.List.ContainsKey(option.InternalFeedback.Value))
            {
                option.InternalFeedback.Value = InternalFeedbackType.Off;
            }
        }

        #endregion

        #region Pin

        /// <summary>
        /// Locks a pin into Input mode when another feature is using it. Input1 is locked while
        /// InternalFeedback is L1 or UH2, Input2 while OneWire is On, and Input3 while
        /// InternalFeedback is Opp. Example: with UH2, Input1 is forced to Input and Input3 stays
        /// editable. Other pin types are not touched.
        /// </summary>
        public static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            if (pin.PinType == PinType.Input1)
            {
                pin.IO.Enabled = option.InternalFeedback.Value != InternalFeedbackType.L1
                    & option.InternalFeedback.Value != InternalFeedbackType.UH2;

                if(!pin.IO.Enabled)
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }

            if(pin.PinType == PinType.Input2)
            {
                pin.IO.Enabled = option.OneWire.Value != SwitchType.On;

                if(!pin.IO.Enabled)
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }

            if(pin.PinType == PinType.Input3)
            {
                pin.IO.Enabled = option.InternalFeedback.Value != InternalFeedbackType.Opp;

                if(!pin.IO.Enabled)
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }
        }

        public static void PIN_OutputSignalRule(NY3Option option,NY3Pin pin)
        {
            // An output signal is allowed when the pin is in Output mode, or when it carries
            // internal feedback. That means Input1 with UH2 or L1, or Input3 with Opp. Input2 gets
            // one only through Output mode.
            pin.OutputSignalEnabled = (pin.IO.Value == PinIoModeType.Output) || new Dictionary<PinType, InternalFeedbackType[]>()
            {
                { PinType.Input1,new InternalFeedbackType[] { InternalFeedbackType.UH2 , InternalFeedbackType.L1 } } ,
                { PinType.Input3,new InternalFeedbackType[] { InternalFeedbackType.Opp } }
            }.Any(item => item.Key == pin.PinType && item.Value.Any(type => type == option.InternalFeedback.Value));
        }

        /// <summary>
        /// OutputType can be edited only in Output mode. For Input1 the chip-specific OKY list rule
        /// is applied first, and the OD fallback below is applied after it, so the fallback is the
        /// final value.
        /// </summary>
        public static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.Output;

            if (pin.PinType == PinType.Input1)
            {
                GlobalRule_NY3B.OutputTypeListRule_OKY(project.Chip.Value, pin);
            }

            if(!pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = PinOutputType.OD;
            }
        }

        /// <summary>
        /// InputType can be edited only in Input mode. Otherwise it falls back to UH0_EL0_OD.
        /// </summary>
        public static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input;

            if(!pin.InputOption.InputType.Enabled)
            {
                pin.InputOption.InputType.Value = PinInputType.UH0_EL0_OD;
            }
        }

        /// <summary>
        /// SinkCurrent applies only to Output pins whose output type is one of the six listed
        /// types. Because it reads OutputType.Value, run it after PIN_OutputTypeRule. That rule's
        /// OD fallback is not in the list, so it disables sink current, which then falls back to
        /// UL_5mA.
        /// </summary>
        public static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            bool IsAvailble = pin.OutputOption.OutputType.Value == PinOutputType.API_OD || pin.OutputOption.OutputType.Value == PinOutputType.AP_OD
                || pin.OutputOption.OutputType.Value == PinOutputType.HLA_OD || pin.OutputOption.OutputType.Value == PinOutputType.OKY || pin.OutputOption.OutputType.Value == PinOutputType.OKY_OD
                || pin.OutputOption.OutputType.Value == PinOutputType.OKY_OD_Reset;

            pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output && IsAvailble;

            if(!pin.OutputOption.SinkCurrent.Enabled)
            {
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType.UL_5mA;
            }
        }

        /// <summary>
        /// TriggerFunction is enabled for Input pins unless OneWire is On and the pin is Input1.
        /// Unlike debounce and the trigger modes, Input2 is not excluded here.
        /// </summary>
        public static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            var triggerFunctionOption = pin.InputOption.TriggerFunction;

            triggerFunctionOption.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
            {
                Tuple.Create(option.OneWire.Value, new[] { PinType.Input1 })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

            if(!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.Off;
            }
        }

        /// <summary>
        /// Debounce is enabled for Input pins, except Input1 and Input2 while OneWire is On. The
        /// fallback for a disabled debounce depends on why it is disabled. Example: Input1 with
        /// OneWire On gets Off, while Input2 in Output mode with OneWire Off gets Yes.
        /// </summary>
        public static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            var debounceOption = pin.InputOption.Debounce;

            if(pin.IO.Value == PinIoModeType.Input)
            {
                var value = new List<Tuple<SwitchType, PinType[]>>
                {
                    Tuple.Create(option.OneWire.Value, new[] { PinType.Input1 , PinType.Input2 })
                }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

                debounceOption.Enabled = value;
            }
            else
            {
                debounceOption.Enabled = false;
            }

            if (!pin.InputOption.Debounce.Enabled)
            {
                if(new List<Tuple<SwitchType, PinType[]>>
                {
                    Tuple.Create(option.OneWire.Value, new[]{ PinType.Input1 , PinType.Input2 })
                }.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type=>type == pin.PinType)))
                {
                    pin.InputOption.Debounce.Value = DebounceType.Off;
                }
                else
                {
                    pin.InputOption.Debounce.Value = DebounceType.Yes;
                }
            }
        }

        /// <summary>
        /// Acts only on Input1 and only if it exists. Reset is enabled when four things hold:
        /// Input1 is an input, Input2 and Input3 are not both outputs, TriggerFunction is Off, and
        /// OneWire does not claim Input1. When disabled, it becomes Off if OneWire claims Input1
        /// and On otherwise.
        /// </summary>
        public static void PIN_ResetOnOffRule(QSpeechProject project, PinType pinType)
        {
            if (pinType != PinType.Input1) return;

            NY3Option option = (NY3Option)project.Option;

            NY3Pin pin;

            if(!OptionFactory.TryGetPin<NY3Pin>(project.Pins,pinType,out pin))
            {
                return;
            }

            // True only when both Input2 and Input3 are in Output mode. It reads both pins
            // directly from project.Pins.
            var IsUsed = new PinType[] { PinType.Input2, PinType.Input3 }.All(itme => project.Pins[itme].IO.Value == PinIoModeType.Output);

            ListRuleOption_Pin<OKYResetSwitch> resetOption = pin.InputOption.Reset;

            bool IsTextModeKpUsed = new List<Tuple<SwitchType, PinType[]>>
            {
                Tuple.Create(option.OneWire.Value, new[]{ PinType.Input1 })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

            if(pin.IO.Value == PinIoModeType.Input && !IsUsed && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Off)
            {
                resetOption.Enabled = IsTextModeKpUsed;
            }
            else
            {
                resetOption.Enabled = false;
            }

            if(!pin.InputOption.Reset.Enabled)
            {
                if (new List<Tuple<SwitchType, PinType[]>>
                {
                    Tuple.Create(option.OneWire.Value , new[] { PinType.Input1 })
                }.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)))
                {
                    pin.InputOption.Reset.Value = OKYResetSwitch.Off;
                }
                else
                {
                    pin.InputOption.Reset.Value = OKYResetSwitch.On;
                }
            }
        }

        /// <summary>
        /// RI must run after UH because its availability and fallback both depend on the UH value
        /// set just before.
        /// </summary>
        public static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            PIN_TriggerModeRule_EL(pin, option);
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        /// <summary>
        /// EL is enabled for Input pins unless OneWire is On and the pin is Input1 or Input2. When
        /// disabled it falls back to Off.
        /// </summary>
        public static void PIN_TriggerModeRule_EL(NY3Pin pin, NY3Option option)
        {
            var triggerMode = pin.InputOption.TriggerMode.EL;

            if (pin.IO.Value == PinIoModeType.Input)
            {
                triggerMode.Enabled = new List<Tuple<SwitchType, PinType[]>>
                {
                    Tuple.Create(option.OneWire.Value , new[] { PinType.Input1 , PinType.Input2 })
                }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type=> type != pin.PinType));
            }
            else
            {
                triggerMode.Enabled = false;
            }

            if(!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.Off;
            }
        }

        /// <summary>
        /// Uses the same OneWire exclusion as EL. UH is also blocked for Input1 when feedback is L1
        /// or Opp, and for Input2 when feedback is UH2. Example: Input2 as an input with OneWire
        /// Off and UH2 feedback ends up disabled and Off.
        /// </summary>
        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            var triggerMode = pin.InputOption.TriggerMode.UH;

            triggerMode.Enabled = pin.IO.Value == PinIoModeType.Input
                && new List<Tuple<SwitchType, PinType[]>>
                {
                    Tuple.Create(option.OneWire.Value, new[] { PinType.Input1, PinType.Input2})
                }.All(item=> item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType))
                && new Dictionary<PinType, InternalFeedbackType[]>()
                {
                    { PinType.Input1, new InternalFeedbackType[] { InternalFeedbackType.L1, InternalFeedbackType.Opp } },
                    { PinType.Input2, new InternalFeedbackType[] { InternalFeedbackType.UH2 } },
                }.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value));

            if(!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Off;
            }
        }

        /// <summary>
        /// RI is also disabled while UH is UH_0to1. In that case RI is set to RI_1to0 instead of
        /// Off, so the two edges are paired.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            var triggerMode = pin.InputOption.TriggerMode.RI;

            triggerMode.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
            {
                Tuple.Create(option.OneWire.Value , new[]{ PinType.Input1 , PinType.Input2 })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType))
            && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.UH_0to1;

            if(!pin.InputOption.TriggerMode.RI.Enabled)
            {
                if(pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.UH_0to1)
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.RI_1to0;
                }
                else
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Off;
                }
            }
        }

        #endregion

        #region Sentence

        /// <summary>
        /// Decides per pin type whether a sentence range is available. Input1 qualifies as an input
        /// or with Opp feedback. Input2 qualifies as an input or with UH2 feedback, but only while
        /// OneWire is Off. Input3 qualifies only as an input. Missing pins and other types are left
        /// unchanged.
        /// </summary>
        public static void SENTENCE_PIN_RangeRule(PinType type, QSpeechProject project)
        {
            NY3Pin pin;

            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, type, out pin))
            {
                return;
            }

            NY3Option option = (NY3Option)project.Option;

            if (pin.PinType == PinType.Input1)
            {
                pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input || option.InternalFeedback.Value == InternalFeedbackType.Opp;
            }

            if (pin.PinType == PinType.Input2)
            {
                pin.Range.Enabled = (pin.IO.Value == PinIoModeType.Input || option.InternalFeedback.Value == InternalFeedbackType.UH2) 
                    && option.OneWire.Value == SwitchType.Off;
            }

            if (pin.PinType == PinType.Input3)
            {
                pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input;
            }
        }

        public static void SENTENCE_POP_RangeRule(QSpeechProject project)
        {
            // With the as-cast, a project whose option is not an NY3Option leaves POPSentence
            // unchanged.
            NY3Option option = project.Option as NY3Option;

            if (option != null)
            {
                project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            }
        }

        /// <summary>
        /// Computes the voice ROM size for this section, then the total, both while holding the
        /// section lock.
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
        /// Visits every step of every sentence table. For steps whose section equals the given one,
        /// it reapplies the output-signal rules for each signal pin that exists in the project.
        /// Locks are taken in a fixed nesting order: table, step, step.Section, section value, then
        /// signal list. Other code taking the same locks in another order could deadlock with this.
        /// </summary>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            foreach (var table in project.Sentences.Items.Keys)
            {
                lock (project.Sentences[table])
                {
                    foreach (NY3Step step in project.Sentences[table])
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
                                            foreach (PinType pinType in step.OutputSignal.Keys)
                                            {
                                                NY3Pin pin;

                                                if (OptionFactory.TryGetPin<NY3Pin>(project.Pins, pinType, out pin))
                                                {
                                                    lock (step.OutputSignal[pinType].List)
                                                    {
                                                        GlobalRule_NY3B.ModifyOutputSignalList_1(project.Chip.ICSeries, step, pin);
                                                        GlobalRule_NY3B.ModifyOutputSignal(step, pinType);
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
        /// Copies the encoder's sample, EV and OTP data, file type, sample rate and alignment count
        /// into the section. It then reloads the section using the source file's last write time.
        /// Play speed is recomputed only when requested and the sample rate is positive. ROM sizes
        /// and step signals are updated after the section lock is released, and each of those takes
        /// its own locks.
        /// </summary>
        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                section.ModifySectionData(
                    result.Info.SampleDatas.ToArray(),
                    result.EvData.ToArray(),
                    result.OtpData.ToArray(),
                    result.Info.FileType,
                    result.Info.Format.SamplesPerSecond,
                    result.AlignmentAddressCount);

                section.Reload(File.GetLastWriteTime(section.Path.Value));

                if (section.SampleRate > 0 & isChangePlaySpeed)
                {
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3CB, section.SampleRate);
                }
            }

            CalculateRomSize(project, section);
            ModifyStepOutputSignal(project, section);
        }

        /// <summary>
        /// Sentences are enabled when PowerOnPlay is On or at least one pin is in Input mode;
        /// otherwise they are disabled. A non-NY3 option leaves the flag unchanged.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            var option = project.Option as NY3Option;

            if (option != null)
            {
                var isAvailableToCahangePowerOn = new[]
                {
                    option.PowerOnPlay.Value
                }.Any(value => value == SwitchType.On) || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);

                project.Sentences.Enabled = isAvailableToCahangePowerOn;
            }
        }

        /// <summary>
        /// The StepTableType.输入控制 table is capped at 14 sentences while OneWire is On. Otherwise it
        /// uses the series default from OptionFactory.
        /// </summary>
        public static void SENTENCE_MaxSentenceCountRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            project.Sentences[StepTableType.输入控制].MaxSentenceCount =
                option.OneWire.Value == SwitchType.On ?
                14 : OptionFactory.GetMaxSentenceCount(project.Chip.Series, StepTableType.输入控制);
        }

        #endregion
    }
}
