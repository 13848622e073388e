/*
 * Fills a dest QSpeechProject from an origin one for the NY3AB variant by overriding hooks of
 * AbstractNY3ProjectUtility. SetOption and SetPin hand each origin setting, with its dest
 * counterpart, to SetValue, and return early when either side is not an NY3Option or NY3Pin.
 * SpecialTreatment works on dest alone. It appends a voice section and a Play step after the last
 * filled ones while capacity allows. The other hooks are empty, so this variant does nothing at
 * those steps.
 */
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Factory
{
    internal class NY3ABProjectUtility : AbstractNY3ProjectUtility
    {
        /// <summary>
        /// Left empty, so NY3AB makes no further change to dest once options are set.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {
        }

        /// <summary>
        /// Reads only dest. The last voice section counts as in use when it has a non-empty Path or
        /// a non-zero Mute, and only then is a new one appended.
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
                        // The capacity check allows growth up to Max. With Count 3 and Max 4, a
                        // section is added; with Count 4, nothing is added.
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection();
                        }
                    }
                }
            }

            // The Play table is treated the same way. If its last step refers to a section, a new
            // step is added with that step's SentenceNO, provided Count + 1 stays within
            // MaxStepCount.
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
            // Both casts must succeed. If either project holds another option type, nothing is
            // copied and dest keeps its current values.
            if (null == origin || null == dest)
            {
                return;
            }

            // VDD and LVRVoltage are both VoltageType, so the same generic call serves both of
            // them.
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
        /// Handles one pin key per call. If the pin on either side is not an NY3Pin, that key is
        /// skipped.
        /// </summary>
        protected override void SetPin(Quaneno.Bin.Core.Options.PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            var origin = originProject.Pins[key] as NY3Pin;
            var dest = destProject.Pins[key] as NY3Pin;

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

            //trigger function
            if (IsTriggerPin(key))
            {
                // Copied only for keys that IsTriggerPin accepts. Other pins keep the
                // TriggerFunction that dest already has.
                SetValue<PinTriggerFunciton>(origin.InputOption.TriggerFunction, dest.InputOption.TriggerFunction);   
            }

        }

        /// <summary>
        /// Empty. Like POPSentence_2nd and SetSentences_Page2 below, this hook does no work for
        /// NY3AB.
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
