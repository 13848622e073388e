/*
 * Does the same origin-to-dest work as the NY3AB utility, but for the NY3AC variant. The options
 * copied and the dest top-up in SpecialTreatment match NY3AB. In SetPin, the pin's IO mode is left
 * untouched. Only the input, trigger, debounce, output and trigger-function settings are carried
 * across. The remaining hooks have empty bodies.
 */
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Factory
{
    internal class NY3ACProjectUtility : AbstractNY3ProjectUtility
    {
        /// <summary>
        /// Empty, so NY3AC needs no step after options are copied.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        /// <summary>
        /// Appends a voice section when the last one is in use, meaning it has a Path or a non-zero
        /// Mute. It adds nothing when Count + 1 would exceed Max. For example, with Max 8 and Count
        /// 8, nothing is added.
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

            // Reads the Play table directly. A new step copying the last step's SentenceNO is
            // added only when that last step has a Section and MaxStepCount leaves room.
            if (destProject.Sentences.Items[StepTableType.Play].Count > 0)
            {
                var step = destProject.Sentences.Items[StepTableType.Play][destProject.Sentences.Items[StepTableType.Play].Count - 1];

                if (null != step.Section.Value)
                {

                    if (destProject.Sentences[StepTableType.Play].Count + 1 <= destProject.Sentences[StepTableType.Play].MaxStepCount)
                    {
                        destProject.AddStep(StepTableType.Play, step.SentenceNO);
                    }
                }

            }

        }

        protected override void SetOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            var origin = originProject.Option as NY3Option;
            var dest = destProject.Option as NY3Option;
            // If either option is not an NY3Option, the method returns before any setting is
            // copied.
            if (null == origin || null == dest)
            {
                return;
            }

            // The settings and their order match NY3AB: voltage, speed, power-on switches, reset
            // voltage and anti-noise level.
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(origin.VDD, dest.VDD);

            //play speed
            SetValue<PlaySpeed>(origin.PlaySpeed, dest.PlaySpeed);

            //power on play
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.PowerOnPlay, dest.PowerOnPlay);

            //power on loop
            SetValue<Quaneno.Bin.Core.Options.SwitchType>(origin.PowerOnLoop, dest.PowerOnLoop);

            //ly reset voltage
            SetValue<Quaneno.Bin.Core.Options.VoltageType>(origin.LVRVoltage, dest.LVRVoltage);

            //opa anti noise
            SetValue<Quaneno.Bin.Core.Options.Decibel>(origin.PWMAntiNoise, dest.PWMAntiNoise);

        }

        /// <summary>
        /// Unlike NY3AB, there is no SetValue call for IO, so dest keeps its own IO mode for every
        /// pin.
        /// </summary>
        protected override void SetPin(Quaneno.Bin.Core.Options.PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            var origin = originProject.Pins[key] as NY3Pin;
            var dest = destProject.Pins[key] as NY3Pin;

            // A pin that is not an NY3Pin in either project is skipped for this key.
            if (null == origin || null == dest)
            {
                return;
            }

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

            //trigger function
            if (IsTriggerPin(key))
            {
                // Limited to keys where IsTriggerPin returns true.
                SetValue<PinTriggerFunciton>(origin.InputOption.TriggerFunction, dest.InputOption.TriggerFunction);
            }

        }

        /// <summary>
        /// Empty. SetMuteSection, POPSentence_2nd and SetSentences_Page2 do no work for NY3AC.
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
