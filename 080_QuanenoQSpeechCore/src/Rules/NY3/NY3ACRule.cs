/*
 * Static rules that keep an NY3 project's options, pins, sections and steps consistent with one
 * another. Most pin rules share one shape: a setting is enabled only when the pin's IO mode allows
 * it, and is otherwise reset to a fixed value. Because of this, their outcome depends on
 * IOModeRule, which derives the IO mode from PowerOnPlay, having run first. Encoding results pass
 * through Encode_Finally_Rule into ModifyMute, CalculateRomSize and ModifyStepOutputSignal, which
 * lock the section, the sentence table and the steps while they work.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ACRule
    {
        /// <summary>
        /// Loop can be chosen only while power-on play is OFF. Any other play value disables loop
        /// and forces it ON.
        /// </summary>
        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.OFF;
            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.ON;
            }
        }

        /// <summary>
        /// A系列防噪规则
        /// </summary>
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            // The cast throws when the option is not an NY3Option. Each anti-noise entry is
            // enabled only if the chip's list for this body and series contains it. A selected
            // value that became disabled falls back to OFF, while a selected value missing from
            // the list is kept.
            NY3Option projOpt = (NY3Option)project.Option;
            List<Decibel> decibels = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);
            foreach (KeyValuePair<Decibel, BaseOption<Decibel>> item in projOpt.PWMAntiNoise.List)
            {
                item.Value.Enabled = decibels.Contains(item.Key);
            }
            if (projOpt.PWMAntiNoise.List.ContainsKey(projOpt.PWMAntiNoise.Value) && !projOpt.PWMAntiNoise.List[projOpt.PWMAntiNoise.Value].Enabled)
            {
                projOpt.PWMAntiNoise.Value = Decibel.OFF;
            }
        }

        /// <summary>
        /// Any PowerOnPlay value other than OFF makes the pin an input; OFF makes it an output.
        /// </summary>
        public static void IOModeRule(NY3Pin pin, NY3Option option)
        {
            var isGeneral = option.PowerOnPlay.Value != SwitchType.OFF;
            pin.IO.Value = isGeneral ? PinIoModeType.INPUT : PinIoModeType.OUTPUT;
        }

        /// <summary>
        /// Enabled is set from the IO mode before the list rule runs, and a disabled output type is
        /// reset to MuteOnLoop.
        /// </summary>
        public static void OutputTypeRule(NY3Pin pin, ICBody body)
        {
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.OUTPUT;
            GlobalRule_NY3B.OutputTypeListRule_OKY(body, pin);
            if (!pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = PinOutputType.MuteOnLoop;
            }
        }

        /// <summary>
        /// For an input pin, changeDefaultValue decides whether the type is reset to H or kept; for
        /// any other IO mode the type becomes NONE.
        /// </summary>
        public static void InputTypeRule(NY3Pin pin, NY3Option option, bool changeDefaultValue)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (pin.InputOption.InputType.Enabled)
            {
                if (changeDefaultValue)
                {
                    pin.InputOption.InputType.Value = PinInputType.H;
                }
            }
            else
            {
                pin.InputOption.InputType.Value = PinInputType.NONE;
            }
        }

        public static void TriggerFunctionRule(NY3Pin pin)
        {
            pin.InputOption.TriggerFunction.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.NONE;
            }
        }

        public static void DebounceRule(NY3Pin pin)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.Debounce.Enabled)
            {
                pin.InputOption.Debounce.Value = DebounceType.OFF;
            }
        }

        /// <summary>
        /// When EL is disabled, its fallback follows PowerOnLoop: loop OFF gives EL, anything else
        /// gives EH. UH is evaluated before RI because RI's enabled state reads UH's value.
        /// </summary>
        public static void TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.EL.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = option.PowerOnLoop.Value == SwitchType.OFF ? PinTriggerMode1.EL : PinTriggerMode1.EH;
            }
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.UH.Enabled = pin.IO.Value == PinIoModeType.INPUT;
            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.OFF;
            }
        }

        /// <summary>
        /// RI is enabled only for an input pin whose UH is not ON. For example, an input pin with
        /// UH ON gets RI forced to OFF.
        /// </summary>
        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            pin.InputOption.TriggerMode.RI.Enabled = pin.IO.Value == PinIoModeType.INPUT && pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.ON;
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.OFF;
            }
        }

        /// <summary>
        /// Returns the mute length left after the EV data. With a maximum of 1000, 300 bytes leave
        /// 700, 1200 bytes give 0 rather than a negative value, and null data leaves the full 1000.
        /// </summary>
        public static int GetMaxMuteLength(int maxMuteLength, byte[] voiceData)
        {
            int evLen = 0;
            if (voiceData != null)
            {
                evLen = voiceData.Length;
            }
            int result = maxMuteLength - evLen;
            if (result < 0)
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Updates the section's ROM size and then the project total, both under the section's
        /// lock.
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
        /// Refreshes the output signal list and value of each pin for every LSB step that uses the
        /// given section; steps with no section are skipped. Locks are taken from the outermost
        /// inward: the table, the step, the step's section option, the section, and then each
        /// signal list.
        /// </summary>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            lock (project.Sentences[StepTableType.LSB])
            {
                foreach (var step in project.Sentences[StepTableType.LSB])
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
                                            if (OptionFactory.TryGetPin(project.Pins, key, out NY3Pin pin))
                                            {
                                                lock (step.OutputSignal[key].List)
                                                {
                                                    GlobalRule_NY3B.ModifyOutputSignalList_1(project.Chip.ICSeries, step, pin);
                                                    GlobalRule_NY3B.ModifyOutputSignal(step, key);
                                                }
                                            }
                                        }
                                        continue;
                                    }
                                    continue;
                                }
                            }
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the section's allowed mute length from the chip maximum and its EV data, and
        /// lowers the current mute to that length when it is larger. For example, a mute of 800
        /// with a limit of 700 becomes 700.
        /// </summary>
        internal static void ModifyMute(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                section.MaxMuteLength = GetMaxMuteLength(project.Chip.MaxMuteLength, section.EncodeData_EV);
                if (section.Mute.Value > section.MaxMuteLength)
                {
                    section.Mute.Value = section.MaxMuteLength;
                }
            }
        }

        /// <summary>
        /// Copies the samples, EV and OTP data, file type, sample rate and alignment count from the
        /// result into the section, and records the file's current write time via Reload. When
        /// isChangePlaySpeed is set, it also resets the section's speed to the project's. Mute, ROM
        /// size and step signals are updated after the section lock is released.
        /// </summary>
        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, Audio.Encode.NY3.NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                section.ModifySectionData(result.Info.SampleDatas.ToArray(), result.EvData.ToArray(), result.OtpData.ToArray(), result.Info.FileType, result.Info.Format.SamplesPerSecond, result.AlignmentAddressCount);
                section.Reload(System.IO.File.GetLastWriteTime(section.Path.Value));
                if (isChangePlaySpeed && project.Option is NY3Option option)
                {
                    section.PlaySpeed.Value = option.PlaySpeed.Value;
                }
            }
            ModifyMute(project, section);
            CalculateRomSize(project, section);
            ModifyStepOutputSignal(project, section);
        }

        /// <summary>
        /// Sentences are enabled when PowerOnPlay is OFF or when any pin is an input; an option
        /// that is not an NY3Option leaves Enabled unchanged.
        /// </summary>
        public static void SentenceRule(QSpeechProject project)
        {
            if (project.Option is NY3Option option)
            {
                project.Sentences.Enabled = new[] { option.PowerOnPlay.Value }.Any(item => item == SwitchType.OFF) || project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.INPUT);
            }
        }

        /// <summary>
        /// A single ROM size lookup collection shared by every caller of this class.
        /// </summary>
        public static readonly Quaneno.QSpeech.Core.Collection.RomSizeCollection_NY3AC ROMS = new Quaneno.QSpeech.Core.Collection.RomSizeCollection_NY3AC();
    }
}
