/*
 * Holds the NY2DA chip's static dependency rules. Most take a setting, compute whether it may be
 * edited from related options or the pin's IO mode, and when it is disabled force a fixed default
 * so hidden settings keep a known value. The connect-type rule additionally enables or disables
 * the single Inverter choice. The encode-finishing rule stores a MIDI section's converted data,
 * recalculates ROM sizes and refreshes the output signals of the main steps that use the section,
 * all under the project lock.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Stateless helpers; callers pass the option and pin objects they act on, and every method
    /// changes those objects in place.
    /// </summary>
    class NY2DARule
    {
        /// <summary>
        /// One shared ROM size table for the NY2DA chip, created when the class is first used.
        /// </summary>
        public static readonly RomSizeCollection_NY2DA ROMS = new RomSizeCollection_NY2DA();

        /// <summary>
        /// Power-on loop is editable only while power-on play is Off; otherwise it is forced On.
        /// </summary>
        public static void OPTION_PowerOnLoop_Rule(NY2Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.Off;
            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// The given pin must be in Input mode for power-on play to be editable; otherwise power-on
        /// play is forced Off.
        /// </summary>
        public static void OPTION_PowerOnPlay_Rule(NY2Option option, NY2Pin pin)
        {
            option.PowerOnPlay.Enabled = pin.IO.Value == PinIoModeType.Input;
            if (!option.PowerOnPlay.Enabled)
            {
                option.PowerOnPlay.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// Editable only in MIXED channel mode; any other mode forces the setting Off.
        /// </summary>
        public static void OPTION_Tone2EnvelopeAsTone1_Rule(NY2Option option)
        {
            option.Tone2EnvelopeAsTone1.Enabled = option.Channel.Value == ChannelModeType.MIXED;
            if (!option.Tone2EnvelopeAsTone1.Enabled)
            {
                option.Tone2EnvelopeAsTone1.Value = SwitchType.Off;
            }
        }

        /// <summary>
        /// Any non-input pin gets the EL trigger mode reset to FALLING.
        /// </summary>
        public static void PIN_TriggerMode_EL_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.TriggerMode.EL.Enabled = pin.IO.Value == PinIoModeType.Input;
            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.FALLING;
            }
        }

        public static void PIN_TriggerMode_UH_Rule(NY2Option option, NY2Pin pin)
        {
            // Disabled when the pin is not an input, or when internal feedback is Off and this pin
            // is the feedback key. Example: feedback Off, key B, pin B in Input gives disabled and
            // NORMAL.
            pin.InputOption.TriggerMode.UH.Enabled = pin.IO.Value == PinIoModeType.Input && (option.InternalFeedback.Value != SwitchType.Off || option.InternalFeedback.Key.Value != pin.PinType);
            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.NORMAL;
            }
        }

        public static void PIN_TriggerMode_IR_Rule(NY2Option option, NY2Pin pin)
        {
            // Depends on the UH value, so it must run after the UH rule to see the final UH
            // setting.
            pin.InputOption.TriggerMode.RI.Enabled = pin.IO.Value == PinIoModeType.Input && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.OR;
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                // When UH is OR the IR mode is locked to R13; otherwise a disabled IR falls back
                // to NORMAL.
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.OR)
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.R13;
                }
                else
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.NORMAL;
                }
            }
        }

        /// <summary>
        /// Input type is editable only for input pins, defaulting to PP.
        /// </summary>
        public static void PIN_InputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input;
            if (!pin.InputOption.InputType.Enabled)
            {
                pin.InputOption.InputType.Value = PinInputType.PP;
            }
        }

        /// <summary>
        /// Debounce is editable only for input pins, defaulting to SHORT.
        /// </summary>
        public static void PIN_Debounce_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.Input;
            if (!pin.InputOption.Debounce.Enabled)
            {
                pin.InputOption.Debounce.Value = DebounceType.SHORT;
            }
        }

        /// <summary>
        /// Editable only for output pins while internal feedback is on.
        /// </summary>
        public static void PIN_OutputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.Output && option.InternalFeedback.Value != SwitchType.Off;
            if (!pin.OutputOption.OutputType.Enabled)
            {
                // When disabled the default depends on feedback: Off gives PWM, anything else
                // CMOS, even for an input pin.
                pin.OutputOption.OutputType.Value = option.InternalFeedback.Value == SwitchType.Off ? PinOutputType.PWM : PinOutputType.CMOS;
            }
        }

        /// <summary>
        /// Connect type is editable only for output pins whose output type is one of the eight
        /// listed types.
        /// </summary>
        public static void PIN_ConnectedType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.ConnectType.Enabled = pin.IO.Value == PinIoModeType.Output && (pin.OutputOption.OutputType.Value == PinOutputType.INTERNAL_FEEDBACK ||
                pin.OutputOption.OutputType.Value == PinOutputType.CMOS ||

                pin.OutputOption.OutputType.Value == PinOutputType.VOL_0 ||
                pin.OutputOption.OutputType.Value == PinOutputType.VOL_1 ||
                pin.OutputOption.OutputType.Value == PinOutputType.VOL_2 ||
                pin.OutputOption.OutputType.Value == PinOutputType.VOL_3 ||

                pin.OutputOption.OutputType.Value == PinOutputType.PWM_ENV1 ||
                pin.OutputOption.OutputType.Value == PinOutputType.PWM_ENV2);

            // A disabled connect type becomes Inverter for PWM or EXTERNAL_FEEDBACK outputs and
            // OpenDrain for every other case.
            if (!pin.OutputOption.ConnectType.Enabled)
            {
                if (pin.OutputOption.OutputType.Value == PinOutputType.PWM || pin.OutputOption.OutputType.Value == PinOutputType.EXTERNAL_FEEDBACK)
                {
                    pin.OutputOption.ConnectType.Value = ConnectType.Inverter;
                }
                else
                {
                    pin.OutputOption.ConnectType.Value = ConnectType.OpenDrain;
                }
            }
            // The Inverter choice is disabled only when connect type is editable and the output
            // type is INTERNAL_FEEDBACK or CMOS. Example: a CMOS output pin can still choose a
            // connect type but not Inverter.
            pin.OutputOption.ConnectType.List[ConnectType.Inverter].Enabled =
                !pin.OutputOption.ConnectType.Enabled ||
                !(pin.OutputOption.OutputType.Value == PinOutputType.INTERNAL_FEEDBACK ||
                  pin.OutputOption.OutputType.Value == PinOutputType.CMOS);
            // A value left on the now-unavailable Inverter choice is moved to OpenDrain.
            if (!pin.OutputOption.ConnectType.List[ConnectType.Inverter].Enabled && pin.OutputOption.ConnectType.Value == ConnectType.Inverter)
            {
                pin.OutputOption.ConnectType.Value = ConnectType.OpenDrain;
            }
        }

        /// <summary>
        /// Handles either patch setting; isSecondPatchSetting marks the second one, which is also
        /// tied to the channel mode.
        /// </summary>
        public static void OPTION_PatchSetting_Rule(QToneProject project, NY2Option option, ListRuleOption<PatchSettingType> patchSetting,bool isSecondPatchSetting)
        {
            // OTP chips disable both patch settings; the second one is also disabled in SUMMING
            // channel mode.
            patchSetting.Enabled = !project.Chip.IsOTP && (!isSecondPatchSetting || option.Channel.Value != ChannelModeType.SUMMING);
            if (!patchSetting.Enabled)
            {
                // On OTP chips it is cleared to Nothing; otherwise the disabled setting copies
                // Tone1's patch setting.
                patchSetting.Value = project.Chip.IsOTP ? PatchSettingType.Nothing : project.Tone1Patch.PatchSetting.Value;
            }
            else if (isSecondPatchSetting)
            {
                if(option.Channel.Value == ChannelModeType.SUMMING)
                {
                    patchSetting.Value = project.Tone1Patch.PatchSetting.Value;
                }
            }
        }

        /// <summary>
        /// Sets two output signal flags from the pin's IO mode.
        /// </summary>
        public static void OutputSignal_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputSignalEnabled = pin.IO.Value == PinIoModeType.Output;
            // The second flag also covers pin B when internal feedback is Off, even if B is not an
            // output.
            pin.OutputSignalEnabled2 = pin.IO.Value == PinIoModeType.Output || (option.InternalFeedback.Value == SwitchType.Off && pin.PinType == PinType.B);
        }

        /// <summary>
        /// Finishes a MIDI encode: stores the buffers on the section, reloads it, optionally
        /// recomputes its play tempo, updates ROM sizes and refreshes output signals of steps that
        /// use the section.
        /// </summary>
        public static void Midi_Encode_Finally_Rule(QToneProject project, NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte,List<NY2ConverterMessage>> outputSignalMessage,bool isChangePlayTempo = true)
        {
            // Everything runs under the project lock, so these updates to shared project state do
            // not overlap with other code that takes the same lock.
            lock (project.Lock)
            {
                section.ModifyEncodeData(evDataBuffer.ToArray(), otpDataBuffer.ToArray(), sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage);
                // Reload receives the MIDI file's last write time, read from the section's current
                // path.
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));
                // The play tempo is recomputed only when the encoded MIDI tempo is positive and
                // the caller allows it; isChangePlayTempo false keeps the current tempo.
                if (section.MidiTempo > 0 & isChangePlayTempo)
                {
                    section.PlayTempo.Value = Rules.GlobalRule.GetPlayTempo(project.Chip.ICSeries, section.MidiTempo);
                }
                // The section's ROM size is recalculated before the project total, so the total
                // includes the new section size.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();

                NY2Option option = project.Option as NY2Option;
                // Only steps of the main step table are checked.
                foreach (NY2Step step in project.Sentences[StepTableType.Main])
                {
                    // Casting both sides to object forces a reference comparison, so only steps
                    // that point to this exact section instance match.
                    if ((object)step.Section.Value == (object)section)
                    {
                        foreach (PinType pinType in step.OutputSignal.Keys)
                        {
                            if (option != null)
                            {
                                // The output signal list is rebuilt only when the option is
                                // NY2Option, but the signal itself is modified for every pin key
                                // either way.
                                GlobalRule.ModifyOutputSignalList(project.Chip.ICSeries, step,(NY2Pin)project.Pins[pinType],option.InternalFeedback.Value == SwitchType.Off && pinType == PinType.B);
                            }
                            GlobalRule.ModifyOutputSignal(step, pinType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OTP chips cannot change the channel mode and are forced to MIXED.
        /// </summary>
        public static void OPTION_Channel_Rule(QToneProject project,NY2Option option)
        {
            option.Channel.Enabled = !project.Chip.IsOTP;
            if (!option.Channel.Enabled)
            {
                option.Channel.Value = ChannelModeType.MIXED;
            }
        }
    }
}
