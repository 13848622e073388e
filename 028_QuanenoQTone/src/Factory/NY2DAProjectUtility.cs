/*
 * Copies settings between two QToneProjects with NY2 options, as another AbstractProjectUtility
 * variant. SetOption copies voltage, channel mode, power-on play and loop, internal feedback, LVR
 * and the two Tone2-as-Tone1 switches, and does nothing unless both options are NY2Option. SetPin
 * copies the I/O mode, input type, trigger modes, debounce and output settings in the same way for
 * every pin, with no trigger-pin case. The after-option, voice section, second sentence page,
 * special treatment and POPSentence_2nd steps are no-ops, so no trailing entries are appended.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Factory
{
    internal class NY2DAProjectUtility : AbstractProjectUtility
    {
        protected override void SetOption(QToneProject originProject, QToneProject destProject)
        {
            NY2Option ori = originProject.Option as NY2Option;
            NY2Option dest = destProject.Option as NY2Option;

            if (ori == null || dest == null)
            {
                return;
            }

            QToneProjectFactory.SetValue<VoltageType>(ori.VDD, dest.VDD);
            QToneProjectFactory.SetValue<ChannelModeType>(ori.Channel, dest.Channel);
            QToneProjectFactory.SetValue<SwitchType>(ori.PowerOnPlay, dest.PowerOnPlay);
            QToneProjectFactory.SetValue<SwitchType>(ori.PowerOnLoop, dest.PowerOnLoop);
            QToneProjectFactory.SetValue<SwitchType>(ori.InternalFeedback, dest.InternalFeedback);
            QToneProjectFactory.SetValue<SwitchType>(ori.LVR, dest.LVR);
            QToneProjectFactory.SetValue<SwitchType>(ori.Tone2EnvelopeAsTone1, dest.Tone2EnvelopeAsTone1);
            QToneProjectFactory.SetValue<SwitchType>(ori.Tone2PatchAsTone1, dest.Tone2PatchAsTone1);
        }

        /// <summary>
        /// If either pin is not an NY2Pin, nothing is copied; unlike the BA variant, no trigger
        /// function or reset is copied for any pin.
        /// </summary>
        protected override void SetPin(PinType key, QToneProject originProject, QToneProject destProject)
        {
            NY2Pin originPin = originProject.Pins[key] as NY2Pin;
            NY2Pin destPin = destProject.Pins[key] as NY2Pin;
            if (originPin == null || destPin == null)
            {
                return;
            }

            QToneProjectFactory.SetValue<PinIoModeType>(originPin.IO, destPin.IO);
            QToneProjectFactory.SetValue<PinInputType>(originPin.InputOption.InputType, destPin.InputOption.InputType);
            QToneProjectFactory.SetValue<PinTriggerMode1>(originPin.InputOption.TriggerMode.EL, destPin.InputOption.TriggerMode.EL);
            QToneProjectFactory.SetValue<PinTriggerMode2>(originPin.InputOption.TriggerMode.UH, destPin.InputOption.TriggerMode.UH);
            QToneProjectFactory.SetValue<PinTriggerMode3>(originPin.InputOption.TriggerMode.RI, destPin.InputOption.TriggerMode.RI);
            QToneProjectFactory.SetValue<DebounceType>(originPin.InputOption.Debounce, destPin.InputOption.Debounce);
            QToneProjectFactory.SetValue<PinOutputType>(originPin.OutputOption.OutputType, destPin.OutputOption.OutputType);
            QToneProjectFactory.SetValue<ConnectType>(originPin.OutputOption.ConnectType, destPin.OutputOption.ConnectType);
        }

        protected override void SetAfterOption(QToneProject originProject, QToneProject destProject)
        {
        }

        /// <summary>
        /// This override does nothing, so this step adds no voice sections to the destination.
        /// </summary>
        protected override void SetVoiceSection(QToneProject originProject, QToneProject destProject)
        {
        }

        protected override void SetSentences_Page2(QToneProject originProject, QToneProject destProject)
        {
        }

        protected override void SpecialTreatment(QToneProject destProject)
        {
        }

        protected override void POPSentence_2nd(QToneProject originProject, QToneProject destProject)
        {
        }
    }
}
