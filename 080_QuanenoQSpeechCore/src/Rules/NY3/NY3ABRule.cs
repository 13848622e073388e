/*
 * Keeps an NY3 project's options, pins and sections consistent with each other. Each pin rule
 * enables a setting only when the pin's IO mode or the power-on options make it apply, and
 * otherwise forces a fixed value into it. Encode_Finally_Rule runs after encoding: it stores the
 * encoder output in the section, then calls ModifyMute, CalculateRomSize and
 * ModifyStepOutputSignal in that order to update the mute limit, the ROM totals and the OKY step
 * output signals. Sections, steps and step lists are shared project objects, so the section and
 * step work is done while holding locks on them.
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
    class NY3ABRule
    {
        /// <summary>
        /// A single static ROM-size table shared by every caller; NY3ABRule_ModifyRecommedIC passes
        /// its GetROMSize when it picks a recommended IC.
        /// </summary>
        static public readonly RomSizeCollection_NY3AB ROMS = new RomSizeCollection_NY3AB();

        public static void OPTION_PowerOnLoopRule(NY3Option option)
        {
            // Power-on loop can only be edited while power-on play is OFF. When it is locked, it
            // is forced to ON, so a locked loop option always reads ON.
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType.OFF;
            if (option.PowerOnLoop.Enabled == false)
                option.PowerOnLoop.Value = SwitchType.ON;
        }
        
        public static void OPTION_PWMAntiNoiseRule(QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;

            // These are the anti-noise levels the selected chip and series allow. An entry stays
            // enabled only if it appears in this list.
            var db = ChipFactory.GetPWMAntiNoiseOptionList(project.Chip.Value, project.Chip.Series);

            foreach (var item in option.PWMAntiNoise.List)
                item.Value.Enabled = db.Contains(item.Key);

            // A current value that the chip no longer allows falls back to NONE. A value that is
            // not a key in the list at all is left unchanged.
            if (option.PWMAntiNoise.List.ContainsKey(option.PWMAntiNoise.Value) &&
               option.PWMAntiNoise.List[option.PWMAntiNoise.Value].Enabled == false)
                option.PWMAntiNoise.Value = Decibel.NONE;
        }

        public static void IOModeRule(NY3Option option, NY3Pin pin)
        {
            // IO mode is editable only when power-on play is OFF and loop is ON. Otherwise it is
            // derived from the loop setting: play ON with loop ON gives input (I), and play OFF
            // with loop OFF gives output (O).
            pin.IO.Enabled = option.PowerOnPlay.Value == SwitchType.OFF && option.PowerOnLoop.Value == SwitchType.ON;
            if (pin.IO.Enabled == false)
                pin.IO.Value = (option.PowerOnLoop.Value == SwitchType.OFF ? PinIoModeType.O : PinIoModeType.I);
        }

        public static void OutputTypeRule(NY3Pin pin, ICBody body)
        {
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType.O;

            // The type list is rebuilt before the reset below, so a pin that is not an output ends
            // with BOTH whatever the list rule chose.
            GlobalRule_NY3B.OutputTypeListRule_OKY(body, pin);

            if (pin.OutputOption.OutputType.Enabled == false)
                pin.OutputOption.OutputType.Value = PinOutputType.BOTH;
        }

        public static void InputTypeRule(NY3Pin pin)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.I;
            if (pin.InputOption.InputType.Enabled == false)
                pin.InputOption.InputType.Value = PinInputType.NONE;
        }

        public static void TriggerFunctionRule(NY3Pin pin)
        {
            pin.InputOption.TriggerFunction.Enabled = pin.IO.Value == PinIoModeType.I;
            if (pin.InputOption.TriggerFunction.Enabled == false)
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.EDGE;
        }

        public static void DebounceRule(NY3Pin pin)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.I;
            if (pin.InputOption.Debounce.Enabled == false)
                pin.InputOption.Debounce.Value = DebounceType.YES;
        }

        public static void TriggerModeRule(NY3Pin pin, NY3Option option)
        {
            // EL is only editable for input pins. When it is locked, its value follows the loop
            // option: TG if loop is OFF, EL otherwise.
            pin.InputOption.TriggerMode.EL.Enabled = pin.IO.Value == PinIoModeType.I;
            if (pin.InputOption.TriggerMode.EL.Enabled == false)
                pin.InputOption.TriggerMode.EL.Value = (option.PowerOnLoop.Value == SwitchType.OFF ? PinTriggerMode1.TG : PinTriggerMode1.EL);

            // UH must be settled before RI, because the RI rule reads UH's value.
            PIN_TriggerModeRule_UH(pin, option);
            PIN_TriggerModeRule_RI(pin, option);
        }

        public static void PIN_TriggerModeRule_UH(NY3Pin pin, NY3Option option)
        {
            // UH is editable only on input pins while power-on play is ON; otherwise it is forced
            // to H.
            pin.InputOption.TriggerMode.UH.Enabled = (pin.IO.Value == PinIoModeType.I) && (option.PowerOnPlay.Value == SwitchType.ON);
            if (pin.InputOption.TriggerMode.UH.Enabled == false)
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.H;
        }

        public static void PIN_TriggerModeRule_RI(NY3Pin pin, NY3Option option)
        {
            // RI is editable only on input pins whose UH value is not UH; otherwise it is forced
            // to IR.
            pin.InputOption.TriggerMode.RI.Enabled = (pin.IO.Value == PinIoModeType.I) && (pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.UH);
            if (pin.InputOption.TriggerMode.RI.Enabled == false)
                pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.IR;
        }

        /// <summary>
        /// Returns the amount of mute that can be used for a section.
        /// </summary>
        /// <param name="voiceData">The voice data, mutes are subtracted from the available space.</param>
        /// <returns>The amount of mute that can be used for a section.</returns>
        public static int GetMaxMuteLengt(byte[] voiceData, int maxVoiceLength)
        {
            // With null data nothing is subtracted, so the whole maxVoiceLength is available for
            // mute.
            int voiceLength = 0;
            if (voiceData != null) //Voice Data
                voiceLength = voiceData.Length * 2;

            int result = maxVoiceLength - voiceLength;

            // Data longer than half the maximum makes the result negative, and it is clamped to 0.
            // For example, 600 bytes against 1000 gives 1000 - 1200, which returns 0.
            return result < 0 ? 0 : result;
        }

        public static void OutputSignalRule(NY3Pin pin)
        {
            // Output signals are only offered on pins in output mode.
            pin.OutputSignalEnabled = pin.IO.Value == PinIoModeType.O;
        }

        /// <summary>
        /// Recalculate the rom size for a section
        /// </summary>
        /// <param name="project">Load a Quaneno Speech 3 project.</param>
        /// <param name="section">A single section.</param>
        internal static void CalculateRomSize(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                // The section's voice size is recomputed first, because the project total is
                // summed afterwards and must include the new figure.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();
            }
        }

        /// <summary>
        /// This method is ONLY used for OKY flash-memory switch.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="section"></param>
        internal static void ModifyStepOutputSignal(QSpeechProject project, NY3Section section)
        {
            // Locks are always taken in the same nesting order: the OKY step list, then the step,
            // then its section option, then the section object.
            lock (project.Sentences[StepTableType.OKY])
            {
                foreach (var step in project.Sentences[StepTableType.OKY])
                {
                    lock (step)
                    {
                        lock (step.Section)
                        {
                            if (step.Section.Value != null)
                            {
                                lock (step.Section.Value)
                                {
                                    // Only steps that point at the given section are updated;
                                    // every other step is left as it is.
                                    if (step.Section.Value == section)
                                    {
                                        foreach (var pin in step.OutputSignal.Keys)
                                        {
                                            // Output-signal keys that do not resolve to an NY3Pin
                                            // in the project's pins are skipped.
                                            if (OptionFactory.TryGetPin<NY3Pin>(project.Pins, pin, out NY3Pin nyPin))
                                            {
                                                lock (step.OutputSignal[pin].List)
                                                {
                                                    // For each matching pin, the signal list is rebuilt
                                                    // for the chip series first, and then the step's
                                                    // signal for that pin is adjusted.
                                                    GlobalRule_NY3B.ModifyOutputSignalList_1(project.Chip.ICSeries, step, nyPin);
                                                    GlobalRule_NY3B.ModifyOutputSignal(step, pin);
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

        internal static void ModifyMute(QSpeechProject project, NY3Section section)
        {
            lock (section)
            {
                // Updates mutes
                section.MaxMuteLength = GetMaxMuteLengt(
                    section.EncodeData_EV,
                    project.Chip.MaxVoiceLength);

                // A mute that no longer fits the recomputed limit is cut down to it. A mute within
                // the limit is kept.
                if (section.Mute.Value > section.MaxMuteLength)
                {
                    section.Mute.Value = section.MaxMuteLength;
                }
            }
        }

        public static void Encode_Finally_Rule(QSpeechProject project, NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed)
        {
            lock (section)
            {
                // Sets values
                section.ModifySectionData(
                    result.Info.SampleDatas.ToArray(),
                    result.EvData.ToArray(),
                    result.OtpData.ToArray(),
                    result.Info.FileType,
                    result.Info.Format.SamplesPerSecond,
                    result.AlignmentAddressCount);

                // The section is reloaded using the audio file's current last-write time, so the
                // section records the same file state that was just encoded.
                section.Reload(new FileInfo(section.Path.Value).LastWriteTime);

                // The section's play speed follows the project option, only for NY3 projects and
                // only when a play-speed change is requested.
                if (isChangePlaySpeed && project.Option is NY3Option option)
                    section.PlaySpeed.Value = option.PlaySpeed.Value;
            }

            // Updates mutes
            ModifyMute(project, section);

            // Updates rom size
            CalculateRomSize(project, section);

            // Updates voice table and step table
            ModifyStepOutputSignal(project, section);
        }

        public static void SentenceRule(QSpeechProject project)
        {
            if (project.Option is NY3Option option)
            {
                // The step tables stay usable when power-on play is OFF or at least one pin is an
                // input. A project whose option is not NY3Option is left unchanged.
                project.Sentences.Enabled = option.PowerOnPlay.Value == SwitchType.OFF ||
                                         project.Pins.Any(pin => pin.Value.IO.Value == PinIoModeType.I);
            }
        }
    }
}
