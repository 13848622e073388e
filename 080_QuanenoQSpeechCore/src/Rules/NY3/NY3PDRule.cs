/*
 * Keeps the options, pins and sentence tables of an NY3PD project consistent with each other. The
 * pin-choosing OPTION_ rules start from a factory pin list, remove pins claimed by other features
 * that are switched On, then enable the feature, rebuild its key list in factory order and clamp
 * its selected pin, or force the feature Off. PIN_ rules set the Enabled flags and fallback values
 * of one pin's IO mode, trigger, debounce, reset and output settings from the same option state.
 * SENTENCE_ and ResetRangeList rules size and clamp sentence ranges. The encode rules store
 * encoded audio in a section under a lock, then refresh ROM sizes and step output signals. Several
 * rules read values that other rules set, so callers must run them in dependency order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Has no instance state: every member is static and works only on the project, option or pin
    /// passed in.
    /// </summary>
    internal class NY3PDRule
    {
        /// <summary>
        /// A single RomSizeCollection_NY3PD, created when the type is initialised and shared by
        /// every caller of this class.
        /// </summary>
        public static RomSizeCollection_NY3PD ROMS = new RomSizeCollection_NY3PD();

        #region ToggleOnOff Rule

        /// <summary>
        /// Toggle on/off功能 
        /// </summary>
        public static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            // The candidates for the Toggle on/off key come from the chip's full pin list.
            PinType[] pins = OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins);

            // The candidates are copied so that removals leave the pins array intact; later loops
            // walk that array to keep factory order.
            List<PinType> values = new List<PinType>(pins);

            // The 'as' cast yields null when the project option is not an NY3Option, and the first
            // member access below would then throw NullReferenceException.
            NY3Option option = project.Option as NY3Option;

            // Each tuple pairs a feature's switch with the pins it occupies. PauseResume always
            // claims IO0, and OneWire claims IO0 plus its key pin.
            List<Tuple<SwitchType, PinType[]>> usedValues = new List<Tuple<SwitchType, PinType[]>>()
            {
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),

                Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),

                Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0 }),

                Tuple.Create(option.OneWire.Value, new PinType[] { PinType.IO0, option.OneWire.Key.Value }),
            };

            // Only features switched On take their pins away from Toggle on/off.
            foreach (Tuple<SwitchType, PinType[]> item in usedValues.Where(item => item.Item1 == SwitchType.On))
            {
                foreach (PinType value in item.Item2)
                {
                    // IO0 can be claimed twice, by PauseResume and by OneWire. The Contains check
                    // makes the second removal a no-op.
                    if (values.Contains(value))
                    {
                        values.Remove(value);
                    }
                }
            }

            // Also drops every pin the project defines that is not an Input with UH trigger mode
            // UH and RI trigger mode RI. Pins missing from project.Pins stay. ToArray materialises
            // the result before values is modified.
            foreach (PinType type in values
                .Where(item => project.Pins.ContainsKey(item))
                .Select(item => project.Pins[item])
                .OfType<NY3Pin>()
                .Where(pin => pin.IO.Value != PinIoModeType.Input ||
                    pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.UH ||
                    pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.RI)
                .Select(pin => pin.PinType).ToArray())
            {
                values.Remove(type);
            }

            //Toggle on/off
            option.ToggleOnOff.Enabled = option.PauseResume.Value == SwitchType.Off && values.Count > 0;

            // Toggle on/off is offered only when PauseResume is Off and at least one candidate pin
            // is left.
            if (option.ToggleOnOff.Enabled)
            {
                // Entries already in the key list keep their object and state. Newly free pins get
                // a fresh BaseOption, and pins no longer free are removed.
                foreach (PinType pin in pins)
                {
                    if (values.Contains(pin) && !option.ToggleOnOff.Key.List.ContainsKey(pin))
                    {
                        option.ToggleOnOff.Key.List[pin] = new BaseOption<PinType>(pin, true, ChipSeries.NY3PD);
                    }

                    if (!values.Contains(pin) && option.ToggleOnOff.Key.List.ContainsKey(pin))
                    {
                        option.ToggleOnOff.Key.List.Remove(pin);
                    }
                }

                // New entries are appended at the end, so the list is sorted back into factory pin
                // order.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins));

                // A key that is no longer free falls back to the first free pin. values[0] cannot
                // fail here because Enabled required Count > 0.
                if (!values.Contains(option.ToggleOnOff.Key.Value))
                {
                    option.ToggleOnOff.Key.Value = values[0];
                }
            }
            else
            {
                // When the feature is disabled it is forced Off. Its key list and selected key are
                // left untouched.
                option.ToggleOnOff.Value = SwitchType.Off;
            }


        }

        public static void OPTION_ToggleOnOffKeyRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // The key selector can be edited only while Toggle on/off itself is On.
            option.ToggleOnOff.Key.Enabled = option.ToggleOnOff.Value == SwitchType.On;
        }

        #endregion ToggleOnOff Rule

        #region OneWire Rule

        /// <summary>
        /// One_wire功能 : IO2 ... IO11
        /// </summary>
        public static void OPTION_OneWireRule(QSpeechProject project)
        {
            // The one-wire candidates come from the OneWireInput list, not from the full pin list.
            PinType[] pins = OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.OneWireInput);

            List<PinType> values = new List<PinType>(pins);

            NY3Option option = project.Option as NY3Option;

            // Each tuple pairs a set of pins with the condition under which they are taken.
            // OKY2Only takes IO11. MotorRecover takes its input and output pins, IO0 and IO11.
            // PauseResume and TableRandom each take IO0 and IO11. IO11 is also taken when
            // SpecialSC.CheckKey(On, IO11) holds.
            List<Tuple<PinType[], bool>> usedValues = new List<Tuple<PinType[], bool>>()
            {
                Tuple.Create(new PinType[] { PinType.IO11 }, option.OKY1Sentence.Value == OKYSentenceType.OKY2Only),

                Tuple.Create(new PinType[] { option.MotorRecover.InputPin.Value, option.MotorRecover.OutputPin.Value, PinType.IO0, PinType.IO11 }, option.MotorRecover.Value == SwitchType.On),

                Tuple.Create(new PinType[] { PinType.IO0, PinType.IO11 }, option.PauseResume.Value == SwitchType.On),

                Tuple.Create(new PinType[] { PinType.IO0, PinType.IO11 }, option.TableRandom.Value == SwitchType.On),

                Tuple.Create(new PinType[] { PinType.IO11 }, option.SpecialSC.CheckKey(SwitchType.On,PinType.IO11)),
            };

            // Pins that appear in several active sets are removed once. Later matches are skipped
            // by the Contains filter.
            foreach (PinType[] types in usedValues.Where(item => item.Item2).Select(item => item.Item1))
            {
                foreach (PinType type in types.Where(type => values.Contains(type)))
                {
                    values.Remove(type);
                }
            }

            // Candidates the project defines with any IO mode other than Input are dropped. Pins
            // that project.Pins does not hold stay.
            foreach (var remove in values.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].IO.Value != PinIoModeType.Input).ToArray())
            {
                values.Remove(remove);
            }

            // One-wire is offered only if at least one candidate survives both filters.
            option.OneWire.Enabled = values.Count > 0;

            if (!option.OneWire.Enabled)
            {
                option.OneWire.Value = SwitchType.Off;
            }

            if (option.OneWire.Enabled)
            {
                foreach (PinType pin in pins)
                {
                    if (values.Contains(pin) && !option.OneWire.Key.List.ContainsKey(pin))
                    {
                        // The labels are rewritten only when a pin is newly added. They apply to
                        // whichever of IO0 and IO11 the key list holds at that moment.
                        option.OneWire.Key.List[pin] = new BaseOption<PinType>(pin, true, ChipSeries.NY3PD);

                        Dictionary<PinType, string> dics = new Dictionary<PinType, string>();

                        dics[PinType.IO0] = "OKY1";

                        dics[PinType.IO11] = "OKY1+OKY2";

                        foreach (KeyValuePair<PinType, string> kvp in dics.Where(type => option.OneWire.Key.List.Contains(type.Key)))
                        {
                            option.OneWire.Key.List[kvp.Key].Text = kvp.Value;
                        }


                    }

                    if (!values.Contains(pin) && option.OneWire.Key.List.ContainsKey(pin))
                    {
                        option.OneWire.Key.List.Remove(pin);
                    }
                }

                // New entries are appended, so the list is sorted back into OneWireInput order.
                option.OneWire.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.OneWireInput));

                if (!values.Contains(option.OneWire.Key.Value))
                {
                    // Falls back to the first surviving candidate. Enabled already guarantees that
                    // values holds at least one pin.
                    option.OneWire.Key.Value = values[0];
                }


            }
            else
            {
                // With one-wire unavailable, its Value was already forced Off above, and the key
                // is parked on IO0.
                option.OneWire.Key.Value = PinType.IO0;
            }
        }

        /// <summary>
        /// 一線串接功能使用IO0
        /// </summary>
        public static void OPTION_OneWire_InputRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            // The key selector is editable only while one-wire is On.
            option.OneWire.Key.Enabled = option.OneWire.Value == SwitchType.On;

            // If the selected key pin cannot be fetched as an NY3Pin, neither that pin nor IO0 is
            // updated.
            if (!OptionFactory.TryGetPin(project.Pins, option.OneWire.Key.Value, out NY3Pin pin))
            {
                return;
            }

            // The IO mode rule runs first, so that pin.IO reflects the current claims before the
            // input sub-rules test for Input.
            PIN_IOModeRule(pin, option);

            if (pin.IO.Value == PinIoModeType.Input)
            {
                // PIN_TriggerFunctionRule runs before PIN_ResetOnOffRule because the reset rule
                // reads TriggerFunction.Value.
                PIN_TriggerModeRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_ResetOnOffRule(project, pin.PinType);
            }

            // Input is forced after the sub-rules, so those rules saw the mode the pin had before
            // this call.
            if (option.OneWire.Key.Enabled)
            {
                pin.IO.Value = PinIoModeType.Input;
            }

            // When the key is IO11, the other rules treat IO0 as part of the one-wire pair as
            // well. IO0 therefore gets the same rule pass and the same forcing to Input.
            if (option.OneWire.Key.Value == PinType.IO11)
            {
                if (OptionFactory.TryGetPin(project.Pins, PinType.IO0, out NY3Pin io0))
                {
                    PIN_IOModeRule(io0, option);
                    if (io0.IO.Value == PinIoModeType.Input)
                    {
                        PIN_TriggerModeRule(io0, option);
                        PIN_DebounceRule(io0, option);
                        PIN_TriggerFunctionRule(io0, option);
                        PIN_ResetOnOffRule(project, io0.PinType);
                    }

                    if (option.OneWire.Key.Enabled)
                    {
                        io0.IO.Value = PinIoModeType.Input;
                    }
                }
            }
        }

        #endregion OneWire Rule

        #region Motor Recover Rule

        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            // Power-on loop is meaningful only with power-on play, so it becomes read-only and Off
            // whenever PowerOnPlay is Off.
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.On;

            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.Off;
            }

        }

        /// <summary>
        /// 始動語中斷功能
        /// </summary>
        public static void OPTION_POPInterruptRule(NY3Option option)
        {
            // Follows the same pattern as PowerOnLoop: it depends on PowerOnPlay and is forced Off
            // without it.
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.On;

            if (!option.POPInterrupt.Enabled)
            {
                option.POPInterrupt.Value = SwitchType.Off;
            }
        }

        public static void OPTION_MotorRecoverRule(NY3Option option)
        {
            // The candidates for the motor recover sensor input come from their own factory list.
            PinType[] pins = OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.MotorRecover_SeneorInput);

            List<PinType> values = new List<PinType>(pins);

            // One-wire claims both its key pin and IO0, and SpecialSC claims its key pin. A claim
            // counts only while its feature is On.
            List<Tuple<PinType, SwitchType>> usedValues = new List<Tuple<PinType, SwitchType>>()
            {
                Tuple.Create(option.OneWire.Key.Value, option.OneWire.Value),

                Tuple.Create(PinType.IO0, option.OneWire.Value),

                Tuple.Create(option.SpecialSC.Key.Value, option.SpecialSC.Value)
            };

            foreach (var item in usedValues.Where(item => item.Item2 == SwitchType.On))
            {
                if (values.Contains(item.Item1))
                {
                    values.Remove(item.Item1);
                }
            }

            // Besides having a free pin, motor recover requires InternalFeedback to be Off.
            // OPTION_InternalFeedbackRule in turn disables feedback while MotorRecover is On.
            option.MotorRecover.Enabled = values.Count > 0 && option.InternalFeedback.Value == InternalFeedbackType.Off;

            if (option.MotorRecover.Enabled)
            {
                foreach (PinType pin in pins)
                {
                    if (values.Contains(pin) && !option.MotorRecover.InputPin.List.ContainsKey(pin))
                    {
                        option.MotorRecover.InputPin.List[pin] = new BaseOption<PinType>(pin, true, ChipSeries.NY3PD);
                    }

                    if (!values.Contains(pin) && option.MotorRecover.InputPin.List.ContainsKey(pin))
                    {
                        option.MotorRecover.InputPin.List.Remove(pin);
                    }
                }

                // The list is sorted by the full pin list rather than by the sensor input list.
                option.MotorRecover.InputPin.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins));

                if (!values.Contains(option.MotorRecover.InputPin.Value))
                {
                    // The first remaining candidate replaces an input pin that is no longer
                    // allowed. Count is at least 1 here because Enabled required it.
                    option.MotorRecover.InputPin.Value = values[0];
                }

            }
            else
            {
                // When motor recover is disabled it is switched Off. The input pin list keeps its
                // last contents.
                option.MotorRecover.Value = SwitchType.Off;
            }

        }

        public static void OPTION_MotorRecover_MotorOutputRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (OptionFactory.TryGetPin(project.Pins, option.MotorRecover.OutputPin.Value, out NY3Pin pin))
            {
                // The output pin selector is editable only while motor recover is On. The flag is
                // updated only when the output pin can be fetched.
                option.MotorRecover.OutputPin.Enabled = option.MotorRecover.Value == SwitchType.On;

                if (option.MotorRecover.OutputPin.Enabled)
                {
                    // The pin is forced to Output before the IO mode rule runs. That rule then
                    // locks its IO selector, because an active MotorRecover claims OutputPin.
                    pin.IO.Value = PinIoModeType.Output;
                }

                PIN_IOModeRule(pin, option);

                // The output type rule runs last so that it sees the final IO mode.
                PIN_OutputTypeRule(pin, project);
            }
        }

        /// <summary>
        /// Checks the pin type passed in, which need not be the selected input pin. Only the
        /// selected input pin is forced to Input.
        /// </summary>
        public static void OPTION_MotorRecover_SensorInputRule(QSpeechProject project, PinType type)
        {
            NY3Option option = (NY3Option)project.Option;
            if (OptionFactory.TryGetPin(project.Pins, type, out NY3Pin pin))
            {
                option.MotorRecover.InputPin.Enabled = option.MotorRecover.Value == SwitchType.On;

                PIN_IOModeRule(pin, option);

                if (pin.IO.Value == PinIoModeType.Input)
                {
                    PIN_TriggerModeRule(pin, option);
                    PIN_DebounceRule(pin, option);
                    // Unlike the one-wire and SpecialSC paths, this path also applies the input
                    // type rule to the sensor pin.
                    PIN_InputTypeRule(pin, option);
                    PIN_TriggerFunctionRule(pin, option);
                    // The pin is in Input mode here, so this disables the output type selector,
                    // and the fallback in PIN_OutputTypeRule resets its value.
                    PIN_OutputTypeRule(pin, project);
                }

                if (option.MotorRecover.InputPin.Enabled && option.MotorRecover.InputPin.Value == pin.PinType)
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }
        }



        public static void OPTION_MotorRecover_RecoverSignalRule(NY3Option option)
        {
            option.MotorRecover.Signal.Enabled = option.MotorRecover.Value == SwitchType.On;
            if (!option.MotorRecover.Signal.Enabled)
            {
                // The recover signal is reset to High2Low whenever motor recover is not On.
                option.MotorRecover.Signal.Value = RecoverSignalType.High2Low;
            }
        }

        #endregion Motor Recover Rule

        #region SC Rule

        /// <summary>
        /// 特殊SC
        /// </summary>
        public static void OPTION_SpecialSCRule(NY3Option option)
        {
            // The SC key candidates come from the SCInput list.
            PinType[] pins = OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.SCInput);

            var values = new List<PinType>(pins);

            // IO11 is withheld while InternalFeedback is OKY2EOS_LowPrecedence.
            // OPTION_InternalFeedbackRule drops that feedback type when SpecialSC is On with key
            // IO11, so the two features never share IO11.
            if (option.InternalFeedback.Value == InternalFeedbackType.OKY2EOS_LowPrecedence && values.Contains(PinType.IO11))
            {
                values.Remove(PinType.IO11);
            }

            // Under OKY2Only, IO11 is not offered as an SC key.
            if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Only && values.Contains(PinType.IO11))
            {
                values.Remove(PinType.IO11);
            }

            // Motor recover claims its input pin, and one-wire claims its key pin and IO0, but
            // only while they are On.
            List<Tuple<PinType, SwitchType>> usedValues = new List<Tuple<PinType, SwitchType>>()
            {
                Tuple.Create(option.MotorRecover.InputPin.Value, option.MotorRecover.Value),

                Tuple.Create(option.OneWire.Key.Value, option.OneWire.Value),

                Tuple.Create(PinType.IO0, option.OneWire.Value)
            };

            foreach (var item in usedValues.Where(item => item.Item2 == SwitchType.On))
            {
                if (values.Contains(item.Item1))
                {
                    values.Remove(item.Item1);
                }
            }

            option.SpecialSC.Enabled = values.Count > 0;

            if (option.SpecialSC.Enabled)
            {
                foreach (PinType pin in pins)
                {
                    if (values.Contains(pin) && !option.SpecialSC.Key.List.ContainsKey(pin))
                    {
                        option.SpecialSC.Key.List[pin] = new BaseOption<PinType>(pin, true, ChipSeries.NY3PD);
                    }

                    if (!values.Contains(pin) && option.SpecialSC.Key.List.ContainsKey(pin))
                    {
                        option.SpecialSC.Key.List.Remove(pin);
                    }
                }

                // The list is sorted by the full pin list, as the motor recover list is.
                option.SpecialSC.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PD, ItemType.Pins));

                if (!values.Contains(option.SpecialSC.Key.Value))
                {
                    // A key that is no longer allowed falls back to the first remaining candidate.
                    // Enabled guarantees that values is not empty.
                    option.SpecialSC.Key.Value = values[0];
                }
            }
            else
            {
                // SpecialSC is forced Off when no SC key pin is free.
                option.SpecialSC.Value = SwitchType.Off;
            }
        }


        public static void OPTION_SpecialSC_KeyRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            // The key selector is editable only while SpecialSC is On.
            option.SpecialSC.Key.Enabled = option.SpecialSC.Value == SwitchType.On;

            if (OptionFactory.TryGetPin(project.Pins, option.SpecialSC.Key.Value, out NY3Pin pin))
            {
                PIN_IOModeRule(pin, option);

                if (pin.IO.Value == PinIoModeType.Input)
                {
                    // Only the trigger mode and input type rules run for the SC key pin. Debounce,
                    // trigger function and reset are not touched here.
                    PIN_TriggerModeRule(pin, option);
                    PIN_InputTypeRule(pin, option);
                }

                if (option.SpecialSC.Key.Enabled)
                {
                    // The SC key pin is forced to Input after its sub-rules have run.
                    pin.IO.Value = PinIoModeType.Input;
                }
            }
        }

        #endregion SC Rule

        #region LVR

        public static void OPTION_LVRRule(NY3Option option)
        {
            // LVR can be changed only while PowerOnPlay is Off. With power-on play On it is locked
            // to On.
            option.LVR.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.LVR.Enabled)
            {
                option.LVR.Value = SwitchType.On;
            }
        }

        public static void OPTION_LVRVoltageRule(NY3Option option)
        {
            // Depends on the LVR value, so OPTION_LVRRule must run first. Without LVR the voltage
            // is reset to V2_8.
            option.LVRVoltage.Enabled = option.LVR.Value == SwitchType.On;
            if (!option.LVRVoltage.Enabled)
            {
                option.LVRVoltage.Value = VoltageType.V2_8;
            }
        }
        #endregion LVR

        #region Antinoise Rule

        /// <summary>
        /// 防彈跳功能
        /// </summary>
        public static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // Anti-noise starts out available only when InternalFeedback is Off.
            bool result = option.InternalFeedback.Value == InternalFeedbackType.Off;

            // Any pin with Debounce Off makes anti-noise unavailable. PIN_DebounceRule sets
            // Debounce Off on one-wire pins, so an active one-wire usually disables it. With no
            // pins, only the feedback check counts.
            foreach (KeyValuePair<PinType, NY3Pin> pinKvp in OptionFactory.GetPins<NY3Pin>(project.Pins))
            {
                if (pinKvp.Value.InputOption.Debounce.Value == DebounceType.Off)
                {
                    result = false;
                    break;
                }
            }


            option.AntiNoise.Enabled = result;
            if (!option.AntiNoise.Enabled)
            {
                // When anti-noise is unavailable it is forced Off.
                option.AntiNoise.Value = SwitchType.Off;
            }

        }

        #endregion Antinoise Rule

        #region InternalFeedback Rule

        public static void OPTION_InternalFeedbackRule(NY3Option option)
        {
            // Feedback can be chosen only while neither one-wire nor motor recover is On.
            option.InternalFeedback.Enabled = new SwitchType[] { option.OneWire.Value, option.MotorRecover.Value }.All(item => item != SwitchType.On);

            // The full set of feedback types, filtered below to those allowed in the current
            // state.
            InternalFeedbackType[] internalFeedbackTypes = OptionFactory.GetList<InternalFeedbackType>(ChipSeries.NY3PD, ItemType.InternlFeedback);

            List<InternalFeedbackType> values = new List<InternalFeedbackType>(internalFeedbackTypes);

            // Mirrors the SpecialSC rule: with the SC key on IO11, the feedback type that needs
            // IO11 is withdrawn.
            if (option.SpecialSC.Value == SwitchType.On && option.SpecialSC.Key.Value == PinType.IO11)
            {
                values.Remove(InternalFeedbackType.OKY2EOS_LowPrecedence);
            }

            // Under OKY2Only both OKY1EOS_HighPrecedence and OKY2EOS_LowPrecedence are withdrawn.
            if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Only)
            {
                values.Remove(InternalFeedbackType.OKY1EOS_HighPrecedence);
                values.Remove(InternalFeedbackType.OKY2EOS_LowPrecedence);
            }

            // Removes list entries that are no longer allowed, including those whose object
            // already exists.
            for (int i = internalFeedbackTypes.Length - 1; i >= 0; i--)
            {
                if (!values.Contains(internalFeedbackTypes[i]) && option.InternalFeedback.List.ContainsKey(internalFeedbackTypes[i]))
                {
                    option.InternalFeedback.List.Remove(internalFeedbackTypes[i]);
                }
            }

            // Allowed types missing from the list are appended in factory order. Existing entries
            // keep their objects.
            foreach (InternalFeedbackType type in internalFeedbackTypes.Where(item => values.Contains(item) && !option.InternalFeedback.List.ContainsKey(item)))
            {
                option.InternalFeedback.List[type] = new BaseOption<InternalFeedbackType>(type, true, ChipSeries.NY3PD);
            }

            // The value falls back to Off when it is not offered or when the feature is disabled.
            // For example, with OneWire On, Enabled is false and Value becomes Off even if the
            // list still holds it.
            if (!(option.InternalFeedback.List.ContainsKey(option.InternalFeedback.Value) && option.InternalFeedback.Enabled))
            {
                option.InternalFeedback.Value = InternalFeedbackType.Off;
            }

        }
        #endregion InternalFeedback Rule

        #region OKY1 Sentence Rule

        public static void OPTION_OKY1Sentence(NY3Option option)//OKY1Sentence
        {
            // With one-wire Off the labels are "64" and "128", and with it On they are "32" and
            // "62". These match the DEFAULT table limits set in SENTENCE_MaxSentenceCountRule for
            // the same two sentence modes.
            Dictionary<OKYSentenceType, string> dics = option.OneWire.Value != SwitchType.On ? new Dictionary<OKYSentenceType, string>()
            {
                [OKYSentenceType.OKY1Only] = "64",
                [OKYSentenceType.OKY2Only] = "128"
            } : new Dictionary<OKYSentenceType, string>()
            {
                [OKYSentenceType.OKY1Only] = "32",
                [OKYSentenceType.OKY2Only] = "62"
            };

            // Only labels whose type is present in the OKY1Sentence list are written.
            foreach (KeyValuePair<OKYSentenceType, string> kvp in dics.Where(type => option.OKY1Sentence.List.Contains(type.Key)))
            {
                option.OKY1Sentence.List[kvp.Key].Text = kvp.Value;
            }
        }

        #endregion OKY1 Sentence Rule

        #region Option-Pin Rule

        #region IO Mode Rule

        public static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            // Each tuple pairs a feature switch with the pin it occupies. The pin's IO mode is
            // locked while any active feature uses it.
            List<Tuple<SwitchType, PinType>> usedPins = new List<Tuple<SwitchType, PinType>>()
            {
                Tuple.Create(option.MotorRecover.Value, option.MotorRecover.OutputPin.Value),

                Tuple.Create(option.MotorRecover.Value, option.MotorRecover.InputPin.Value),

                Tuple.Create(option.SpecialSC.Value, option.SpecialSC.Key.Value),

                Tuple.Create(option.PauseResume.Value, PinType.IO0),

                Tuple.Create(option.TableRandom.Value, PinType.IO0),

                Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value)
            };

            // Example: with PauseResume On, IO0 matches the fourth tuple, so enabled is false.
            bool enabled = usedPins
                .All(item => item.Item1 != SwitchType.On || item.Item2 != pin.PinType);

            if (enabled)
            {
                // Each pin maps to the feedback types that route through it. A pin is also locked
                // while one of its types is selected. IO11 is additionally locked under OKY2Only.
                Dictionary<PinType, InternalFeedbackType[]> info = new Dictionary<PinType, InternalFeedbackType[]>()
                {
                    [PinType.IO0] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_LowPrecedence, InternalFeedbackType.OKY1EOS_HighPrecedence },

                    [PinType.IO11] = new InternalFeedbackType[] { InternalFeedbackType.OKY2EOS_LowPrecedence },

                    [PinType.IO2] = new InternalFeedbackType[] { InternalFeedbackType.Disable_Standby_Mode_EOS }
                };

                enabled = info.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value)) &&
                    (pin.PinType != PinType.IO11 || option.OKY1Sentence.Value != OKYSentenceType.OKY2Only);
            }

            // IO0 is also locked when OneWire.CheckKey(On, IO11) holds, because IO0 belongs to the
            // one-wire pair when the key is IO11.
            if (enabled && pin.PinType == PinType.IO0)
            {
                enabled = !option.OneWire.CheckKey(SwitchType.On, PinType.IO11);
            }

            pin.IO.Enabled = enabled;

            // Under OKY2Only, IO11 is forced to Output, unless MotorRecover.CheckInputKey(On,
            // IO11) holds. The Enabled flag set above is independent of this forcing.
            if (pin.PinType == PinType.IO11 && option.OKY1Sentence.Value == OKYSentenceType.OKY2Only && !option.MotorRecover.CheckInputKey(SwitchType.On, PinType.IO11))
            {
                pin.IO.Value = PinIoModeType.Output;
            }
        }

        #endregion IO Mode Rule

        #region Output Type Rule

        /// <summary>
        /// 輸出訊號類型
        /// </summary>
        public static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            // The output type selector is editable only on Output pins.
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.Output;

            // Only the Enabled flags of the entries change, not the dictionary itself, so it is
            // safe to iterate over Keys.
            foreach (var type in pin.OutputOption.OutputType.List.Keys)
            {
                if (type == PinOutputType.DEFAULT)
                {
                    // DEFAULT is unavailable on IO0 of an OTP chip and on the active motor recover
                    // output pin.
                    pin.OutputOption.OutputType.List[type].Enabled = (!project.Chip.IsOTP || pin.PinType != PinType.IO0) &&
                        (option.MotorRecover.Value != SwitchType.On || option.MotorRecover.OutputPin.Value != pin.PinType);
                }
                else if (type == PinOutputType.OTP)
                {
                    // OTP is unavailable only on IO0 of an OTP chip.
                    pin.OutputOption.OutputType.List[type].Enabled = !project.Chip.IsOTP || pin.PinType != PinType.IO0;
                }
                else if (new PinOutputType[] { PinOutputType.OTP, PinOutputType.QIO }.All(key => key != type))
                {
                    pin.OutputOption.OutputType.List[type].Enabled = option.MotorRecover.Value != SwitchType.On || option.MotorRecover.OutputPin.Value != pin.PinType;
                }
            }

            // A fallback is chosen when the selector is locked or the current type has just been
            // disabled.
            if (!pin.OutputOption.OutputType.Enabled || !pin.OutputOption.OutputType.List[pin.OutputOption.OutputType.Value].Enabled)
            {
                if (pin.PinType == PinType.IO0)
                {
                    // IO0 falls back to DEFAULT while it carries PauseResume, TableRandom,
                    // one-wire or an OKY1 end-of-sentence feedback, and to QIO otherwise.
                    if (new SwitchType[] { option.PauseResume.Value, option.TableRandom.Value, option.OneWire.Value }.Any(item => item == SwitchType.On) ||
                        new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_LowPrecedence, InternalFeedbackType.OKY1EOS_HighPrecedence }.Any(type => type == option.InternalFeedback.Value))
                    {
                        pin.OutputOption.OutputType.Value = PinOutputType.DEFAULT;
                    }
                    else
                    {
                        pin.OutputOption.OutputType.Value = PinOutputType.QIO;
                    }
                }
                else
                {
                    // Example: with MotorRecover On and output pin IO2, DEFAULT is disabled on
                    // IO2, so IO2 falls back to QIO. Pins outside motor recover get DEFAULT.
                    if (option.MotorRecover.Value == SwitchType.On && new PinType[] { option.MotorRecover.OutputPin.Value, option.MotorRecover.InputPin.Value }.Any(key => key == pin.PinType))
                    {
                        pin.OutputOption.OutputType.Value = PinOutputType.QIO;
                    }
                    else
                    {
                        pin.OutputOption.OutputType.Value = PinOutputType.DEFAULT;
                    }
                }
            }
        }

            #endregion Output Type Rule

        #region Input Type Rule

        /// <summary>
        /// 輸入訊號類型
        /// </summary>
        public static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            // Input type is editable only on Input pins that are not used as motor recover input,
            // SC key or TableRandom's IO0.
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType>>()
            {
                Tuple.Create(option.MotorRecover.Value, option.MotorRecover.InputPin.Value),

                Tuple.Create(option.SpecialSC.Value, option.SpecialSC.Key.Value),

                Tuple.Create(option.TableRandom.Value, PinType.IO0)
            }.All(item => item.Item1 != SwitchType.On || item.Item2 != pin.PinType);

            if (!pin.InputOption.InputType.Enabled)
            {
                // A locked input type is reset to NORMAL.
                pin.InputOption.InputType.Value = PinInputType.NORMAL;
            }
        }

        #endregion Input Type Rule

        #region Sink Current Rule

        public static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            //IO0
            if (pin.PinType == PinType.IO0)
            {
                // On IO0, sink current applies to the QIO and MP3 output type variants listed
                // here.
                bool enabled = pin.OutputOption.OutputType.Value == PinOutputType.OTP_QIO ||
                        pin.OutputOption.OutputType.Value == PinOutputType.QIO ||
                        pin.OutputOption.OutputType.Value == PinOutputType.QIOLF ||
                        pin.OutputOption.OutputType.Value == PinOutputType.MP3 ||
                        pin.OutputOption.OutputType.Value == PinOutputType.MP3_COM ||
                        pin.OutputOption.OutputType.Value == PinOutputType.MP3_LF;

                // The non-short-circuit '&' evaluates both operands, and the result equals '&&'
                // for these booleans.
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output & enabled;
            }

            //IO2.IO11
            if (pin.PinType == PinType.IO11 || pin.PinType == PinType.IO2)
            {
                // On IO2 and IO11, only OTP_QIO and QIO allow sink current.
                bool enabled = pin.OutputOption.OutputType.Value == PinOutputType.OTP_QIO ||
                        pin.OutputOption.OutputType.Value == PinOutputType.QIO;
                pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output & enabled;
            }

            // For other pin types Enabled is not recomputed here, but a false flag still resets
            // the value to None.
            if (!pin.OutputOption.SinkCurrent.Enabled)
            {
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType.None;
            }

        }

        #endregion Sink Current Rule

        #region Input Extra

        public static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerFunciton> function = pin.InputOption.TriggerFunction;

            if (pin.IO.Value == PinIoModeType.Input)
            {
                // One-wire occupies only IO0 when its key is IO0, and otherwise both IO0 and the
                // key pin. TableRandom always occupies IO0.
                List<Tuple<SwitchType, PinType[]>> list = new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),

                    Tuple.Create(option.TableRandom.Value, new PinType[] { PinType.IO0 }),

                    Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
                };

                // The trigger function is editable on an Input pin unless an active feature in the
                // list occupies it.
                function.Enabled = list.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

            }
            else
            {
                function.Enabled = false;
            }

            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                List<Tuple<SwitchType, PinType[]>> list = new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.TableRandom.Value, new PinType[] { PinType.IO0 })
                };

                // Locked pins get PREFX for TableRandom's IO0 and PREFX_TRIGGER_SIGNAL_ONLY
                // otherwise. PIN_ResetOnOffRule enables reset only for the latter.
                pin.InputOption.TriggerFunction.Value = list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)) ?
                    PinTriggerFunciton.PREFX : PinTriggerFunciton.PREFX_TRIGGER_SIGNAL_ONLY;
            }
        }

        public static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<DebounceType> debounce = pin.InputOption.Debounce;

            if (pin.IO.Value == PinIoModeType.Input)
            {
                // Debounce is locked on the motor recover input pin and on the one-wire pins.
                List<Tuple<SwitchType, PinType[]>> list = new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),

                    Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
                };

                debounce.Enabled = list.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));


            }
            else
            {
                debounce.Enabled = false;
            }

            if (!pin.InputOption.Debounce.Enabled)
            {
                List<Tuple<SwitchType, PinType[]>> list = new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
                };

                // A locked one-wire pin gets Debounce Off, and every other locked pin gets On.
                // OPTION_AntiNoiseDebounceRule reads these values.
                pin.InputOption.Debounce.Value = list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)) ? DebounceType.Off : DebounceType.On;
            }
        }

        public static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            // The order matters: RI reads UH.Value, so UH must be settled first.
            PIN_TriggerModeRule_EL(pin, option);

            PIN_TriggerModeRule_UH(pin, option);

            PIN_TriggerModeRule_RI(pin, option);
        }

        public static void PIN_TriggerModeRule_EL(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode1> el = pin.InputOption.TriggerMode.EL;

            el.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>()
            {
                // Motor recover locks EL on its input pin and always on IO2, whichever input pin
                // is selected.
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value, PinType.IO2 }),

                Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value }),
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));


            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                // A locked EL setting is reset to EL.
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.EL;
            }
        }

        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode2> uh = pin.InputOption.TriggerMode.UH;

            uh.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>()
            {
                // UH is locked on pins used by motor recover, the SC key, PauseResume's IO0 and
                // one-wire.
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),

                Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),

                Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0 }),

                Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

            if (uh.Enabled)
            {
                // Also locked while a feedback type routed through the pin is selected. IO0 is
                // tied to OKY1EOS_LowPrecedence, OKY2EOS_LowPrecedence and
                // Disable_Standby_Mode_EOS, and IO11 to OKY1EOS_HighPrecedence.
                Dictionary<PinType, InternalFeedbackType[]> info = new Dictionary<PinType, InternalFeedbackType[]>()
                {
                    [PinType.IO0] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_LowPrecedence, InternalFeedbackType.OKY2EOS_LowPrecedence, InternalFeedbackType.Disable_Standby_Mode_EOS },

                    [PinType.IO11] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_HighPrecedence },
                };

                uh.Enabled = info.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value));
            }

            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                // A locked UH setting is reset to UH. OPTION_ToggleOnOffRule counts a pin as free
                // only with UH and RI at these defaults.
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.UH;
            }
        }

        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode3> ri = pin.InputOption.TriggerMode.RI;

            // RI is locked by the same claims as UH, and also whenever UH is set to SH.
            ri.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>()
            {
                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value }),

                Tuple.Create(option.SpecialSC.Value, new PinType[] { option.SpecialSC.Key.Value }),

                Tuple.Create(option.PauseResume.Value, new PinType[] { PinType.IO0 }),

                Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType)) && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.SH;

            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                // Example: with UH set to SH, a locked RI becomes UH, and otherwise RI.
                pin.InputOption.TriggerMode.RI.Value = pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.SH ?
                    PinTriggerMode3.UH : PinTriggerMode3.RI;
            }
        }

        /// <summary>
        /// OKY1 Only & OKY2 Only & OKY1 / OKY2
        /// </summary>
        public static void PIN_ResetOnOffRule(QSpeechProject project, PinType pinType)
        {
            // Reset on/off exists only for IO0 and IO11. Every other pin type returns immediately.
            if (new PinType[] { PinType.IO0, PinType.IO11 }.All(type => type != pinType))
            {
                return;
            }

            NY3Option option = project.Option as NY3Option;

            if (!OptionFactory.TryGetPin(project.Pins, pinType, out NY3Pin pin))
            {
                return;
            }

            // Reset is blocked while the QIO pins are outputs. IO2 must be Output. For IO0, IO11
            // must be Output too, unless it is the motor recover input. For IO11, IO0 must be
            // Output too. The indexers expect IO2, IO0 and IO11 in project.Pins.
            bool qioEnabled = ((NY3Pin)project.Pins[PinType.IO2]).IO.Value == PinIoModeType.Output;

            if (pin.PinType == PinType.IO0 && !option.MotorRecover.CheckInputKey(SwitchType.On, PinType.IO11))
            {
                qioEnabled = qioEnabled && ((NY3Pin)project.Pins[PinType.IO11]).IO.Value == PinIoModeType.Output;
            }

            if (pin.PinType == PinType.IO11)
            {
                qioEnabled = qioEnabled && ((NY3Pin)project.Pins[PinType.IO0]).IO.Value == PinIoModeType.Output;
            }

            ListRuleOption_Pin<OKYResetSwitch> reset = pin.InputOption.Reset;

            // Example: IO0 as Input with IO2 Output and IO11 Input gives qioEnabled false. Reset
            // is then editable if the trigger function is PREFX_TRIGGER_SIGNAL_ONLY and neither
            // one-wire nor motor recover occupies IO0.
            reset.Enabled = pin.IO.Value == PinIoModeType.Input && !qioEnabled && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.PREFX_TRIGGER_SIGNAL_ONLY && new List<Tuple<SwitchType, PinType[]>>()
            {
                Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value }),

                Tuple.Create(option.MotorRecover.Value, new PinType[] { option.MotorRecover.InputPin.Value })
            }.All(item => item.Item1 != SwitchType.On || item.Item2.All(type => type != pin.PinType));

            if (!pin.InputOption.Reset.Enabled)
            {
                List<Tuple<SwitchType, PinType[]>> list = new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.OneWire.Value, option.OneWire.Key.Value == PinType.IO0 ? new PinType[] { option.OneWire.Key.Value } : new PinType[] { PinType.IO0, option.OneWire.Key.Value })
                };

                // A locked reset is Off on one-wire pins and On elsewhere.
                pin.InputOption.Reset.Value = list.Any(item => item.Item1 == SwitchType.On && item.Item2.Any(type => type == pin.PinType)) ?
                    OKYResetSwitch.Off : OKYResetSwitch.On;
            }
        }

        #endregion Input Extra

        #endregion Option-Pin Rule

        #region Sentnece Rule


        public static void SENTENCE_POP_RangeRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            // The power-on sentence range is usable only with power-on play On.
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.On;
            // Reads IO11's range flag, so SENTENCE_PIN_RangeRule must have run for IO11 first.
            bool oky2Enabled = project.Pins[PinType.IO11].Range.Enabled;
            // The positive 63 makes SENTENCE_RangeRule evaluate the sentence type selector for the
            // power-on range.
            SENTENCE_RangeRule(option, project.Sentences.POPSentence, project.Sentences, oky2Enabled, 63);
        }

        public static void SENTENCE_PIN_RangeRule(PinType type, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            if (!OptionFactory.TryGetPin(project.Pins, type, out NY3Pin pin))
                return;

            // A pin used as the active motor recover input never gets a sentence range.
            bool enabled = !option.MotorRecover.CheckInputKey(SwitchType.On, pin.PinType);
            // A range is usable on Input pins, and on output pins whose selected feedback type is
            // routed through them.
            pin.Range.Enabled = (pin.IO.Value == PinIoModeType.Input || new Dictionary<PinType, InternalFeedbackType[]>()
            {
                [PinType.IO0] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_LowPrecedence, InternalFeedbackType.OKY2EOS_LowPrecedence, InternalFeedbackType.Disable_Standby_Mode_EOS },
                [PinType.IO11] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_HighPrecedence },

            }.Any(item => item.Key == pin.PinType && item.Value.Any(value => value == option.InternalFeedback.Value))) && enabled;



            //IO11
            bool oky2Enabled = project.Pins[PinType.IO11].Range.Enabled;
            // GetNumberOfOKY2Table returns 61 for IO2 and 0 for every other pin. For IO0 and IO11
            // only the final clamp in SENTENCE_RangeRule runs. For IO11, oky2Enabled is the flag
            // set just above.
            SENTENCE_RangeRule(option, pin.Range, project.Sentences, oky2Enabled, GetNumberOfOKY2Table(pin.PinType));
        }

        private static void SENTENCE_RangeRule(NY3Option option, RuleOption_SentenceRange<int> range, Option_Sentence sentence, bool oky2Enabled, int indexOfOKY2)
        {

            // A non-positive indexOfOKY2 skips the sentence type logic entirely.
            if (indexOfOKY2 > 0)
            {
                // IO0 and IO11 share the voice area when the one-wire key is IO11, which is why
                // the SPECIAL sentence count is doubled in that case.
                int count = sentence[StepTableType.SPECIAL].SentenceCount;
                //IO0與IO11共用語音面積
                if (option.OneWire.Value == SwitchType.On && option.OneWire.Key.Value == PinType.IO11)
                {
                    count *= 2;
                }
                // With one-wire On, the comparison becomes count > count, which is false, so the
                // count never blocks. With it Off, for example indexOfOKY2 61, 70 SPECIAL
                // sentences and IO11's range enabled give 70 > 61, and the selector is locked.
                range.SentenceType.Enabled = range.Enabled && option.OKY1Sentence.Value == OKYSentenceType.OKY1Only && (!oky2Enabled || !(count > (option.OneWire.Value == SwitchType.On ? count : indexOfOKY2)));

                if (!range.SentenceType.Enabled)
                {
                    // Under OKY2Only, a locked selector points at DEFAULT.
                    if (option.OKY1Sentence.Value == OKYSentenceType.OKY2Only)
                    {
                        range.SentenceType.Value = StepTableType.DEFAULT;
                    }
                    else if (oky2Enabled)
                    {
                        // When too many SPECIAL sentences lock the selector, it is pinned to
                        // SPECIAL. In every other locked case its value stays as it is.
                        if (count > (option.OneWire.Value == SwitchType.On ? count : indexOfOKY2))
                        {
                            range.SentenceType.Value = StepTableType.SPECIAL;
                        }
                    }
                }
            }

            // A selection past the end of the chosen table becomes -1. For example, value 5 with 5
            // sentences gives -1, and an empty table turns every non-negative value into -1.
            if (range.Value >= sentence[range.SentenceType.Value].SentenceCount)
            {
                range.Value = -1;
            }
        }

        public static void SENTENCE_MaxSentenceCountRule(QSpeechProject project)//maxSentenceCount
        {
            NY3Option option = project.Option as NY3Option;
            if (option.OneWire.Value == SwitchType.On)
            {
                // With one-wire On, DEFAULT holds 32 sentences in OKY1Only mode and 62 otherwise.
                project.Sentences[StepTableType.DEFAULT].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType.OKY1Only ? 32 : 62;
                // Example: with one-wire On and key IO11, SPECIAL holds 30 in OKY1Only mode, or 60
                // with any other key. Outside OKY1Only mode it holds 0.
                project.Sentences[StepTableType.SPECIAL].MaxSentenceCount = option.OneWire.Key.Value == PinType.IO11 ?
                    option.OKY1Sentence.Value == OKYSentenceType.OKY1Only ? 30 : 0 : option.OKY1Sentence.Value == OKYSentenceType.OKY1Only ? 60 : 0;
            }
            else
            {
                // Without one-wire, DEFAULT holds 64 or 128, and SPECIAL holds 64 in OKY1Only mode
                // and 0 otherwise.
                project.Sentences[StepTableType.DEFAULT].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType.OKY1Only ? 64 : 128;
                project.Sentences[StepTableType.SPECIAL].MaxSentenceCount = option.OKY1Sentence.Value == OKYSentenceType.OKY1Only ? 64 : 0;
            }
        }

        public static int GetNumberOfOKY1Table(PinType pin)
        {
            // Returns 125 for IO2 and 0 for every other pin.
            if (pin != PinType.IO2)
                return 0;

            return 125;
        }

        public static int GetNumberOfOKY2Table(PinType pin)
        {
            // Returns 61 for IO2 and 0 for every other pin. SENTENCE_PIN_RangeRule uses it as the
            // threshold in SENTENCE_RangeRule.
            if (pin != PinType.IO2)
                return 0;

            return 61;
        }

        public static void OKYStepTableRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            // Indexed directly below, so the dictionary must contain IO0, IO2 and IO11, or the
            // indexer throws KeyNotFoundException.
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            // DEFAULT is in use when IO0 is an input, when a feedback type routed through IO0 is
            // selected, when IO2's range selects DEFAULT, or when the enabled power-on sentence
            // does.
            project.Sentences[StepTableType.DEFAULT].Enabled = pins[PinType.IO0].IO.Value == PinIoModeType.Input
                || new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_LowPrecedence, InternalFeedbackType.OKY2EOS_LowPrecedence, InternalFeedbackType.Disable_Standby_Mode_EOS }.Any(type => type == option.InternalFeedback.Value)
                || new PinType[] { PinType.IO2 }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.DEFAULT) ||
                (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.DEFAULT);

            // IO11 uses SPECIAL directly only as an input in OKY1Only mode that is not the motor
            // recover input.
            bool first = pins[PinType.IO11].IO.Value == PinIoModeType.Input && option.OKY1Sentence.Value == OKYSentenceType.OKY1Only && !option.MotorRecover.CheckInputKey(SwitchType.On, PinType.IO11);
            // SPECIAL is also in use for OKY1EOS_HighPrecedence feedback, or when IO2's range or
            // the power-on sentence selects it.
            project.Sentences[StepTableType.SPECIAL].Enabled = first ||
                new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_HighPrecedence }.Any(type => type == option.InternalFeedback.Value)
                || new PinType[] { PinType.IO2 }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.SPECIAL) ||
                (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.SPECIAL);
        }

        private static bool IsSecondQIO(NY3Step step)
        {
            // Checks only the IO2 output signal of the step, using GlobalRule_NY3B.IsQIO2.
            return GlobalRule_NY3B.IsQIO2(step.OutputSignal[PinType.IO2].Value);
        }

        private static bool IsSecondQIO(Option_Sentence sentences)
        {
            // True if any step in any table meets the IO2 check. The search stops at the first
            // hit.
            return sentences.Items.SelectMany(kvp => kvp.Value).Any(IsSecondQIO);
        }

        public static QIoType GetQIOType(QSpeechProject project)
        {
            // Maps that search result to Type2 or None.
            return IsSecondQIO(project.Sentences) ? QIoType.Type2 : QIoType.None;
        }

        public static void OutputSignalRule(ChipSeries series, Option_Sentence sentence, NY3Option option, NY3Pin pin)
        {
            bool enabled;

            // Output pins can always carry step output signals.
            if (pin.IO.Value == PinIoModeType.Output)
            {
                enabled = true;
            }
            else
            {
                // An input pin carries signals only while a feedback type routed through it is
                // selected. The mapping matches the one in PIN_IOModeRule.
                Dictionary<PinType, InternalFeedbackType[]> info = new Dictionary<PinType, InternalFeedbackType[]>()
                {
                    [PinType.IO0] = new InternalFeedbackType[] { InternalFeedbackType.OKY1EOS_HighPrecedence, InternalFeedbackType.OKY1EOS_LowPrecedence },

                    [PinType.IO11] = new InternalFeedbackType[] { InternalFeedbackType.OKY2EOS_LowPrecedence },

                    [PinType.IO2] = new InternalFeedbackType[] { InternalFeedbackType.Disable_Standby_Mode_EOS }
                };

                enabled = info.Any(item => item.Key == pin.PinType && item.Value.Any(type => type == option.InternalFeedback.Value));
            }

            // Stored on the pin so that STEP_OutputSignalRule can read it for each step.
            pin.OutputSignalEnabled = enabled;





            // Every step in every table is refreshed. IO11 uses the first signal-list variant, and
            // all other pins the second.
            foreach (NY3Step step in sentence.Items.Keys.SelectMany(table => sentence[table]))
            {
                if (pin.PinType == PinType.IO11)
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_1(series, step, pin);
                }
                else
                {
                    GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pin);
                }

                GlobalRule_NY3B.ModifyOutputSignal(step, pin.PinType);

                // Runs after the list and value have been adjusted, so a disabled signal ends at
                // None.
                STEP_OutputSignalRule(step, pin, option);
            }

        }


        public static void STEP_OutputSignalRule(NY3Step step, NY3Pin pin, NY3Option option)
        {
            step.OutputSignal[pin.PinType].Enabled = pin.OutputSignalEnabled;

            // Steps whose section is a virtual path never carry an output signal. The early return
            // leaves their stored value as it is.
            if (step.Section.Value != null && step.Section.Value.IsVirtualPath)
            {
                step.OutputSignal[pin.PinType].Enabled = false;
                return;
            }

            if (!step.OutputSignal[pin.PinType].Enabled)
            {
                // A disabled signal is cleared to None.
                step.OutputSignal[pin.PinType].Value = StepOutputSignalType.None;
            }

        }

        public static void ResetRangeList(PinType pinType, RuleOption_SentenceRange<int> range, int index, int sentenceCount, int maxSentenceCount)
        {
            //ExtensionList
            if (!((range.SentenceType.Value == StepTableType.DEFAULT && index > 64 && sentenceCount >= index + 1) || (range.SentenceType.Value == StepTableType.SPECIAL && sentenceCount >= index + 1))
                     || new PinType[] { PinType.IO0, PinType.IO11 }.Any(type => type == pinType))
            {
                // Adds every index below both limits. For example, max 64 and 10 sentences give 0
                // through 9.
                for (int i = 0; i < maxSentenceCount && i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }

                // Walks backwards so that RemoveAt does not shift entries not yet checked.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= maxSentenceCount || range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // An invalid selection becomes the last index when the range is disabled, or -1
                // when it is enabled. An empty list gives -1 in both cases.
                if (!range.SentenceList.Contains(range.Value))
                {
                    if (!range.Enabled)
                    {
                        range.Value = range.SentenceList.Count - 1;
                    }
                    else
                    {
                        range.Value = -1;
                    }
                }
            }
            else
            {
                // In this branch the list collapses to exactly one entry, the index.
                if (!range.SentenceList.Contains(index))
                {
                    range.SentenceList.Add(index);
                }

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // The value is pinned to index unless both the range and its sentence type
                // selector are editable.
                if (!(range.Enabled && range.SentenceType.Enabled))
                {
                    range.Value = index;
                }
            }
        }

        public static void ResetRangeList_OKY1(QSpeechProject project)
        {
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO0, out NY3Pin pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;



            // The DEFAULT table's sentence count is passed in, and its MaxSentenceCount serves as
            // both index and limit. IO0 always takes the list branch, which ignores index.
            int count = project.Sentences[StepTableType.DEFAULT].SentenceCollection.Count;

            ResetRangeList(
                PinType.IO0, range,
                project.Sentences[StepTableType.DEFAULT].MaxSentenceCount,
                count,
                project.Sentences[StepTableType.DEFAULT].MaxSentenceCount);
        }

        public static void ResetRangeList_IO2(QSpeechProject project)
        {
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO2, out NY3Pin pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;
            // Uses whichever table IO2's range currently selects.
            int count = project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
            // Example: max 64 gives index 61. With 62 or more SPECIAL sentences the list collapses
            // to 61. Below max 64 the index equals the count, so the single-entry test fails and
            // the list branch runs.
            int index = project.Sentences[range.SentenceType.Value].MaxSentenceCount < 64 ? count : project.Sentences[range.SentenceType.Value].MaxSentenceCount - 3;

            ResetRangeList(
                PinType.IO2, range,
                index,
                count,
                project.Sentences[range.SentenceType.Value].MaxSentenceCount
                );
        }

        public static void ResetRangeList_OKY2(QSpeechProject project)
        {
            if (!OptionFactory.TryGetPin(project.Pins, PinType.IO11, out NY3Pin pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;

            // Uses the SPECIAL table. IO11 always takes the list branch.
            int count = project.Sentences[StepTableType.SPECIAL].SentenceCollection.Count;


            ResetRangeList(
                PinType.IO11, range,
                project.Sentences[StepTableType.SPECIAL].MaxSentenceCount,
                count,
                project.Sentences[StepTableType.SPECIAL].MaxSentenceCount
                );
        }

        public static void ResetRangeList_POP(QSpeechProject project)
        {
            RuleOption_SentenceRange<int> range = project.Sentences.POPSentence;
            int count = project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
            // Example: DEFAULT with max 128 and 128 sentences gives index 127, which is above 64,
            // so the list collapses to 127. With max 64, index 63 is not above 64, so DEFAULT
            // keeps the full list.
            int index = project.Sentences[range.SentenceType.Value].MaxSentenceCount < 64 ? count : project.Sentences[range.SentenceType.Value].MaxSentenceCount - 1;
            ResetRangeList(
                PinType.None,
                range,
                index,
                count,
                project.Sentences[range.SentenceType.Value].MaxSentenceCount
                );
        }

        #endregion

        #region Encode Rule

        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed, QIoType qio = QIoType.None, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            // Holding the section lock keeps the data update, QIO type, reload and play speed
            // change together as one step for other code that locks the same section.
            lock (section)
            {
                // The casts require result.Info to be an IAudioSource and its Format to be a
                // SpeechAudioFormatInfo, or an InvalidCastException is thrown.
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(),
                    ((IAudioSource)result.Info).FileType, ((SpeechAudioFormatInfo)result.Info.Format).SamplesPerSecond, result.AlignmentAddressCount);


                section.QIO = qio;

                // Reloads the section using the last write time of its file.
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                // Play speed is recalculated only when the caller asks for it and the reloaded
                // sample rate is positive.
                if (section.SampleRate > 0 & isChangePlaySpeed)
                {
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3PD, section.SampleRate);
                }
            }

            // Runs after the lock is released. The ROM size helper takes the section lock again.
            CalculateRomSize(project, section);

            // Steps that use this section have their output signal lists rebuilt for the new data.
            ModifyStepOutputSignal(project, section);
        }

        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                // Voice ROM size must be updated before the total that includes it.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            // Supplies the chip series and the project's NY3 pins to the overload below.
            ModifyStepOutputSignal(project.Sentences, section, project.Chip.ICSeries, OptionFactory.GetPins<NY3Pin>(project.Pins));
        }

        /// <summary>
        /// Locks are taken in a fixed order: table, then step, then step.Section, then the section
        /// value, then each signal list.
        /// </summary>
        internal static void ModifyStepOutputSignal(Option_Sentence sentences, NY3Section section, ChipSeries series, Dictionary<PinType, NY3Pin> pins)
        {
            foreach (StepTableType table in sentences.Items.Keys)
            {
                lock (sentences[table])
                {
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
                                        // Only steps that point at the given section are updated.
                                        if (step.Section.Value == section)
                                        {
                                            foreach (PinType type in step.OutputSignal.Keys)
                                            {
                                                lock (step.OutputSignal[type].List)
                                                {
                                                    // Uses the same variant choice as OutputSignalRule.
                                                    // pins[type] requires every pin key of the step's
                                                    // output signals to be in the pin dictionary.
                                                    if (type == PinType.IO11)
                                                    {
                                                        GlobalRule_NY3B.ModifyOutputSignalList_1(series, step, pins[type]);
                                                    }
                                                    else
                                                    {
                                                        GlobalRule_NY3B.ModifyOutputSignalList_2(series, step, pins[type]);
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
        #endregion



        #region Sentence Rule
        public static void SentenceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            // Unlike the other rules, this one does nothing when the option is not an NY3Option.
            if (option != null)
            {
                // The sentence editor is available with power-on play On or with at least one
                // Input pin.
                project.Sentences.Enabled = new SwitchType[] { option.PowerOnPlay.Value }.Any(item => item == SwitchType.On) ||
                    project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
            }
        }
        #endregion

    }

}
