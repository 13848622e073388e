/*
 * Keeps the settings of an NY3PE speech project consistent: option rules, pin rules,
 * sentence-range rules, encode follow-up and project-wide table rules. Nearly every rule reads the
 * current NY3Option and pin values, sets a control's Enabled flag, and forces a fixed fallback
 * value when it disables that control. The rules feed each other through that shared project
 * state. For example, the OneWire and InternalFeedback choices lock pin IO and trigger settings,
 * and pin IO modes in turn decide sentence ranges and which step tables are active. After an
 * encode, section data is refreshed first, then ROM sizes are recalculated, then step output
 * signals are rewritten.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Stateless holder of static rule methods; apart from ROMS every method works only on the
    /// project, option, pin or section passed in.
    /// </summary>
    class NY3PERule
    {
        /// <summary>
        /// Single shared ROM size collection for the NY3PE series, created once when the type is
        /// first used.
        /// </summary>
        internal static readonly RomSizeCollection_NY3PE ROMS = new RomSizeCollection_NY3PE();

        #region NY3PE

        #region Rules

        #region Option

        /// <summary>
        /// LVR can only be edited while power-on play is off; otherwise it is forced to ON.
        /// </summary>
        internal static void OPTION_LVRRule(NY3Option option)
        {
            option.LVR.Enabled = option.PowerOnPlay.Value == SwitchType.OFF;

            if (!option.LVR.Enabled)
                option.LVR.Value = SwitchType.ON;
        }

        /// <summary>
        /// LVRVoltage is editable only while LVR is on; when it is locked it falls back to a fixed
        /// VoltageType member.
        /// </summary>
        internal static void OPTION_LVRVoltageRule(NY3Option option)
        {
            option.LVRVoltage.Enabled = option.LVR.Value == SwitchType.On;

            if (!option.LVRVoltage.Enabled)
                option.LVRVoltage.Value = VoltageType.预留空间;
        }

        /// <summary>
        /// Power-on loop only makes sense with power-on play, so it is locked to OFF whenever
        /// PowerOnPlay is not ON.
        /// </summary>
        internal static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.ON;

            if (!option.PowerOnLoop.Enabled)
                option.PowerOnLoop.Value = SwitchType.OFF;
        }

        /// <summary>
        /// Same gating as PowerOnLoop: a power-on play interrupt is offered only while PowerOnPlay
        /// is ON, otherwise it is forced OFF.
        /// </summary>
        internal static void OPTION_POPInterruptRule(NY3Option option)
        {
            option.POPInterrupt.Enabled = option.PowerOnPlay.Value == SwitchType.ON;

            if (!option.POPInterrupt.Enabled)
                option.POPInterrupt.Value = SwitchType.OFF;
        }

        /// <summary>
        /// Key priority is offered only when the second OKY key is selected; otherwise it falls
        /// back to Low.
        /// </summary>
        internal static void OPTION_KeyPriorityRule(NY3Option option)
        {
            option.KeyPriority.Enabled = option.Oky2Select.Value == SwitchType.ON;

            if (!option.KeyPriority.Enabled)
                option.KeyPriority.Value = KeyPriorityType.Low;
        }

        /// <summary>
        /// Anti-noise needs every NY3 pin set to AddDebounce and no internal feedback. If the
        /// project has no NY3 pins, All returns true and only the feedback condition decides.
        /// </summary>
        internal static void OPTION_AntiNoiseDebounceRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            // PIN_DebounceRule sets one-wire pins to NoDebounce, so turning OneWire on makes this
            // false and switches AntiNoise off.
            bool enabled = OptionFactory.GetPins<NY3Pin>(project.Pins).All(pin => pin.Value.InputOption.Debounce.Value == DebounceType.AddDebounce);

            option.AntiNoise.Enabled = enabled && option.InternalFeedback.Value == InternalFeedbackType.Invalid;

            if (!option.AntiNoise.Enabled)
                option.AntiNoise.Value = SwitchType.OFF;
        }

        /// <summary>
        /// Builds the set of pins that may act as the toggle on/off key, then keeps the key list
        /// and its selection in step with that set.
        /// </summary>
        internal static void OPTION_ToggleOnOffRule(QSpeechProject project)
        {
            PinType[] types = OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.Pins);
            // Working copy of every NY3PE pin; candidates are removed from this list, while types
            // keeps the full order for the sync loop below.
            List<PinType> list = new List<PinType>(types);

            NY3Option option = project.Option as NY3Option;

            List<Tuple<SwitchType, PinType[]>> items = new List<Tuple<SwitchType, PinType[]>>();
            // One entry per feature that reserves pins: while OneWire is ON, OKY1 and the chosen
            // one-wire key pin cannot be toggle keys.
            items.Add(Tuple.Create(option.OneWire.Value, new PinType[] { PinType.OKY1, option.OneWire.Key.Value }));

            foreach (var item in items.Where(tuple => tuple.Item1 == SwitchType.ON))
            {
                foreach (var type in item.Item2)
                {
                    if (list.Contains(type))
                        list.Remove(type);
                }
            }

            // Also drops every project pin that is not a plain input, meaning not Input, or UH not
            // Normal_HighToLow, or RI not Normal_Normal. ToArray materialises the query before
            // Remove runs, because the Where clause reads list itself. Pin types missing from
            // project.Pins stay in the list.
            foreach (PinType type in project.Pins
                                                      .Where(item => list.Contains(item.Key))
                                                      .Select(item => item.Value)
                                                      .OfType<NY3Pin>()
                                                      .Where(pin => pin.IO.Value != PinIoModeType.Input || pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Normal_HighToLow || pin.InputOption.TriggerMode.RI.Value != PinTriggerMode3.Normal_Normal)
                                                      .Select(pin => pin.PinType)
                                                      .ToArray())
                list.Remove(type);

            // The feature is available only when at least one candidate pin survives both filters.
            option.ToggleOnOff.Enabled = list.Count > 0;

            if (option.ToggleOnOff.Enabled)
            {
                // Adds list entries for newly eligible pins and removes entries for pins that
                // dropped out, so the key list matches list exactly.
                foreach (PinType type in types)
                {
                    if (list.Contains(type) && !option.ToggleOnOff.Key.List.ContainsKey(type))
                        option.ToggleOnOff.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3PE);

                    if (!list.Contains(type) && option.ToggleOnOff.Key.List.ContainsKey(type))
                        option.ToggleOnOff.Key.List.Remove(type);
                }

                // Entries may have been appended in arbitrary order, so the list is handed to
                // IoPinSort together with the full NY3PE pin order.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.Pins));

                // Safe to index list[0] here because Enabled guarantees list is not empty. A
                // previously chosen key that is no longer eligible moves to the first candidate.
                if (!list.Contains(option.ToggleOnOff.Key.Value))
                    option.ToggleOnOff.Key.Value = list[0];
            }
            else
                option.ToggleOnOff.Value = SwitchType.OFF;
        }

        /// <summary>
        /// The key selector follows the switch: it is editable only while ToggleOnOff is ON.
        /// </summary>
        internal static void OPTION_ToggleOnOffKeyRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            option.ToggleOnOff.Key.Enabled = option.ToggleOnOff.Value == SwitchType.ON;
        }


        /// <summary>
        /// The OKY2 select option depends on the package of the selected chip. Only a chip whose
        /// OTP body reports exactly three pins can enable it; otherwise it is forced OFF.
        /// </summary>
        internal static void OPTION_OkySelectRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            Otp otp = OtpManager.GetBody(project.Chip.List[project.Chip.Value].Text);

            option.Oky2Select.Enabled = otp.PinCount == 3;

            if (!option.Oky2Select.Enabled)
                option.Oky2Select.Value = SwitchType.OFF;
        }

        /// <summary>
        /// Works out which one-wire input pins are usable and keeps the one-wire key list, its
        /// selection and the option label consistent.
        /// </summary>
        internal static void OPTION_OneWireRule(QSpeechProject project)
        {
            PinType[] types = OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.OneWireInput);
            List<PinType> list = new List<PinType>(types);

            NY3Option option = (NY3Option)project.Option;

            // A candidate pin that exists in the project but is configured as non-input cannot
            // carry one-wire data. ToArray snapshots the matches before they are removed from
            // list.
            foreach (var type in list.Where(item => project.Pins.ContainsKey(item) && project.Pins[item].IO.Value != PinIoModeType.Input).ToArray())
                list.Remove(type);

            option.OneWire.Enabled = list.Count > 0;

            if (!option.OneWire.Enabled)
                option.OneWire.Value = SwitchType.OFF;

            if (option.OneWire.Enabled)
            {
                foreach (PinType type in types)
                {
                    // New entries are created with default text, and the OKY1/OKY2 entries are
                    // then relabelled so the OKY2 choice reads as the combined pair.
                    if (list.Contains(type) && !option.OneWire.Key.List.ContainsKey(type))
                    {
                        option.OneWire.Key.List[type] = new BaseOption<PinType>(type, true, ChipSeries.NY3PE);

                        Dictionary<PinType, string> items = new Dictionary<PinType, string>();
                        items.Add(PinType.OKY1, "OKY1");
                        items.Add(PinType.OKY2, "OKY1+OKY2");

                        foreach (var item in items.Where(entry => option.OneWire.Key.List.Contains(entry.Key)))
                            option.OneWire.Key.List[item.Key].Text = item.Value;
                    }

                    // Drops entries for pins that are no longer usable, so the key list mirrors
                    // list.
                    if (!list.Contains(type) && option.OneWire.Key.List.ContainsKey(type))
                        option.OneWire.Key.List.Remove(type);
                }

                option.OneWire.Key.List.IoPinSort(OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.OneWireInput));

                // list is non-empty inside this branch, so list[0] is a valid fallback when the
                // current key became unusable.
                if (!list.Contains(option.OneWire.Key.Value))
                    option.OneWire.Key.Value = list[0];
            }
            else
                option.OneWire.Key.Value = PinType.OKY1;

            // The label is rebuilt on every call from the factory text, with the "(N/A For FDB)"
            // suffix only while Oky2Select is ON.
            option.OneWire.Text = OptionFactory.GetOptionText(option.OneWire.Series, option.OneWire.OptionType) + (option.Oky2Select.Value == SwitchType.ON ? "(N/A For FDB)" : string.Empty);
        }

        /// <summary>
        /// Re-runs the pin rules for the pin chosen as the one-wire key, and for OKY1 as well when
        /// the key is OKY2, so their controls reflect the current OneWire state.
        /// </summary>
        internal static void OPTION_OneWire_InputRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            option.OneWire.Key.Enabled = option.OneWire.Value == SwitchType.ON;

            NY3Pin pin;
            // Returns quietly if the key pin is not an NY3 pin of this project; nothing else is
            // touched.
            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, option.OneWire.Key.Value, out pin))
                return;

            // IO mode is settled first because the input-only rules below check pin.IO.Value.
            // PIN_IOModeRule itself already forces Input when this pin is the active one-wire key.
            PIN_IOModeRule(pin, option);

            if (pin.IO.Value == PinIoModeType.Input)
            {
                // Trigger modes run before PIN_ResetOnOffRule because reset depends on the trigger
                // function value.
                PIN_TriggerModeRule(pin, option);
                PIN_DebounceRule(pin, option);
                PIN_TriggerFunctionRule(pin, option);
                PIN_ResetOnOffRule(project, pin.PinType);
            }

            // Repeats the Input lock after the other rules so the key pin ends up as an input
            // whenever one-wire is active.
            if (option.OneWire.Key.Enabled)
                pin.IO.Value = PinIoModeType.Input;

            // The OKY2 choice uses OKY1 together with OKY2, so OKY1 goes through the same sequence
            // and is also forced to Input.
            if (option.OneWire.Key.Value == PinType.OKY2)
            {
                if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, PinType.OKY1, out pin))
                    return;

                PIN_IOModeRule(pin, option);

                if (pin.IO.Value == PinIoModeType.Input)
                {
                    PIN_TriggerModeRule(pin, option);
                    PIN_DebounceRule(pin, option);
                    PIN_TriggerFunctionRule(pin, option);
                    PIN_ResetOnOffRule(project, pin.PinType);
                }

                if (option.OneWire.Key.Enabled)
                    pin.IO.Value = PinIoModeType.Input;
            }
        }

        /// <summary>
        /// Rebuilds the internal feedback choices. It drops the OKY1/OKY2 cross feedback when OKY2
        /// is not selected, and refreshes item texts, order and the current value.
        /// </summary>
        internal static void OPTION_InternalFeedbackRule(NY3Option option)
        {
            InternalFeedbackType[] types = OptionFactory.GetList<InternalFeedbackType>(ChipSeries.NY3PE, ItemType.InternlFeedback);
            List<InternalFeedbackType> list = new List<InternalFeedbackType>(types);

            // Without the second OKY key, OKY2ToOKY1 and OKY1ToOKY2 have no target, so they are
            // removed from the working copy. ToArray lets list be modified safely.
            if (option.Oky2Select.Value == SwitchType.OFF)
                foreach (var type in list.Where(item => (new InternalFeedbackType[] { InternalFeedbackType.OKY2ToOKY1, InternalFeedbackType.OKY1ToOKY2 }).Any(feedback => feedback == item)).ToArray())
                    list.Remove(type);

            // Feedback is unavailable while OneWire is ON or when no choice remains.
            option.InternalFeedback.Enabled = new SwitchType[] { option.OneWire.Value }.All(item => item != SwitchType.ON) && list.Count > 0;

            //Update Key's Visible
            if (option.InternalFeedback.Enabled)
            {
                foreach (InternalFeedbackType type in types)
                {
                    // Synchronises the option's entries with list by adding missing ones and
                    // removing ones no longer allowed.
                    if (list.Contains(type) && !option.InternalFeedback.List.ContainsKey(type))
                        option.InternalFeedback.List[type] = new BaseOption<InternalFeedbackType>(type, true, ChipSeries.NY3PE);

                    if (!list.Contains(type) && option.InternalFeedback.List.ContainsKey(type))
                        option.InternalFeedback.List.Remove(type);
                }

                // Display text per feedback type; the IO2 entry gets the "(N/A For FDB)" suffix
                // only while Oky2Select is ON.
                Dictionary<InternalFeedbackType, string> items = new Dictionary<InternalFeedbackType, string>()
                {
                    { InternalFeedbackType.OKY1ToOKY1, "OKY1 Internal Feedback To OKY1" },
                    { InternalFeedbackType.OKY1ToOKY2, "OKY1 Internal Feedback To OKY2" },
                    { InternalFeedbackType.OKY2ToOKY1, "OKY2 Internal Feedback To OKY1" },
                    { InternalFeedbackType.OKY2PlayingToOKY1, "IO2 Internal Feedback To OKY1"+(option.Oky2Select.Value == SwitchType.OFF?String.Empty:"(N/A For FDB)")},
                };
                foreach (var item in items.Where(type => option.InternalFeedback.List.Contains(type.Key)))
                {
                    // If the currently selected entry's text is outdated, the entry is removed and
                    // recreated with the new text instead of being edited in place. Value is first
                    // moved to list[0] so the selected entry is not the current value while it is
                    // swapped, and it is then restored.
                    if (item.Key == option.InternalFeedback.Value && option.InternalFeedback.List[item.Key].Text != item.Value)
                    {
                        InternalFeedbackType curType = option.InternalFeedback.Value;
                        option.InternalFeedback.Value = list[0];
                        option.InternalFeedback.List.Remove(item.Key);
                        option.InternalFeedback.List[item.Key] = new BaseOption<InternalFeedbackType>(item.Key, true, ChipSeries.NY3PE);
                        option.InternalFeedback.List[item.Key].Text = item.Value;
                        option.InternalFeedback.Value = curType;
                    }
                    else
                        option.InternalFeedback.List[item.Key].Text = item.Value;
                }

                //Rearrange Sequence
                option.InternalFeedback.List.IoPinSort(OptionFactory.GetList<InternalFeedbackType>(ChipSeries.NY3PE, ItemType.InternlFeedback));

                // After sorting, a selection that is no longer allowed falls back to the first
                // remaining choice.
                if (!list.Contains(option.InternalFeedback.Value))
                    option.InternalFeedback.Value = list[0];
            }

            // Runs even when the option is disabled: if the current value has no entry in the
            // list, it becomes Invalid, which AntiNoise and the pin rules treat as no feedback.
            if (!option.InternalFeedback.List.ContainsKey(option.InternalFeedback.Value))
                option.InternalFeedback.Value = InternalFeedbackType.Invalid;
        }

        #endregion

        #region Pin

        /// <summary>
        /// Decides whether a pin's IO direction is user-editable, and which direction it is locked
        /// to otherwise.
        /// </summary>
        internal static void PIN_IOModeRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinIoModeType> io = pin.IO;

            // The one-item list makes All true only when OneWire is ON and its key is this pin.
            // Negated, IO is editable unless the pin is the active one-wire key, and only if the
            // pin itself is enabled.
            io.Enabled =
                !new List<Tuple<SwitchType, PinType>>
                {
                        Tuple.Create(option.OneWire.Value,option.OneWire.Key.Value)
                }.All(item => item.Item1 == SwitchType.ON && item.Item2 == pin.PinType) &&
                    pin.Enabled;

            // Each pin that is the source of some internal feedback setting, such as OKY1 with
            // OKY1ToOKY1, OKY2ToOKY2 or OKY1ToOKY2, or KEY1 with OKY2PlayingToOKY1, loses IO
            // editing while that feedback is selected.
            if (!new Dictionary<PinType, InternalFeedbackType[]>()
            {
                { PinType.OKY1,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY1,InternalFeedbackType.OKY2ToOKY2,InternalFeedbackType.OKY1ToOKY2 } },
                { PinType.OKY2,new InternalFeedbackType[]{InternalFeedbackType.OKY2ToOKY1 } },
                { PinType.KEY1,new InternalFeedbackType[]{InternalFeedbackType.OKY2PlayingToOKY1 } }
            }.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value))

            )
                io.Enabled = false;

            // A locked enabled pin becomes Input and a locked disabled pin becomes Output. For
            // example, OneWire ON with key OKY2 makes OKY2 an Input.
            if (!pin.IO.Enabled)
                pin.IO.Value = pin.Enabled ? PinIoModeType.Input : PinIoModeType.Output;
        }

        /// <summary>
        /// Output pins always allow output signals. Other pins allow them only while the selected
        /// internal feedback uses them, using the same pin-to-feedback table as PIN_IOModeRule.
        /// </summary>
        internal static void PIN_OutputSignalRule(NY3Option option, NY3Pin pin)
        {
            pin.OutputSignalEnabled =
                pin.IO.Value != PinIoModeType.Output ?
                 new Dictionary<PinType, InternalFeedbackType[]>()
                    {
                                        { PinType.OKY1,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY1,InternalFeedbackType.OKY2ToOKY2,InternalFeedbackType.OKY1ToOKY2 } },
                                        { PinType.OKY2,new InternalFeedbackType[]{InternalFeedbackType.OKY2ToOKY1 } },
                                        { PinType.KEY1,new InternalFeedbackType[]{InternalFeedbackType.OKY2PlayingToOKY1 } },
                    }.Any(item => item.Key == pin.PinType && item.Value.Any(type => type == option.InternalFeedback.Value))
                 : true;
        }

        /// <summary>
        /// Enables the output type selector for enabled output pins, restricts some types for OKY1
        /// on OTP chips, and picks a fallback when the current type is not allowed.
        /// </summary>
        internal static void PIN_OutputTypeRule(NY3Pin pin, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.Output && pin.Enabled;

            foreach (PinOutputType type in pin.OutputOption.OutputType.List.Keys)
            {
                if (type == PinOutputType.NORMAL)
                {
                    // On an OTP chip, OKY1 cannot use NORMAL; every other pin, and every pin on a
                    // non-OTP chip, can.
                    pin.OutputOption.OutputType.List[type].Enabled = !project.Chip.IsOTP || pin.PinType != PinType.OKY1;
                }
                else if (type == PinOutputType.LTPWM_P_MOS_N_MOS)
                {
                    // Same restriction for LTPWM_P_MOS_N_MOS: it is blocked only for OKY1 on OTP
                    // chips.
                    pin.OutputOption.OutputType.List[type].Enabled = !project.Chip.IsOTP || pin.PinType != PinType.OKY1;
                }
            }

            // The List lookup expects the current value to be one of the selector's entries.
            if (!pin.OutputOption.OutputType.Enabled || !pin.OutputOption.OutputType.List[pin.OutputOption.OutputType.Value].Enabled)
            {
                if (pin.PinType == PinType.OKY1)
                {
                    // OKY1 falls back to NORMAL when it carries one-wire or OKY1 internal
                    // feedback, and to LTPMW otherwise; every other pin falls back to NORMAL.
                    if (new SwitchType[] { option.OneWire.Value }.Any(item => item == SwitchType.ON) ||
                        new InternalFeedbackType[] { InternalFeedbackType.OKY1ToOKY1, InternalFeedbackType.OKY1ToOKY2 }.Any(type => type == option.InternalFeedback.Value)
                        )
                        pin.OutputOption.OutputType.Value = PinOutputType.NORMAL;
                    else
                        pin.OutputOption.OutputType.Value = PinOutputType.LTPMW;
                }
                else
                {
                    pin.OutputOption.OutputType.Value = PinOutputType.NORMAL;
                }
            }
        }

        /// <summary>
        /// Input type is editable only on input pins; other pins are reset to NONE.
        /// </summary>
        internal static void PIN_InputTypeRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input;

            if (!pin.InputOption.InputType.Enabled)
                pin.InputOption.InputType.Value = PinInputType.NONE;
        }

        /// <summary>
        /// Sink current applies only to output pins whose output type is one of the PWM variants
        /// listed; in every other case it is reset to 2 mA.
        /// </summary>
        internal static void PIN_SinkCurrentRule(NY3Pin pin)
        {
            bool enabled = pin.OutputOption.OutputType.Value == PinOutputType.PWM ||
                           pin.OutputOption.OutputType.Value == PinOutputType.LTPMW ||
                           pin.OutputOption.OutputType.Value == PinOutputType.PWMPLUS ||
                           pin.OutputOption.OutputType.Value == PinOutputType.PWMC ||
                           pin.OutputOption.OutputType.Value == PinOutputType.PWMC2 ||
                           pin.OutputOption.OutputType.Value == PinOutputType.PWMA;

            pin.OutputOption.SinkCurrent.Enabled = pin.IO.Value == PinIoModeType.Output && enabled;

            if (!pin.OutputOption.SinkCurrent.Enabled)
                pin.OutputOption.SinkCurrent.Value = SinkCurrentType._2mA;
        }

        /// <summary>
        /// Trigger function is editable on input pins except while OneWire is ON and the pin is
        /// OKY1 or the one-wire key. OKY1 is excluded even when the key is OKY2. Locked pins fall
        /// back to PlayStop.
        /// </summary>
        internal static void PIN_TriggerFunctionRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerFunciton> trigFun = pin.InputOption.TriggerFunction;

            trigFun.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType));

            if (!pin.InputOption.TriggerFunction.Enabled)
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.PlayStop;

        }

        /// <summary>
        /// Debounce uses the same editability test as the trigger function.
        /// </summary>
        internal static void PIN_DebounceRule(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<DebounceType> debounce = pin.InputOption.Debounce;

            debounce.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType));

            if (!pin.InputOption.Debounce.Enabled)
            {
                // Locked one-wire pins get NoDebounce. Any other locked pin, such as an output
                // pin, gets AddDebounce, which keeps it from blocking the AntiNoise rule.
                if (new List<Tuple<SwitchType, PinType[]>>
                    {
                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                    }.Any(item => item.Item1 == SwitchType.ON && item.Item2.Any(type => type == pin.PinType)))
                    pin.InputOption.Debounce.Value = DebounceType.NoDebounce;
                else
                    pin.InputOption.Debounce.Value = DebounceType.AddDebounce;
            }
        }

        /// <summary>
        /// Controls the reset switch of OKY1 and OKY2; other pin types return at once.
        /// </summary>
        internal static void PIN_ResetOnOffRule(QSpeechProject project, PinType pinType)
        {
            if (new PinType[] { PinType.OKY1, PinType.OKY2 }.All(type => type != pinType))
                return;

            NY3Option option = (NY3Option)project.Option;

            NY3Pin pin;
            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, pinType, out pin))
                return;

            // pairEnable is true when KEY1 and the other OKY pin are both outputs. For OKY1 that
            // means KEY1 and OKY2 are outputs; in that case the reset switch is not offered. These
            // indexers expect KEY1, OKY1 and OKY2 to exist in project.Pins.
            bool pairEnable = new PinType[] { PinType.KEY1 }.All(itme => project.Pins[itme].IO.Value == PinIoModeType.Output);
            if (pin.PinType == PinType.OKY1)
                pairEnable = pairEnable && project.Pins[PinType.OKY2].IO.Value == PinIoModeType.Output;
            if (pin.PinType == PinType.OKY2)
                pairEnable = pairEnable && project.Pins[PinType.OKY1].IO.Value == PinIoModeType.Output;

            ListRuleOption_Pin<OKYResetSwitch> reset = pin.InputOption.Reset;

            // Reset is editable only for an input pin whose partner pins are not both outputs,
            // whose trigger function is PlayStop, and which is not reserved by one-wire. This is
            // why PIN_TriggerFunctionRule must run first.
            reset.Enabled = pin.IO.Value == PinIoModeType.Input && !pairEnable && pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.PlayStop &&
                            new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType));

            if (!pin.InputOption.Reset.Enabled)
            {
                // A locked one-wire pin is forced to Reset; any other locked pin is forced to
                // NoReset.
                if (new List<Tuple<SwitchType, PinType[]>>
                    {
                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                    }.Any(item => item.Item1 == SwitchType.ON && item.Item2.Any(type => type == pin.PinType)))
                    pin.InputOption.Reset.Value = OKYResetSwitch.Reset;
                else
                    pin.InputOption.Reset.Value = OKYResetSwitch.NoReset;
            }
        }

        /// <summary>
        /// The order matters: RI reads the UH value, so UH must be settled before RI runs.
        /// </summary>
        internal static void PIN_TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            PIN_TriggerModeRule_EL(pin, option);
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }


        /// <summary>
        /// EL is editable on input pins not reserved by one-wire; when locked it returns to
        /// Normal_HighToLow.
        /// </summary>
        internal static void PIN_TriggerModeRule_EL(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode1> eL = pin.InputOption.TriggerMode.EL;

            eL.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType));

            if (!pin.InputOption.TriggerMode.EL.Enabled)
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.Normal_HighToLow;
        }

        /// <summary>
        /// Besides the one-wire check, UH is locked on a pin that is the target of the selected
        /// feedback. For example, OKY1 is locked while OKY1ToOKY1, OKY2PlayingToOKY1 or OKY2ToOKY1
        /// is selected. When locked it falls back to Normal_HighToLow.
        /// </summary>
        internal static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode2> uH = pin.InputOption.TriggerMode.UH;

            uH.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType))
                                     &&
                                     new Dictionary<PinType, InternalFeedbackType[]>()
                                            {
                                                        { PinType.OKY1,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY1,InternalFeedbackType.OKY2PlayingToOKY1,InternalFeedbackType.OKY2ToOKY1 } },
                                                        { PinType.OKY2,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY2 } }
                                            }.All(item => item.Key != pin.PinType || item.Value.All(value => value != option.InternalFeedback.Value));

            if (!pin.InputOption.TriggerMode.UH.Enabled)
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Normal_HighToLow;
        }

        /// <summary>
        /// RI is also locked while UH is Normal_Both. In that case it is forced to Normal_Latch;
        /// every other lock resets it to Normal_Normal.
        /// </summary>
        internal static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            ListRuleOption_Pin<PinTriggerMode3> rI = pin.InputOption.TriggerMode.RI;

            rI.Enabled = pin.IO.Value == PinIoModeType.Input && new List<Tuple<SwitchType, PinType[]>>
                                     {
                                                Tuple.Create(option.OneWire.Value,new PinType[]{PinType.OKY1,option.OneWire.Key.Value})
                                     }.All(item => item.Item1 != SwitchType.ON || item.Item2.All(type => type != pin.PinType))
                                     && !(pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.Normal_Both);

            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.Normal_Both)
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Normal_Latch;
                else
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Normal_Normal;
            }
        }

        #endregion

        #region Sentence

        /// <summary>
        /// Enables a pin's sentence range when the pin is an input or a feedback target, then
        /// applies the shared range rule with that pin's table index.
        /// </summary>
        internal static void SENTENCE_PIN_RangeRule(PinType type, QSpeechProject project)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, type, out pin))
                return;

            NY3Option option = (NY3Option)project.Option;
            RuleOption_SentenceRange<int> range = pin.Range;
            // The target table matches PIN_TriggerModeRule_UH, so a pin whose UH is locked by
            // feedback still gets a sentence range.
            range.Enabled = pin.IO.Value == PinIoModeType.Input || new Dictionary<PinType, InternalFeedbackType[]>()
            {
                        { PinType.OKY1,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY1,InternalFeedbackType.OKY2PlayingToOKY1,InternalFeedbackType.OKY2ToOKY1 } },
                        { PinType.OKY2,new InternalFeedbackType[]{InternalFeedbackType.OKY1ToOKY2 } }
            }.Any(item => item.Key == pin.PinType && item.Value.Any(value => value == option.InternalFeedback.Value));


            // Whether OKY2's range is enabled decides if other ranges may be forced onto TAB2;
            // this reads the project's OKY2 pin, which is expected to exist.
            bool sentenceTypeReset = project.Pins[PinType.OKY2].Range.Enabled;
            SENTENCE_RangeRule(option, pin.Range, project.Sentences, sentenceTypeReset, GetNumberOfOKY2Table(pin.PinType));
        }

        /// <summary>
        /// Returns a non-zero threshold only for COM0, KEY1 and BUSY; every other pin gets 0, which
        /// skips the table-type logic in SENTENCE_RangeRule.
        /// </summary>
        public static int GetNumberOfOKY2Table(PinType pin)
        {
            switch (pin)
            {
                case PinType.COM0:
                    return 28;
                case PinType.KEY1:
                    return 29;
                case PinType.BUSY:
                    return 30;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Chooses which step table a range draws from, then clears the range value when it falls
        /// outside that table.
        /// </summary>
        private static void SENTENCE_RangeRule(NY3Option option, RuleOption_SentenceRange<int> range, Option_Sentence sentence, bool sentenceTypeReset, int indexOfOKY2)
        {
            if (indexOfOKY2 > 0)
            {
                int table2Count = sentence[StepTableType.TAB2].SentenceCount;
                ListRuleOption<StepTableType> tableType = range.SentenceType;
                // The table selector is editable only when the range is enabled, OKY2 is selected
                // and OneWire is OFF. It is also locked when OKY2's range is active and TAB2 holds
                // more sentences than the pin's threshold. Because OneWire must be OFF, the
                // threshold compared is indexOfOKY2.
                tableType.Enabled = range.Enabled &&
                                    option.Oky2Select.Value == SwitchType.ON &&
                                    (sentenceTypeReset && table2Count > (option.OneWire.Value == SwitchType.ON ? table2Count : indexOfOKY2)) == false &&
                                    option.OneWire.Value == SwitchType.OFF;

                if (!range.SentenceType.Enabled)
                {
                    // Locked selectors use TAB1 when OKY2 is off or OneWire is on. Otherwise, for
                    // example KEY1 with threshold 29 and TAB2 holding 30 sentences, 30 > 29 forces
                    // TAB2. If neither case applies, the current table is kept.
                    if (option.Oky2Select.Value == SwitchType.OFF || option.OneWire.Value == SwitchType.ON)
                        range.SentenceType.Value = StepTableType.TAB1;
                    else if (sentenceTypeReset)
                    {
                        if (table2Count > (option.OneWire.Value == SwitchType.ON ? table2Count : indexOfOKY2))
                            range.SentenceType.Value = StepTableType.TAB2;
                    }
                }
            }

            // -1 marks no selection. It is used when the value is past the chosen table's sentence
            // count or no longer in SentenceList.
            if (range.Value >= sentence[range.SentenceType.Value].SentenceCount || !range.SentenceList.Contains(range.Value))
                range.Value = -1;
        }

        /// <summary>
        /// OKY1 uses TAB1. MaxSentenceCount is passed as index, but ResetRangeList always takes the
        /// full-list branch for OKY pins, so index has no effect here.
        /// </summary>
        public static void ResetRangeList_OKY1(QSpeechProject project)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, PinType.OKY1, out pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;
            int sentenceCount = project.Sentences[StepTableType.TAB1].SentenceCollection.Count;
            int index = project.Sentences[StepTableType.TAB1].MaxSentenceCount;
            ResetRangeList(PinType.OKY1, range, index, sentenceCount, project.Sentences[StepTableType.TAB1].MaxSentenceCount);
        }

        /// <summary>
        /// Same as the OKY1 version but for OKY2 and TAB2.
        /// </summary>
        public static void ResetRangeList_OKY2(QSpeechProject project)
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, PinType.OKY2, out pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;
            int sentenceCount = project.Sentences[StepTableType.TAB2].SentenceCollection.Count;
            int index = project.Sentences[StepTableType.TAB2].MaxSentenceCount;
            ResetRangeList(PinType.OKY2, range, index, sentenceCount, project.Sentences[StepTableType.TAB2].MaxSentenceCount);
        }

        /// <summary>
        /// For KEY1, index is MaxSentenceCount - 2 when one-wire is off and either OKY2 is off or
        /// the range uses TAB2. Otherwise index is the sentence count, which always leads to the
        /// full-list branch.
        /// </summary>
        public static void ResetRangeList_IO2(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            NY3Pin pin;
            if (option == null || !OptionFactory.TryGetPin<NY3Pin>(project.Pins, PinType.KEY1, out pin))
                return;

            RuleOption_SentenceRange<int> range = pin.Range;
            int sentenceCount = project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
            // Example: max 30 gives index 28. With 20 sentences, 20 < 29 keeps the full list 0 to
            // 19; with 29 or more sentences, the list collapses to {28}.
            int index = (option.Oky2Select.Value == SwitchType.OFF && option.OneWire.Value != SwitchType.ON ||
                                    (
                                        option.Oky2Select.Value == SwitchType.ON && option.OneWire.Value != SwitchType.ON && range.SentenceType.Value == StepTableType.TAB2
                                     )) ? project.Sentences[range.SentenceType.Value].MaxSentenceCount - 2 : sentenceCount;
            ResetRangeList(PinType.KEY1, range, index, sentenceCount, project.Sentences[range.SentenceType.Value].MaxSentenceCount);
        }

        /// <summary>
        /// Power-on play follows the KEY1 logic but uses MaxSentenceCount - 1. With max 30 that
        /// gives index 29, so a table holding at least 30 sentences pins the POP range to sentence
        /// 29.
        /// </summary>
        public static void ResetRangeList_POP(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;
            if (option == null)
                return;

            RuleOption_SentenceRange<int> range = project.Sentences.POPSentence;
            int sentenceCount = project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
            int index = (option.Oky2Select.Value == SwitchType.OFF && option.OneWire.Value != SwitchType.ON ||
                                    (
                                        option.Oky2Select.Value == SwitchType.ON && option.OneWire.Value != SwitchType.ON && range.SentenceType.Value == StepTableType.TAB2
                                     )) ? project.Sentences[range.SentenceType.Value].MaxSentenceCount - 1 : sentenceCount;
            ResetRangeList(PinType.POP, range, index, sentenceCount, project.Sentences[range.SentenceType.Value].MaxSentenceCount);
        }

        /// <summary>
        /// Rebuilds a range's selectable sentence indices. Either the full list 0 to min(max,
        /// count) - 1 is used, or the single fixed index.
        /// </summary>
        private static void ResetRangeList(PinType pinType, RuleOption_SentenceRange<int> range, int index, int sentenceCount, int maxSentenceCount)
        {
            // The full list is used when the table has no sentence at index, meaning count is at
            // most index, or for OKY1 and OKY2.
            if (sentenceCount < (index + 1) || new PinType[] { PinType.OKY1, PinType.OKY2 }.Any(item => item == pinType))
            {
                // Adds any missing index below both limits, then removes entries that exceed
                // either limit. For example, max 16 and 10 sentences leave exactly 0 to 9.
                for (int i = 0; i < maxSentenceCount && i < sentenceCount; i++)
                    if (!range.SentenceList.Contains(i))
                        range.SentenceList.Add(i);

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] >= maxSentenceCount || range.SentenceList[i] >= sentenceCount)
                        range.SentenceList.RemoveAt(i);

                // An invalid current value becomes -1 when the user can still choose, or the last
                // list position when the range is locked.
                if (!range.SentenceList.Contains(range.Value))
                {
                    if (range.Enabled)
                        range.Value = -1;
                    else
                        range.Value = range.SentenceList.Count - 1;
                }
            }
            else
            {
                // Fixed-slot case: only index stays in the list. A negative index is never added,
                // so the list ends up empty.
                if (!range.SentenceList.Contains(index) && index >= 0)
                    range.SentenceList.Add(index);

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                    if (range.SentenceList[i] != index)
                        range.SentenceList.RemoveAt(i);

                // A locked range is set to the fixed slot; an editable range keeps its value.
                if (!range.Enabled)
                    range.Value = index;
            }
        }

        /// <summary>
        /// The POP range is enabled only with power-on play, and passes 31 as its table threshold
        /// to the shared range rule.
        /// </summary>
        internal static void SENTENCE_POP_RangeRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType.ON;

            bool sentenceTypeReset = project.Pins[PinType.OKY2].Range.Enabled;
            SENTENCE_RangeRule(option, project.Sentences.POPSentence, project.Sentences, sentenceTypeReset, 31);
        }

        #endregion

        #region Encode


        /// <summary>
        /// Holds the section lock so the voice size and the total are computed without the section
        /// changing. The total is updated after the voice size.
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
        /// Visits every step in every table that uses the given section, and refreshes each of its
        /// output-signal lists and data against the matching project pin.
        /// </summary>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            foreach (StepTableType type in project.Sentences.Items.Keys)
            {
                // Locks are taken in the order table, step, step.Section, section value, signal
                // list. A continue inside the lock blocks still releases each lock as it leaves.
                lock (project.Sentences[type])
                {
                    foreach (NY3Step step in project.Sentences[type])
                    {
                        lock (step)
                        {
                            lock (step.Section)
                            {
                                // Steps with no section assigned are skipped before the section
                                // itself is locked.
                                if (step.Section.Value == null)
                                    continue;

                                lock (step.Section.Value)
                                {
                                    if (step.Section.Value != section)
                                        continue;

                                    foreach (PinType pinType in step.OutputSignal.Keys)
                                    {

                                        NY3Pin pin;
                                        // Output signals keyed by a pin the project does not have
                                        // as an NY3 pin are left untouched.
                                        if (!OptionFactory.TryGetPin<NY3Pin>(project.Pins, pinType, out pin))
                                            continue;

                                        lock (step.OutputSignal[pinType].List)
                                        {
                                            //Modify OutputSignal List
                                            GlobalRule_NY3B.ModifyOutputSignalList_1(project.Chip.ICSeries, step, pin);

                                            //Modify OutputSignal Data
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

        /// <summary>
        /// Runs after an encode finishes. It stores the encoded data in the section, reloads the
        /// section using its file's last write time, and then updates ROM sizes and step output
        /// signals.
        /// </summary>
        internal static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                // Sample data, EV data, OTP data, file type, sample rate and alignment count all
                // come from the encoding result.
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(),
                                                 result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);

                section.Reload(File.GetLastWriteTime(section.Path.Value));

                // Play speed is recalculated from the new sample rate only when asked and the rate
                // is positive. Both operands of & are always evaluated.
                if (section.SampleRate > 0 & isChangePlaySpeed)
                    section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed(ChipSeries.NY3PE, section.SampleRate);
            }

            //Caculate Voice Rom Size
            CalculateRomSize(project, section);

            //Modify Step OutputSignal
            ModifyStepOutputSignal(project, section);
        }

        #endregion

        #region Global Rule

        /// <summary>
        /// The sentence area is active when power-on play is on or any pin is an input. It is left
        /// untouched when the option is not an NY3Option.
        /// </summary>
        internal static void SentenceRule(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            if (option == null)
                return;

            project.Sentences.Enabled = new SwitchType[] { option.PowerOnPlay.Value }.Any(item => item == SwitchType.ON) ||
                                        project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.Input);
        }

        /// <summary>
        /// Sentence limits come from the series defaults unless OneWire is ON. In that case TAB1
        /// allows 16 with OKY2 selected or 14 without it, and TAB2 allows 14 when the key is OKY2
        /// or 29 otherwise.
        /// </summary>
        internal static void SENTENCE_MaxSentenceCountRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            project.Sentences[StepTableType.TAB1].MaxSentenceCount = option.OneWire.Value == SwitchType.ON ? (option.Oky2Select.Value == SwitchType.ON ? 16 : 14) :
                                                                     Quaneno.QSpeech.Core.Factory.OptionFactory.GetMaxSentenceCount(project.Chip.Series, StepTableType.TAB1);
            project.Sentences[StepTableType.TAB2].MaxSentenceCount = option.OneWire.Value == SwitchType.ON ? option.OneWire.Key.Value == PinType.OKY2 ? 14 : 29 :
                                                                     Quaneno.QSpeech.Core.Factory.OptionFactory.GetMaxSentenceCount(project.Chip.Series, StepTableType.TAB2);
        }

        /// <summary>
        /// Turns each step table on only if some input pin, feedback route, KEY1 range or power-on
        /// play actually plays from it.
        /// </summary>
        internal static void OKYStepTableRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // TAB1 is needed by an OKY1 input, any feedback targeting OKY1, a KEY1 range on TAB1,
            // or power-on play on TAB1. These lookups expect OKY1, OKY2 and KEY1 in the pin
            // dictionary.
            project.Sentences[StepTableType.TAB1].Enabled = pins[PinType.OKY1].IO.Value == PinIoModeType.Input ||
                                                                         new InternalFeedbackType[] { InternalFeedbackType.OKY1ToOKY1, InternalFeedbackType.OKY2ToOKY1, InternalFeedbackType.OKY2PlayingToOKY1 }.Any(type => type == option.InternalFeedback.Value) ||
                                                                         new PinType[] { PinType.KEY1 }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.TAB1) ||
                                                                         (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.TAB1);

            // OKY2 only counts as a TAB2 user when it is an input and the second key is selected.
            bool oky2Input = (pins[PinType.OKY2].IO.Value == PinIoModeType.Input && option.Oky2Select.Value == SwitchType.ON);

            project.Sentences[StepTableType.TAB2].Enabled = oky2Input ||
                                                                         new InternalFeedbackType[] { InternalFeedbackType.OKY1ToOKY2 }.Any(type => type == option.InternalFeedback.Value) ||
                                                                         new PinType[] { PinType.KEY1 }.Any(type => pins[type].Range.Enabled && pins[type].Range.SentenceType.Value == StepTableType.TAB2) ||
                                                                         (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.TAB2);

        }

        /// <summary>
        /// Enables exactly the pins the chip displays, hiding OKY2 while the second OKY key is not
        /// selected.
        /// </summary>
        internal static void PIN_Rule(QSpeechProject project, ICBody body)
        {
            NY3Option option = (NY3Option)project.Option;

            List<PinType> list = ChipFactory.DisplayPins(project, body.GetDescription()).ToList();

            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            // Counts the currently enabled pins so the flags are rewritten only when the target
            // count differs.
            int enabledPinCount = project.Pins.Where(item => item.Value.Enabled).Count();

            if (option.Oky2Select.Value == SwitchType.OFF && list.Contains(PinType.OKY2))
                list.Remove(PinType.OKY2);

            // Only the counts are compared, so a change that keeps the number of enabled pins
            // equal leaves the flags as they are.
            if (list.Count != enabledPinCount)
            {
                foreach (var item in pins)
                    item.Value.Enabled = list.Contains(item.Key);
            }
        }


        #endregion

        #endregion

        #endregion
    }
}
