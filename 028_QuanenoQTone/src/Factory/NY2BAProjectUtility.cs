/*
 * Carries settings from one QToneProject to another for projects with NY2 options, by overriding
 * steps of AbstractProjectUtility. SetOption copies the option switches, voltage and PWM, plus the
 * pin keys of internal feedback and toggle on/off, and SetAfterOption copies the toggle pin key
 * again. SetPin copies one pin's input settings, plus either its I/O and output settings or, for a
 * trigger pin, its trigger function and reset. SpecialTreatment appends an empty trailing voice
 * section, MIDI section or Number0 step when the last one is in use and room remains. The mute
 * section, second sentence page and POPSentence_2nd steps are no-ops.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Factory
{
    internal class NY2BAProjectUtility : AbstractProjectUtility
    {
        protected override void SetOption(QToneProject originProject, QToneProject destProject)
        {
            NY2Option ori = originProject.Option as NY2Option;
            NY2Option dest = destProject.Option as NY2Option;

            // If either project's option is not an NY2Option, nothing is copied.
            if (ori == null || dest == null)
            {
                return;
            }

            QToneProjectFactory.SetValue<VoltageType>(ori.VDD, dest.VDD);
            QToneProjectFactory.SetValue<SwitchType>(ori.PowerOnPlay, dest.PowerOnPlay);
            QToneProjectFactory.SetValue<SwitchType>(ori.PowerOnLoop, dest.PowerOnLoop);
            QToneProjectFactory.SetValue<SwitchType>(ori.AlarmSnooze, dest.AlarmSnooze);
            QToneProjectFactory.SetValue<SwitchType>(ori.ToggleOnOff, dest.ToggleOnOff);
            QToneProjectFactory.SetValue<SwitchType>(ori.InternalFeedback, dest.InternalFeedback);
            QToneProjectFactory.SetValue<PinType>(ori.InternalFeedback.Key, dest.InternalFeedback.Key);
            QToneProjectFactory.SetValue<SwitchType>(ori.EdgeLoop, dest.EdgeLoop);
            QToneProjectFactory.SetValue<SwitchType>(ori.LoopOnOff, dest.LoopOnOff);

            QToneProjectFactory.SetValue<PinType>(ori.ToggleOnOff.Key, dest.ToggleOnOff.Key);
            QToneProjectFactory.SetValue<SwitchType>(ori.VoiceSelect, dest.VoiceSelect);
            QToneProjectFactory.SetValue<SwitchType>(ori.LevelSequential, dest.LevelSequential);
            QToneProjectFactory.SetValue<SwitchType>(ori.NoiseTrigger, dest.NoiseTrigger);
            QToneProjectFactory.SetValue<PWMTypes>(ori.PWM, dest.PWM);
            QToneProjectFactory.SetValue<SwitchType>(ori.LVR, dest.LVR);
            QToneProjectFactory.SetValue<SwitchType>(ori.Tone2EnvelopeAsTone1, dest.Tone2EnvelopeAsTone1);
            QToneProjectFactory.SetValue<SwitchType>(ori.Tone2PatchAsTone1, dest.Tone2PatchAsTone1);
        }

        protected override void SetAfterOption(QToneProject originProject, QToneProject destProject)
        {
            //當 Setting TriggerPin 時要顯示 0ms 的消除, 所以要先設一次
            NY2Option ori = originProject.Option as NY2Option;
            NY2Option dest = destProject.Option as NY2Option;

            if (ori == null || dest == null)
            {
                return;
            }

            QToneProjectFactory.SetValue<PinType>(ori.ToggleOnOff.Key, dest.ToggleOnOff.Key);
        }

        protected override void SetPin(PinType key, QToneProject originProject, QToneProject destProject)
        {
            NY2Pin originPin = originProject.Pins[key] as NY2Pin;
            NY2Pin destPin = destProject.Pins[key] as NY2Pin;
            if (originPin == null || destPin == null)
            {
                return;
            }

            // Trigger pins keep the I/O mode already in the destination; only non-trigger pins
            // copy it.
            if (!IsTriggerPin(key))
            {
                QToneProjectFactory.SetValue<PinIoModeType>(originPin.IO, destPin.IO);
            }
            QToneProjectFactory.SetValue<PinInputType>(originPin.InputOption.InputType, destPin.InputOption.InputType);
            QToneProjectFactory.SetValue<PinTriggerMode1>(originPin.InputOption.TriggerMode.EL, destPin.InputOption.TriggerMode.EL);
            QToneProjectFactory.SetValue<PinTriggerMode2>(originPin.InputOption.TriggerMode.UH, destPin.InputOption.TriggerMode.UH);
            QToneProjectFactory.SetValue<PinTriggerMode3>(originPin.InputOption.TriggerMode.RI, destPin.InputOption.TriggerMode.RI);
            QToneProjectFactory.SetValue<DebounceType>(originPin.InputOption.Debounce, destPin.InputOption.Debounce);
            
            // Non-trigger pins end here with output type and connection, so the trigger function
            // and reset below apply only to trigger pins.
            if (!IsTriggerPin(key))
            {
                QToneProjectFactory.SetValue<PinOutputType>(originPin.OutputOption.OutputType, destPin.OutputOption.OutputType);
                QToneProjectFactory.SetValue<ConnectType>(originPin.OutputOption.ConnectType, destPin.OutputOption.ConnectType);
                return;
            }

            QToneProjectFactory.SetValue<PinTriggerFunciton>(originPin.InputOption.TriggerFunction, destPin.InputOption.TriggerFunction);
            QToneProjectFactory.SetValue<OKYResetSwitch>(originPin.InputOption.Reset, destPin.InputOption.Reset);
        }

        protected override void SetMuteSection(QToneProject originProject, QToneProject destProject)
        {
        }

        protected override void SetSentences_Page2(QToneProject originProject, QToneProject destProject)
        {
        }

        protected override void SpecialTreatment(QToneProject destProject)
        {
            // A voice section is appended only when the last one holds a path or a non-zero mute
            // value, and only if the count after adding stays within Max. For example, with Max 8,
            // seven sections leave room for one more, while eight leave none.
            if (destProject.VoiceSection.Items.Count > 0)
            {
                NY2VoiceSection voiceSection = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                if (voiceSection != null)
                {
                    if (!string.IsNullOrEmpty(voiceSection.Path.Value) || voiceSection.Mute.Value != 0)
                    {
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            //NY 只能使用 38 新增
                            destProject.AddVoiceSection(VoiceEncodingFactor.Factor38);
                        }
                    }
                }
            }

            if (destProject.MidiSection.Items.Count > 0)
            {
                //取新增的最後一個 MidiSection
                NY2MidiSection midi = destProject.MidiSection.Items[destProject.MidiSection.Items.Count - 1] as NY2MidiSection;
                // MIDI sections follow the same rule, but only a non-empty path counts as use; the
                // new section gets tempo F117.
                if (midi != null && !string.IsNullOrEmpty(midi.Path.Value))
                {
                    if (destProject.MidiSection.Items.Count + 1 <= destProject.MidiSection.Max)
                    {
                        destProject.AddMidiSection(PlayTempo.F117);
                    }
                }
            }

            // Applies to table Number0 only. When its last step points to a section, a step with
            // the same sentence number and a null section is appended, if capacity allows.
            if (destProject.Sentences.Items[StepTableType.Number0].Count > 0)
            {
                NY2Step s = destProject.Sentences.Items[StepTableType.Number0][destProject.Sentences.Items[StepTableType.Number0].Count - 1];
                if (s.Section.Value != null)
                {
                    if (destProject.Sentences[StepTableType.Number0].Count + 1 <= destProject.Sentences[StepTableType.Number0].MaxStepCount)
                    {
                        destProject.AddStep(StepTableType.Number0, s.SentenceNO, null);
                    }
                }
            }
        }

        protected override void POPSentence_2nd(QToneProject originProject, QToneProject destProject)
        {
        }
    }
}
