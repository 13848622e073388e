/*
 * Decides, for the NY2 option set and its pins, which settings the user may change and what value
 * a locked setting falls back to. Nearly every rule sets an Enabled flag from the current values
 * of other options or pins and, when that flag is false, forces the setting's Value to a fixed
 * default. A rule's result therefore depends on the values other rules have already written, and
 * changing one switch can change what several others allow. The private Is_*_Key helpers name the
 * pins an active switch reserves, and the pin rules use them to lock those pins. The two
 * *_Encode_Finally_Rule methods instead store fresh encode results in a section under the project
 * lock, refresh its tempo or speed, recompute ROM sizes and re-derive output signals for every
 * main step that plays that section.
 */
using Quaneno.QTone.Core.Collection;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Factory;
using Quaneno.Audio.Encode.NY3;
using Quaneno.MIDIConverter.NY2;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// 無封包 BA 指令旗標分析
    /// </summary>
    internal class NY2BARule
    {
        /// <summary>
        /// One instance shared by all callers, created when the class is first used; readonly fixes
        /// only the reference, not the collection's contents.
        /// </summary>
        public static readonly RomSizeCollection_NY2BA ROMS = new RomSizeCollection_NY2BA();

        /// <summary>
        /// 不斷電啟動 規則
        /// </summary>
        public static void OPTION_PowerOnLoop_Rule(NY2Option option)
        {
            // Power-on loop only makes sense with power-on play on, so it is locked whenever
            // power-on play is not ENABLE.
            option.PowerOnLoop.Enabled = (option.PowerOnPlay.Value == SwitchType.ENABLE);

            // A locked setting must not keep a stale ENABLE, so it is forced off.
            if (!option.PowerOnLoop.Enabled)
                option.PowerOnLoop.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// 警示貪睡 規則
        /// </summary>
        public static void OPTION_AlarmSnooze_Rule(NY2Option option)
        {
            // Alarm snooze is the counterpart of power-on play (see OPTION_PowerOnPlay_Rule), and
            // it needs pin P2, so it is refused when P2 already serves as the toggle or edge-loop
            // key. The last clause refuses it when voice select is on together with toggle or edge
            // loop while the toggle key is P1 or P2. Example: voice select ON, toggle ON, key P1
            // gives false.
            option.AlarmSnooze.Enabled = 
                (option.PowerOnPlay.Value == SwitchType.DISABLE)
                && (!Is_ToggleOnOff_Key(option, PinType.P2))
                && (!Is_EdgeLoop_Key(option, PinType.P2))
                && (!((option.VoiceSelect.Value == SwitchType.ENABLE)
                     && ((option.ToggleOnOff.Value == SwitchType.ENABLE)
                       || (option.EdgeLoop.Value == SwitchType.ENABLE)))
                    || ((option.ToggleOnOff.Key.Value != PinType.P2)
                     && (option.ToggleOnOff.Key.Value != PinType.P1)));

            // Forced off when locked so the reserved-pin checks elsewhere stop treating P2 as the
            // snooze key.
            if (!option.AlarmSnooze.Enabled)
                option.AlarmSnooze.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// 等級優先次序 規則
        /// </summary>
        public static void OPTION_LevelSequential_Rule(NY2Option option)
        {
            // Level sequential and voice select exclude each other; OPTION_VoiceSelect_Rule
            // applies the reverse check.
            option.LevelSequential.Enabled = (option.VoiceSelect.Value == SwitchType.DISABLE);

            if (!option.LevelSequential.Enabled)
                option.LevelSequential.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// 開機自動播放 規則
        /// </summary>
        public static void OPTION_PowerOnPlay_Rule(NY2Option option)
        {
            // Power-on play and alarm snooze exclude each other; whichever is already ENABLE locks
            // the other.
            option.PowerOnPlay.Enabled = (option.AlarmSnooze.Value == SwitchType.DISABLE);

            if (!option.PowerOnPlay.Enabled)
                option.PowerOnPlay.Value = SwitchType.DISABLE;
        }

        #region 空腳位 規則
        /// <summary>
        /// IO 腳位類型 Edge/Loop 規則
        /// </summary>
        public static void PIN_TriggerMode_EL_Rule(NY2Option option, NY2Pin pin)
        {
            //腳位類型
            pin.InputOption.TriggerMode.EL.Enabled = 
                (pin.IO.Value == PinIoModeType.InPut)
                && ((option.LevelSequential.Value == SwitchType.DISABLE) || (pin.PinType != PinType.P0))
                && (!Is_AlarmSnooze_Key(option, pin.PinType))
                && !Is_Special_AlarmSnooze_Key(option, pin.PinType);

            // Exception to the rule above: with level sequential on, P0 normally loses Edge/Loop,
            // but it gets the choice back when edge loop is on and P0 is the toggle key. Example:
            // LevelSequential ON, EdgeLoop ON, key P0 re-enables it for P0.
            if (!pin.InputOption.TriggerMode.EL.Enabled
                && option.LevelSequential.Value == SwitchType.ENABLE
                && pin.PinType == PinType.P0
                && option.EdgeLoop.Value == SwitchType.ENABLE
                && option.ToggleOnOff.Key.Value == pin.PinType)
                pin.InputOption.TriggerMode.EL.Enabled = true;

            // Any pin left without the choice, including output pins, falls back to Edge.
            if (!pin.InputOption.TriggerMode.EL.Enabled)
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.Edge;
        }

        /// <summary>
        /// IO 腳位類型 Up/Hold 規則
        /// </summary>
        public static void PIN_TriggerMode_UH_Rule(NY2Option option, NY2Pin pin)
        {
            // Each tuple pairs a switch with the pin it claims; the pin keeps the Up/Hold choice
            // only if every pair is either DISABLE or claims a different pin. Edge loop uses the
            // toggle key because both switches share ToggleOnOff.Key. Example: InternalFeedback ON
            // with key P3 locks P3.
            pin.InputOption.TriggerMode.UH.Enabled =
                (pin.IO.Value == PinIoModeType.InPut)
                && new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.InternalFeedback.Value, new PinType[] { option.InternalFeedback.Key.Value }),
                    Tuple.Create(option.ToggleOnOff.Value, new PinType[] { option.ToggleOnOff.Key.Value }),
                    Tuple.Create(option.EdgeLoop.Value, new PinType[] { option.ToggleOnOff.Key.Value }),
                    Tuple.Create(option.AlarmSnooze.Value, new PinType[] { PinType.P2})
                }.All(item => ((item.Item1 == SwitchType.DISABLE) || item.Item2.All(type => type != pin.PinType)))
                && (!Is_Special_AlarmSnooze_Key(option, pin.PinType));

            // Locked pins fall back to Unhold, which PIN_TriggerMode_IR_Rule then reads.
            if (!pin.InputOption.TriggerMode.UH.Enabled)
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Unhold;
        }

        /// <summary>
        /// IO 腳位類型 IR 規則
        /// </summary>
        public static void PIN_TriggerMode_IR_Rule(NY2Option option, NY2Pin pin)
        {
            // Same claim test as the Up/Hold rule but without the internal feedback pair, and also
            // refused while Up/Hold is Hold. It reads UH.Value, so it sees whatever the Up/Hold
            // rule last wrote.
            pin.InputOption.TriggerMode.RI.Enabled = 
                (pin.IO.Value == PinIoModeType.InPut)
                && new List<Tuple<SwitchType, PinType[]>>()
                {
                    Tuple.Create(option.ToggleOnOff.Value, new PinType[] { option.ToggleOnOff.Key.Value }),
                    Tuple.Create(option.EdgeLoop.Value, new PinType[] { option.ToggleOnOff.Key.Value }),
                    Tuple.Create(option.AlarmSnooze.Value, new PinType[] { PinType.P2})
                }.All(item => ((item.Item1 == SwitchType.DISABLE) || item.Item2.All(type => type != pin.PinType)))
                && (!Is_Special_AlarmSnooze_Key(option, pin.PinType))
                && (pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Hold);

            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                // The default follows the Hold setting: a held pin gets Irretrigger and any other
                // locked pin gets Retrigger. Example: an input pin with UH = Hold ends with RI =
                // Irretrigger.
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Irretrigger;
                else
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Retrigger;
            }
        }


        /// <summary>
        /// 輸入類型 規則
        /// </summary>
        public static void PIN_InputType_Rule(NY2Option option, NY2Pin pin)
        {
            // Input type applies only to input pins; every other pin is reset to P_UP.
            pin.InputOption.InputType.Enabled = (pin.IO.Value == PinIoModeType.InPut);
            
            if (!pin.InputOption.InputType.Enabled)
                pin.InputOption.InputType.Value = PinInputType.P_UP;
        }

        /// <summary>
        /// 防 Bounce 規則
        /// </summary>
        public static void PIN_Debounce_Rule(NY2Option option, NY2Pin pin)
        {
            // Debounce applies only to input pins; every other pin is reset to OFF.
            pin.InputOption.Debounce.Enabled = (pin.IO.Value == PinIoModeType.InPut);

            if (!pin.InputOption.Debounce.Enabled)
                pin.InputOption.Debounce.Value = DebounceType.OFF;
        }

        /// <summary>
        /// 輸出類型 規則
        /// </summary>
        public static void PIN_OutputType_Rule(NY2Option option, NY2Pin pin)
        {
            // Output pins may choose their output type, except P2 while internal feedback is on,
            // since that pin is taken by feedback.
            pin.OutputOption.OutputType.Enabled =
                (pin.IO.Value == PinIoModeType.OutPut)
                &&
                (
                option.InternalFeedback.Value != SwitchType.ENABLE 
                     || (pin.PinType != PinType.P2)
                )
            ;

            // The default depends on the global feedback switch, not on the pin: with internal
            // feedback ON every locked pin, input pins included, becomes VCC, otherwise B_Z.
            if (!pin.OutputOption.OutputType.Enabled)
                pin.OutputOption.OutputType.Value = (option.InternalFeedback.Value == SwitchType.ENABLE) ? PinOutputType.VCC : PinOutputType.B_Z;
        }

        /// <summary>
        /// 互動型回饋控制 隔離鍵 規則
        /// </summary>
        public static void OPTION_InternalFeedback_Key_Rule(NY2Option option)
        {
            // The feedback key can be picked only while internal feedback is on; its Value is left
            // as it is when locked.
            option.InternalFeedback.Key.Enabled = (option.InternalFeedback.Value == SwitchType.ENABLE);
        }
        #endregion

        /// <summary>
        /// 輸出型態 規則
        /// </summary>
        public static void PIN_ConnectedType_Rule(NY2Option option, NY2Pin pin)
        {
            // Connection type is offered only for output pins whose output type is one of LED,
            // LED2Pulse, Strobe, Strobe2Pulse, B_P or RF. It reads OutputType.Value, so it sees
            // the value PIN_OutputType_Rule last set.
            pin.OutputOption.ConnectType.Enabled =
                (pin.IO.Value == PinIoModeType.OutPut)
                &&
                (pin.OutputOption.OutputType.Value == PinOutputType.LED || pin.OutputOption.OutputType.Value == PinOutputType.LED2Pulse
                || pin.OutputOption.OutputType.Value == PinOutputType.Strobe || pin.OutputOption.OutputType.Value == PinOutputType.Strobe2Pulse
                || pin.OutputOption.OutputType.Value == PinOutputType.B_P || pin.OutputOption.OutputType.Value == PinOutputType.RF)
            ;

            if (!pin.OutputOption.ConnectType.Enabled)
            {
                // Locked pins get a connection matching their output type: VCC for VCC or Free,
                // GND for anything else, B_Z included.
                if (pin.OutputOption.OutputType.Value == PinOutputType.VCC || pin.OutputOption.OutputType.Value == PinOutputType.Free)
                    pin.OutputOption.ConnectType.Value = ConnectType.VCC;
                else
                    pin.OutputOption.ConnectType.Value = ConnectType.GND;
            }
        }

        /// <summary>
        /// 編碼輸出脈衝 規則
        /// </summary>
        public static void OutputSignal_Rule(NY2Option option, NY2Pin pin)
        {
            // OutputSignalEnabled covers output pins only, while OutputSignalEnabled2 also admits
            // P2 when it serves internal feedback.
            pin.OutputSignalEnabled = (pin.IO.Value == PinIoModeType.OutPut);
            pin.OutputSignalEnabled2 = ((pin.IO.Value == PinIoModeType.OutPut)
                || ((option.InternalFeedback.Value == SwitchType.ENABLE)
                && (pin.PinType == PinType.P2)));
        }

        /// <summary>
        /// MIDI 檔編譯 依存規則
        /// </summary>
        public static void Midi_Encode_Finally_Rule(
            QToneProject project,
            NY2MidiSection section,
            List<byte> evDataBuffer, List<byte> otpDataBuffer,
            short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            // All of the section and project updates below run under project.Lock, so other code
            // taking the same lock sees either none or all of them.
            lock (project.Lock)
            {
                // The byte buffers are passed as arrays made from the lists by ToArray; the
                // section receives the encode result together with the tempo, play time, alignment
                // count and per-pin signal messages.
                section.ModifyEncodeData(
                    evDataBuffer.ToArray(), otpDataBuffer.ToArray(),
                    sourceData, midiTempo, playTime, alignmentAddressCount,
                    outputSignalMessage);

                //重載音源
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));

                //異動播放速度
                if ((section.MidiTempo > 0) && (isChangePlayTempo))
                    section.PlayTempo.Value = GlobalRule.GetPlayTempo(project.Chip.ICSeries, section.MidiTempo);

                //計算音源容量
                project.CalculateVoiceRomSize(section);

                //計算總容量
                project.CaculateTotalRomSize();

                // The cast yields null for a non-NY2 option object; then the feedback-dependent
                // list update is skipped but ModifyOutputSignal still runs.
                var option = (project.Option as NY2Option);

                // Only main-table steps that point at this exact section object are refreshed,
                // matched by reference equality.
                foreach (NY2Step step in project.Sentences[StepTableType.Main])
                {
                    // Steps that use other sections keep their output signals unchanged.
                    if (step.Section.Value == section)
                    {
                        // The flag passed for each pin is true only for P2 while internal feedback
                        // is on, matching the P2 case in OutputSignal_Rule.
                        foreach (PinType pinType in step.OutputSignal.Keys)
                        {
                            if (option != null)
                            {
                                GlobalRule.ModifyOutputSignalList(
                                    project.Chip.ICSeries,
                                    step, ((NY2Pin)project.Pins[pinType]),
                                    ((option.InternalFeedback.Value == SwitchType.ENABLE)
                                    && (pinType == PinType.P2)));
                            }

                            // Runs for every pin key of the step, whether or not the list update
                            // above ran.
                            GlobalRule.ModifyOutputSignal(step, pinType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 音源檔編譯 依存規則
        /// </summary>
        public static void Voice_Encode_Finally_Rule(QToneProject project, NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            // Same steps as Midi_Encode_Finally_Rule, done under the same project lock, but for a
            // voice section: the encode result replaces the section data and the sample rate
            // drives the play speed.
            lock (project.Lock)
            {
                // Stores the encoding result before the reload and the size calculations that
                // follow.
                section.ModifyEncodeData(result);

                //重載音源
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));

                //異動撥放速
                if ((section.SampleRate > 0) && (isChangePlaySpeed))
                    section.PlaySpeed.Value = GlobalRule.GetPlaySpeed(project.Chip.ICSeries, section.SampleRate);

                //計算音源容量
                project.CalculateVoiceRomSize(section);

                //計算總容量
                project.CaculateTotalRomSize();

                // A non-NY2 option gives null, which skips only the feedback-aware signal list
                // update.
                var option = (project.Option as NY2Option);

                // Steps with no section are skipped before the reference comparison.
                foreach (NY2Step step in project.Sentences[StepTableType.Main])
                {
                    if (step.Section.Value != null && step.Section.Value == section)
                    {
                        // P2 gets the feedback flag only while internal feedback is ON, as in the
                        // MIDI variant.
                        foreach (PinType pinType in step.OutputSignal.Keys)
                        {
                            if (option != null)
                            {
                                GlobalRule.ModifyOutputSignalList(
                                    project.Chip.ICSeries,
                                    step, ((NY2Pin)project.Pins[pinType]),
                                    ((option.InternalFeedback.Value == SwitchType.ENABLE)
                                    && (pinType == PinType.P2)));
                            }

                            // Applied to each of the step's pin keys after the optional list
                            // update.
                            GlobalRule.ModifyOutputSignal(step, pinType);
                        }
                    }
                }
            }
        }

        #region 01.Option 規則
        /// <summary>
        /// 音源選擇 規則
        /// </summary>
        public static void OPTION_VoiceSelect_Rule(NY2Option option)
        {
            // Voice select needs level sequential off. It is also refused when alarm snooze is on
            // and toggle or edge loop uses P1 or P2 as its key, mirroring the last clause of
            // OPTION_AlarmSnooze_Rule. Example: snooze ON, toggle ON, key P2 gives false.
            option.VoiceSelect.Enabled = 
                (option.LevelSequential.Value == SwitchType.DISABLE)
                && (!((option.AlarmSnooze.Value == SwitchType.ENABLE)
                      && (option.ToggleOnOff.Key.Value == PinType.P2 || option.ToggleOnOff.Key.Value == PinType.P1))
                    || ((option.ToggleOnOff.Value != SwitchType.ENABLE)
                        && (option.EdgeLoop.Value != SwitchType.ENABLE)));

            // Forced off when locked, which also frees P1 and P2 from the voice-select checks in
            // the pin rules.
            if (!option.VoiceSelect.Enabled)
                option.VoiceSelect.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// Toggle 隔離鍵 規則
        /// </summary>
        public static void OPTION_Toggle_Key_Rule(QToneProject project, NY2Option option)
        {
            // Toggle and edge loop share one key, so the key picker is open when either of them is
            // on.
            option.ToggleOnOff.Key.Enabled = (option.ToggleOnOff.Value == SwitchType.ENABLE) || (option.EdgeLoop.Value == SwitchType.ENABLE);

            if (option.ToggleOnOff.Key.Enabled)
            {
                // Starts from every pin the chip series offers and removes pins that are outputs
                // or are reserved by alarm snooze (P2) or the snooze plus voice-select case (P1).
                // Chip pins missing from project.Pins are not removed and stay allowed.
                var allPins = OptionFactory.GetList<PinType>(project.Chip.ICSeries, Core.ItemType.Pins);

                List<PinType> allowPins = new List<PinType>(allPins);

                foreach (var item in allPins.Where(item => project.Pins.ContainsKey(item))
                    .Select(item => new { item, pin = project.Pins[item] as NY2Pin })
                    .Where(e =>
                        ((e.pin != null) && (e.pin.IO.Value == PinIoModeType.OutPut))
                        || Is_AlarmSnooze_Key(option, e.item) || Is_Special_AlarmSnooze_Key(option, e.item)
                       ).Select(e => e.item))

                {
                    allowPins.Remove(item);
                }

                // Keeps the selectable key list in step with the allowed set: it adds a new entry
                // for each newly allowed pin and drops any entry whose pin is no longer allowed.
                foreach (var allPin in allPins)
                {
                    if (allowPins.Contains(allPin))
                    {
                        if (!option.ToggleOnOff.Key.List.ContainsKey(allPin))
                            option.ToggleOnOff.Key.List[allPin] = new BaseOption<PinType>(allPin, true, project.Chip.ICSeries);
                    }

                    if (!allowPins.Contains(allPin))
                    {
                        if (option.ToggleOnOff.Key.List.ContainsKey(allPin))
                            option.ToggleOnOff.Key.List.Remove(allPin);
                    }
                }

                // Re-sorts the list by the chip's pin order, since adding entries can leave it out
                // of order.
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(project.Chip.ICSeries, Core.ItemType.Pins));

                // If the current key became disallowed, the first allowed pin in chip order is
                // used. OPTION_Toggle_Rule and OPTION_EdgeLoop_Rule each lock their switch when
                // the same filtered list is empty, which keeps this list non-empty when they have
                // run first.
                if (!allowPins.Contains(option.ToggleOnOff.Key.Value))
                    option.ToggleOnOff.Key.Value = allowPins[0];
            }
            else
            {
                // With both switches off, the key is parked on P0.
                option.ToggleOnOff.Key.Value = PinType.P0;
            }
        }

        /// <summary>
        /// 循環 規則
        /// </summary>
        public static void OPTION_EdgeLoop_Rule(QToneProject project, NY2Option option)
        {
            // Edge loop depends on P0's trigger function, so without an NY2 pin at P0 the rule
            // leaves the option untouched.
            var pinA = project.Pins.ContainsKey(PinType.P0) ? (project.Pins[PinType.P0] as NY2Pin) : null;
            if (pinA == null)
                return;

            // Builds the same allowed key list as OPTION_Toggle_Key_Rule: chip pins minus outputs
            // and pins reserved by alarm snooze.
            var allPins = OptionFactory.GetList<PinType>(project.Chip.ICSeries, Core.ItemType.Pins);

            List<PinType> enablePins = new List<PinType>(allPins);

            foreach (var item in allPins.Where(item => project.Pins.ContainsKey(item))
                .Select(item => new { item, pin = project.Pins[item] as NY2Pin })
                .Where(e =>
                        ((e.pin != null) && (e.pin.IO.Value == PinIoModeType.OutPut))
                        || Is_AlarmSnooze_Key(option, e.item) || Is_Special_AlarmSnooze_Key(option, e.item)
                       ).Select(e => e.item))
            {
                enablePins.Remove(item);
            }

            // Edge loop needs toggle off, P0 set to RepeatTrigger and at least one usable key pin.
            // While edge loop is on, PIN_TriggerFunciton_Rule pins P0 to RepeatTrigger, so the
            // second condition keeps holding.
            option.EdgeLoop.Enabled = (option.ToggleOnOff.Value == SwitchType.DISABLE)
                && (pinA.InputOption.TriggerFunction.Value == PinTriggerFunciton.RepeatTrigger)
                && (enablePins.Count != 0);

            if (!option.EdgeLoop.Enabled)
                option.EdgeLoop.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// 腳位類型 規則
        /// </summary>
        public static void PIN_PinIOMode_Rule(NY2Option option, NY2Pin pin)
        {
            // A pin's IO mode is locked when an active switch claims it: the toggle key under
            // toggle or edge loop, P2 under alarm snooze or voice select, and P1 when snooze and
            // voice select are both on. Example: snooze ON, voice select ON locks P1 and P2.
            pin.IO.Enabled = ((option.EdgeLoop.Value != SwitchType.ENABLE) || (option.ToggleOnOff.Key.Value != pin.PinType))
                
                && ((option.ToggleOnOff.Value != SwitchType.ENABLE) || (option.ToggleOnOff.Key.Value != pin.PinType))

                && ((option.EdgeLoop.Value != SwitchType.ENABLE) || (option.ToggleOnOff.Key.Value != pin.PinType))

                && ((option.AlarmSnooze.Value != SwitchType.ENABLE) || pin.PinType != PinType.P2)

                && ((option.VoiceSelect.Value != SwitchType.ENABLE) || pin.PinType != PinType.P2)
                && (!((option.AlarmSnooze.Value == SwitchType.ENABLE) && (option.VoiceSelect.Value == SwitchType.ENABLE))
                    || (pin.PinType != PinType.P1));

            // Claimed pins are forced to input.
            if (!pin.IO.Enabled)
                pin.IO.Value = PinIoModeType.InPut;
        }

        /// <summary>
        /// 觸控切換 規則
        /// </summary>
        public static void OPTION_Toggle_Rule(QToneProject project, NY2Option option)
        {
            // Counts pins that could still serve as the toggle key, using the same filter as the
            // key rule.
            var allPins = OptionFactory.GetList<PinType>(project.Chip.ICSeries, Core.ItemType.Pins);

            List<PinType> enablePins = new List<PinType>(allPins);

            foreach (var item in allPins.Where(item => project.Pins.ContainsKey(item))
                    .Select(item => new { item, pin = project.Pins[item] as NY2Pin })
                    .Where(e =>
                        ((e.pin != null) && (e.pin.IO.Value == PinIoModeType.OutPut))
                        || Is_AlarmSnooze_Key(option, e.item) || Is_Special_AlarmSnooze_Key(option, e.item)
                           ).Select(e => e.item))
            {
                enablePins.Remove(item);
            }

           // Toggle and edge loop exclude each other, and toggle is also refused when no pin can
           // act as its key.
           option.ToggleOnOff.Enabled = (option.EdgeLoop.Value == SwitchType.DISABLE) && (enablePins.Count != 0);

            if (!option.ToggleOnOff.Enabled)
                option.ToggleOnOff.Value = SwitchType.DISABLE;
        }

        /// <summary>
        /// 重複觸發函數 規則
        /// </summary>
        public static void OPTION_LoopOnOff_Rule(NY2Option option)
        {
            // The loop on/off switch exists only under edge loop.
            option.LoopOnOff.Enabled = (option.EdgeLoop.Value == SwitchType.ENABLE);

            if (!option.LoopOnOff.Enabled)
                option.LoopOnOff.Value = SwitchType.DISABLE;
        }
        #endregion

        #region A 規則
        /// <summary>
        /// A 腳位 觸發函數 規則
        /// </summary>
        public static void PIN_TriggerFunciton_Rule(NY2Option option, NY2Pin pin)
        {
            // The trigger function rule applies to P0 alone; every other pin returns at once.
            if (pin.PinType != PinType.P0)
                return;

            // Edge loop fixes P0 to RepeatTrigger, which OPTION_EdgeLoop_Rule requires in turn.
            pin.InputOption.TriggerFunction.Enabled = (option.EdgeLoop.Value == SwitchType.DISABLE);

            if (!pin.InputOption.TriggerFunction.Enabled)
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.RepeatTrigger;
        }

        /// <summary>
        /// A 腳位 Rest 脈衝 規則
        /// </summary>
        public static void PIN_ResetOnOff_Rule(QToneProject project, NY2Option option, NY2Pin pin)
        {
            // The reset rule applies to P0 only.
            if (pin.PinType != PinType.P0)
                return;

            // True when no pin other than P0 is an input; with P0 as the only pin, All on the
            // remaining set is true.
            bool isInputPins = project.Pins.All(localPin => (localPin.Key == pin.PinType) || (localPin.Value.IO.Value != PinIoModeType.InPut));
            // True when some other pin is an output that is also the active internal feedback key.
            bool isExistInternalFeedback = project.Pins.Any(localPin => ((localPin.Value.IO.Value == PinIoModeType.OutPut) 
                                           && (localPin.Key != pin.PinType) && (option.InternalFeedback.Value == SwitchType.ENABLE) && (option.InternalFeedback.Key.Value == localPin.Key)
		                                   ));

            // Reset is offered only with RepeatTrigger, and then only if another input pin exists
            // or a feedback output pin exists. Example: P0 with RepeatTrigger, every other pin an
            // output and feedback off gives false, so Reset becomes OFF.
            pin.InputOption.Reset.Enabled = (pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.RepeatTrigger)
                && (!isInputPins
                || isExistInternalFeedback);

            if (!pin.InputOption.Reset.Enabled)
                pin.InputOption.Reset.Value = OKYResetSwitch.OFF;
        }
        #endregion

        #region D 規則
        /// <summary>
        /// D 句 開機自動播完成 規則
        /// </summary>
        public static void SENTENCE_POPSentences_Rule(QToneProject project, NY2Option option)
        {
            // The power-on play sentence is used by both power-on play and alarm snooze.
            project.Sentences.POPSentence.Enabled = (option.PowerOnPlay.Value == SwitchType.ENABLE) || (option.AlarmSnooze.Value == SwitchType.ENABLE);
        }

        /// <summary>
        /// D 句 分頁跳轉完成 規則
        /// </summary>
        public static void SENTENCE_JumpSentences_Rule(QToneProject project, NY2Option option)
        {
            // The jump sentence is tied to alarm snooze alone.
            project.Sentences.JumpSentence.Enabled = (option.AlarmSnooze.Value == SwitchType.ENABLE);
        }
        #endregion

        #region S 規則
        /// <summary>
        /// S 句 Sente End 規則
        /// </summary>
        public static void SENTENCE_SentenceRange_Rule(NY2Option option, NY2Pin pin)
        {
            // Ranges apply to input pins and to the active internal feedback key, except P2 while
            // voice select is on. Only Enabled is set; a locked pin keeps its Range value.
            pin.Range.Enabled =
                ((pin.IO.Value == PinIoModeType.InPut)
                || ((option.InternalFeedback.Value == SwitchType.ENABLE) && (pin.PinType == option.InternalFeedback.Key.Value)))
                && ((option.VoiceSelect.Value != SwitchType.ENABLE) || (pin.PinType != PinType.P2));
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// P2 is the snooze key whenever alarm snooze is ENABLE.
        /// </summary>
        private static bool Is_AlarmSnooze_Key(NY2Option option, PinType pinType)
        {
            return (option.AlarmSnooze.Value == SwitchType.ENABLE) && (pinType == PinType.P2); 
        }

        /// <summary>
        /// True for the shared toggle key only while edge loop is ENABLE.
        /// </summary>
        private static bool Is_EdgeLoop_Key(NY2Option option, PinType pinType)
        {
            return (option.EdgeLoop.Value == SwitchType.ENABLE) && (pinType == option.ToggleOnOff.Key.Value);
        }

        /// <summary>
        /// True for the shared toggle key only while toggle is ENABLE.
        /// </summary>
        private static bool Is_ToggleOnOff_Key(NY2Option option, PinType pinType)
        {
            return (option.ToggleOnOff.Value == SwitchType.ENABLE) && (option.ToggleOnOff.Key.Value == pinType);
        }
        /// <summary>
        /// P1 is reserved only when alarm snooze and voice select are both ENABLE.
        /// </summary>
        private static bool Is_Special_AlarmSnooze_Key(NY2Option option, PinType pinType)
        {
            return (option.AlarmSnooze.Value == SwitchType.ENABLE&&option.VoiceSelect.Value == SwitchType.ENABLE)
                &&(pinType == PinType.P1);
        }
        #endregion
    }
}
