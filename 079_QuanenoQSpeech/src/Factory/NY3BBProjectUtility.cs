/*
 * Copies settings from an origin QSpeechProject into a dest one for the NY3BB variant, through the
 * hooks of AbstractNY3ProjectUtility. SetOption copies three more settings than the NY3AB and
 * NY3AC utilities: InternalFeedback, ToggleOnOff and SentenceSeq. SetPin copies no
 * TriggerFunction. SpecialTreatment tops up both the Play and the Loop step tables of dest. Either
 * table may be missing, and a missing table is skipped. The mute, page-two and second-POP hooks
 * are empty.
 */
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Factory
{
    internal class NY3BBProjectUtility : AbstractNY3ProjectUtility
    {
        /// <summary>
        /// Empty, so NY3BB has no work to do after options are copied.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        /// <summary>
        /// Appends a voice section only if the last one holds a Path or a non-zero Mute, and only
        /// if one more fits under Max.
        /// </summary>
        protected override void SpecialTreatment(QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                var section = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];

                if (null != section)
                {
                    if (!string.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0)
                    {
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection();
                        }
                    }
                }
            }

            // Handles Play first and then Loop. Each table gets at most one extra step per call.
            foreach (var tablType in new StepTableType[] { StepTableType.Play, StepTableType.Loop })
            {
                // ContainsKey lets a project without a Loop (or Play) table pass through
                // unchanged.
                if (destProject.Sentences.Items.ContainsKey(tablType) && destProject.Sentences.Items[tablType].Count > 0)
                {
                    // The last step decides whether a table grows. It must have a Section set, and
                    // Count + 1 must not exceed MaxStepCount. For example, with MaxStepCount 10
                    // and Count 9, one step is added; with Count 10, none is.
                    var step = destProject.Sentences.Items[tablType][destProject.Sentences.Items[tablType].Count - 1];

                    if (null != step.Section.Value)
                    {
                        if (destProject.Sentences[tablType].Count + 1 <= destProject.Sentences[tablType].MaxStepCount)
                        {
                            // The new step reuses the SentenceNO of the step before it.
                            destProject.AddStep(tablType, step.SentenceNO);
                        }
                    }
                }
            }
        }

        protected override void SetOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            var origin = originProject.Option as NY3Option;
            var dest = destProject.Option as NY3Option;
            // Copying happens only when both projects carry an NY3Option.
            if (null == origin || null == dest)
            {
                return;
            }

            // These calls cover the same settings as NY3AB, in a different order, plus the three
            // SetValue calls after the power-on switches.
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(origin.VDD, dest.VDD);

            //play speed
            SetValue<PlaySpeed>(origin.PlaySpeed, dest.PlaySpeed);

            //ly reset voltage
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(origin.LVRVoltage, dest.LVRVoltage);

            //opa anti noise
            SetValue<Quaneno.Bin.Core.Options.Decibel>(origin.PWMAntiNoise, dest.PWMAntiNoise);

            //power on play
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.PowerOnPlay, dest.PowerOnPlay);

            //power on loop
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.PowerOnLoop, dest.PowerOnLoop);


            //internal feed back
            SetValue<Quaneno.Bin.Core.Options.InternalFeedbackType>(origin.InternalFeedback, dest.InternalFeedback);
            //toggle on and off
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.ToggleOnOff, dest.ToggleOnOff);
            //play sequence
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.SentenceSeq, dest.SentenceSeq);
        }

        /// <summary>
        /// Each call handles one pin key. If the pin on either side is not an NY3Pin, that key is
        /// skipped.
        /// </summary>
        protected override void SetPin(Quaneno.Bin.Core.Options.PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            var origin = originProject.Pins[key] as NY3Pin;
            var dest = destProject.Pins[key] as NY3Pin;

            // Unlike NY3AB and NY3AC, nothing here checks IsTriggerPin. TriggerFunction is never
            // copied, so dest keeps its own value on every pin.
            if (null == origin || null == dest)
            {
                return;
            }

            //I/O mode
            SetValue<PinIoModeType>(origin.IO, dest.IO);

            //responstype
            SetValue<PinInputType>(origin.InputOption.InputType, dest.InputOption.InputType);

            //the edge trigger type
            SetValue<PinTriggerMode1>(origin.InputOption.TriggerMode.EL, dest.InputOption.TriggerMode.EL);

            //The level trigger type
            SetValue<PinTriggerMode2>(origin.InputOption.TriggerMode.UH, dest.InputOption.TriggerMode.UH);

            //interval trigger type
            SetValue<PinTriggerMode3>(origin.InputOption.TriggerMode.RI, dest.InputOption.TriggerMode.RI);

            //input filtering type
            SetValue<DebounceType>(origin.InputOption.Debounce, dest.InputOption.Debounce);

            //output type
            SetValue<PinOutputType>(origin.OutputOption.OutputType, dest.OutputOption.OutputType);

        }

        /// <summary>
        /// Empty, as are POPSentence_2nd and SetSentences_Page2. NY3BB does nothing at these hooks.
        /// </summary>
        protected override void SetMuteSection(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        protected override void POPSentence_2nd(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        protected override void SetSentences_Page2(QSpeechProject originProject, QSpeechProject destProject)
        {
        }
    }
}
