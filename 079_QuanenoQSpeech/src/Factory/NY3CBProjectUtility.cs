/*
 * Adapts the NY3 project-conversion hooks of AbstractNY3ProjectUtility to CB projects, which work
 * on an origin project and a destination project. SetOption and SetPin pair each NY3Option and
 * NY3Pin field of the origin with the matching field on the destination and pass both to SetValue.
 * SetAfterOption does the same for the ToggleOnOff key pin alone. SpecialTreatment reads and
 * changes only the destination: it appends a trailing voice section, mute section or Page1 step
 * when the last existing one is in use and capacity remains. The two page-two sentence hooks are
 * overridden with empty bodies.
 */
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// NY3CB-系歷邈蝳
    /// </summary>
    internal class NY3CBProjectUtility : AbstractNY3ProjectUtility
    {
        /// <summary>
        /// Pairs only the ToggleOnOff key pin. SetOption pairs the ToggleOnOff switch itself but
        /// not its Key.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            var originOption = originProject.Option as NY3Option;
            var destOption = destProject.Option as NY3Option;

            // If either project's option is not an NY3Option, the as-cast yields null and the
            // method returns without calling SetValue.
            if (originOption == null || destOption == null)
                return;

            SetValue<PinType>(originOption.ToggleOnOff.Key, destOption.ToggleOnOff.Key);
        }

        /// <summary>
        /// Appends at most one voice section, one mute section and one Page1 step to the
        /// destination, each only after the current last entry is found to be in use.
        /// </summary>
        protected override void SpecialTreatment(QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                NY3Section voice = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (voice != null)
                {
                    // A trailing voice section counts as used when it has a non-empty path or a
                    // nonzero mute value. An unused trailing section leaves the list unchanged.
                    if (!string.IsNullOrEmpty(voice.Path.Value) || voice.Mute.Value != 0)
                    {
                        // Room check: with 3 items and Max 4, 3 + 1 <= 4, so one section is added.
                        // With 4 items, 5 > 4, so nothing is added.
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
                if (mute != null && mute.Mute.Value != 0 && destProject.MuteSection.Items.Count + 1 <= destProject.MuteSection.Max)
                {
                    // The new mute section gets 0 as its first argument and reuses the play speed
                    // of the current last mute section.
                    destProject.AddMuteSection(0, mute.PlaySpeed.Value);
                }
            }

            // Only the Page1 table of Sentences is examined. No page-two table is handled by this
            // class.
            var originStep = destProject.Sentences.Items[StepTableType.Page1];
            if (originStep.Count > 0)
            {
                NY3Step step = originStep[originStep.Count - 1];
                // A step is appended only when the last step references a section and the table is
                // still below MaxStepCount. The new step repeats the last step's SentenceNO, with
                // null as the third argument.
                if (step.Section.Value != null && destProject.Sentences[StepTableType.Page1].Count + 1 <= destProject.Sentences[StepTableType.Page1].MaxStepCount)
                {
                    destProject.AddStep(StepTableType.Page1, step.SentenceNO, null);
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

            // Each call passes an origin option field and the matching destination field to
            // SetValue, typed by that option's enum. OneWire is the only option paired here beyond
            // the common block.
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

            SetValue<Quaneno.Bin.Core.Options.SwitchType>(originOption.OneWire, destOption.OneWire);
        }

        /// <summary>
        /// 稷隞PIN
        /// </summary>
        protected override void SetPin(PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            // The pin is looked up under the same key in both projects. A missing or non-NY3Pin
            // entry on either side ends the method.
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
            // The trigger function, and the reset switch further down, are paired only for keys
            // accepted by IsTriggerPin. For other pins these two fields are never passed to
            // SetValue.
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
        }

        /// <summary>
        /// The empty body means this hook does nothing for CB projects.
        /// </summary>
        protected override void POPSentence_2nd(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        /// <summary>
        /// Also empty: CB projects have no page-two sentence table to transfer.
        /// </summary>
        protected override void SetSentences_Page2(QSpeechProject originProject, QSpeechProject destProject)
        {
        }
    }
}
