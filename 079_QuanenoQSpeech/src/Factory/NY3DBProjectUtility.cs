/*
 * Adapts the NY3 project-conversion hooks to DB projects, which carry a second sentence collection
 * (Sentences_Page2) and a second set of pin input options. SetOption and SetPin pass each origin
 * field, together with its destination counterpart, to SetValue. They cover more settings than the
 * CB variant, including motor recovery, mode switch, special SC and the _2nd settings.
 * SetAfterOption handles only the ToggleOnOff key pin. SpecialTreatment works on the destination
 * alone: it appends a trailing voice section and mute section, and a trailing step to every
 * sentence table whose last step is in use while capacity remains. POPSentence_2nd and
 * SetSentences_Page2 are not overridden, so the base class versions run.
 */
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// NY3DB-系歷邈蝳
    /// </summary>
    internal class NY3DBProjectUtility : AbstractNY3ProjectUtility
    {
        /// <summary>
        /// Pairs only the ToggleOnOff key pin. The switch itself, and the keys of ModeSwitch and
        /// SpecialSC, are paired in SetOption.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            var originOption = originProject.Option as NY3Option;
            var destOption = destProject.Option as NY3Option;

            if (originOption == null || destOption == null)
                return;

            SetValue<PinType>(originOption.ToggleOnOff.Key, destOption.ToggleOnOff.Key);
        }

        protected override void SpecialTreatment(QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                NY3Section voice = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (voice != null)
                {
                    // A trailing voice section counts as used when it has a non-empty path or a
                    // nonzero mute value. Only then is another section considered.
                    if (!string.IsNullOrEmpty(voice.Path.Value) || voice.Mute.Value != 0)
                    {
                        // Room check: with 3 items and Max 4, 3 + 1 <= 4 adds a section. With 4
                        // items, 5 > 4 skips it.
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection(VoiceEncodingFactor.AutoSelect);
                        }
                    }
                }
            }

            if (destProject.MuteSection.Items.Count > 0)
            {
                NY3Section mute = destProject.MuteSection.Items[destProject.MuteSection.Items.Count - 1];
                // A mute section is appended only when the last one has a nonzero mute value and
                // there is room. The new section gets 0 and the last one's play speed.
                if (mute != null && mute.Mute.Value != 0 && destProject.MuteSection.Items.Count + 1 <= destProject.MuteSection.Max)
                {
                    destProject.AddMuteSection(0, mute.PlaySpeed.Value);
                }
            }

            // Walks both sentence collections against both page keys, checking up to four tables,
            // and may append one step to each.
            foreach (Option_Sentence sentences in new []{ destProject.Sentences, destProject.Sentences_Page2 })
            {
                foreach (StepTableType type in new []{ StepTableType.Page1, StepTableType.Page2 })
                {
                    // A collection may lack a page key. The ContainsKey check skips that
                    // combination instead of indexing a missing entry.
                    if (sentences.Items.ContainsKey(type))
                    {
                        var originStep = sentences.Items[type];
                        if (originStep.Count > 0)
                        {
                            NY3Step step = originStep[originStep.Count - 1];
                            // The last step must reference a section, and the table must be below
                            // MaxStepCount. For example, a table holding 10 steps with
                            // MaxStepCount 10 gets nothing, because 11 > 10.
                            if (step.Section.Value != null && sentences[type].Count + 1 <= sentences[type].MaxStepCount)
                            {
                                // The collection decides which add method runs. Tables of
                                // Sentences go through AddStep and tables of Sentences_Page2
                                // through AddStep_Page2, each with the same page key and the last
                                // step's SentenceNO.
                                if (!sentences.Equals(destProject.Sentences_Page2))
                                {
                                    destProject.AddStep(type, step.SentenceNO, null);
                                }
                                else
                                {
                                    destProject.AddStep_Page2(type, step.SentenceNO, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 稷隞饔
        /// </summary>
        protected override void SetOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            var originOption = originProject.Option as NY3Option;
            var destOption = destProject.Option as NY3Option;

            if (originOption == null || destOption == null)
                return;

            // This opening block matches the CB option set. The settings that follow it are
            // specific to DB projects.
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(originOption.VDD, destOption.VDD);
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(originOption.LVRVoltage, destOption.LVRVoltage);
            SetValue<Quaneno.Bin.Core.Options.Decibel>(originOption.PWMAntiNoise, destOption.PWMAntiNoise);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.PowerOnPlay, destOption.PowerOnPlay);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.PowerOnLoop, destOption.PowerOnLoop);
            SetValue<Quaneno.Bin.Core.Options.InternalFeedbackType>(originOption.InternalFeedback, destOption.InternalFeedback);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.ToggleOnOff, destOption.ToggleOnOff);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.POPInterrupt, destOption.POPInterrupt);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.LVR, destOption.LVR);
            SetValue<Quaneno.Bin.Core.Options.PWMTypes>(originOption.PWM, destOption.PWM);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.AntiNoise, destOption.AntiNoise);

            // Motor recovery is paired as a switch and then through its signal type and its output
            // and input pins. Each sub-field needs its own SetValue call.
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.MotorRecover, destOption.MotorRecover);
            SetValue<Quaneno.Bin.Core.Options.RecoverSignalType>(originOption.MotorRecover.Signal, destOption.MotorRecover.Signal);
            SetValue<Quaneno.Bin.Core.Options.PinType>(originOption.MotorRecover.OutputPin, destOption.MotorRecover.OutputPin);
            SetValue<Quaneno.Bin.Core.Options.PinType>(originOption.MotorRecover.InputPin, destOption.MotorRecover.InputPin);

            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.PauseResume, destOption.PauseResume);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.ModeSwitch, destOption.ModeSwitch);
            // The mode-switch key pin is paired right after the ModeSwitch switch, as is the
            // SpecialSC key below.
            SetValue<Quaneno.Bin.Core.Options.PinType>(originOption.ModeSwitch.Key, destOption.ModeSwitch.Key);
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.TableRandom, destOption.TableRandom);
            SetValue<Quaneno.Bin.Core.Options.OKYSentenceType>(originOption.OKY1Sentence, destOption.OKY1Sentence);
            SetValue<Quaneno.Bin.Core.Options.KeyPriorityType>(originOption.KeyPriority, destOption.KeyPriority);

            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.OneWire, destOption.OneWire);

            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.SpecialSC, destOption.SpecialSC);
            SetValue<Quaneno.Bin.Core.Options.PinType>(originOption.SpecialSC.Key, destOption.SpecialSC.Key);

            // The second POP interrupt switch belongs to the page-two settings.
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.POPInterrupt_2nd, destOption.POPInterrupt_2nd);
        }

        /// <summary>
        /// 稷隞PIN
        /// </summary>
        protected override void SetPin(PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            // The pin is looked up under the same key in both projects. If either side is not an
            // NY3Pin, the method returns.
            var originPin = originProject.Pins[key] as NY3Pin;
            var destPin = destProject.Pins[key] as NY3Pin;

            if (originPin == null || destPin == null)
                return;

            SetValue<Quaneno.Bin.Core.Options.PinIoModeType>(originPin.IO, destPin.IO);
            SetValue<Quaneno.Bin.Core.Options.PinInputType>(originPin.InputOption.InputType, destPin.InputOption.InputType);
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode1>(originPin.InputOption.TriggerMode.EL, destPin.InputOption.TriggerMode.EL);
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode2>(originPin.InputOption.TriggerMode.UH, destPin.InputOption.TriggerMode.UH);
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode3>(originPin.InputOption.TriggerMode.RI, destPin.InputOption.TriggerMode.RI);
            SetValue<Quaneno.Bin.Core.Options.DebounceType>(originPin.InputOption.Debounce, destPin.InputOption.Debounce);
            // The trigger function and the reset switch are paired only for keys accepted by
            // IsTriggerPin.
            if (IsTriggerPin(key))
            {
                SetValue<Quaneno.Bin.Core.Options.PinTriggerFunciton>(originPin.InputOption.TriggerFunction, destPin.InputOption.TriggerFunction);
            }
            SetValue<Quaneno.Bin.Core.Options.SinkCurrentType>(originPin.OutputOption.SinkCurrent, destPin.OutputOption.SinkCurrent);
            SetValue<Quaneno.Bin.Core.Options.PinOutputType>(originPin.OutputOption.OutputType, destPin.OutputOption.OutputType);
            if (IsTriggerPin(key))
            {
                SetValue<Quaneno.Bin.Core.Options.OKYResetSwitch>(originPin.InputOption.Reset, destPin.InputOption.Reset);
            }

            // For the second input option set, only the three trigger-mode parts and the debounce
            // are paired. Its input type, trigger function and reset are not passed to SetValue.
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode1>(originPin.InputOption_2nd.TriggerMode.EL, destPin.InputOption_2nd.TriggerMode.EL);
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode2>(originPin.InputOption_2nd.TriggerMode.UH, destPin.InputOption_2nd.TriggerMode.UH);
            SetValue<Quaneno.Bin.Core.Options.PinTriggerMode3>(originPin.InputOption_2nd.TriggerMode.RI, destPin.InputOption_2nd.TriggerMode.RI);
            SetValue<Quaneno.Bin.Core.Options.DebounceType>(originPin.InputOption_2nd.Debounce, destPin.InputOption_2nd.Debounce);
        }
    }
}
