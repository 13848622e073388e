/*
 * Carries NY2 settings from one QToneProject to another, then pads the destination so its voice,
 * MIDI and sentence lists end with an unused entry. The class overrides hooks of
 * AbstractProjectUtility. SetOption handles project-wide options and SetPin handles one pin per
 * call. SpecialTreatment looks only at the destination. Every setting is handed to
 * QToneProjectFactory.SetValue as an origin/destination pair, always with the origin value first.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;

namespace Quaneno.QTone.Factory
{
    internal class NY2CAProjectUtility : AbstractProjectUtility
    {
        /// <summary>
        /// Only runs when both projects hold an NY2Option. Composite settings are passed both as a
        /// whole and through their parts in separate calls: the Key of AlarmSnooze, ModeSwitch,
        /// InternalFeedback, InternalFeedback_2nd, ToggleOnOff and ToggleOnOff_2nd, and the
        /// InputPin and Signal of MotorRecover1 and MotorRecover2. Dropping one of those extra
        /// calls leaves that part out of the pairs SetValue receives.
        /// </summary>
        protected override void SetOption(QToneProject originProject, QToneProject destProject)
        {
            var ny2OptionOrigin = originProject.Option as NY2Option;
            var ny2OptionDest = destProject.Option as NY2Option;

            // A failed as-cast gives null, so a project with another option type makes this return
            // before any SetValue call.
            if (ny2OptionOrigin == null || ny2OptionDest == null)
                return;

            QToneProjectFactory.SetValue(ny2OptionOrigin.VDD, ny2OptionDest.VDD);
            QToneProjectFactory.SetValue(ny2OptionOrigin.PowerOnPlay, ny2OptionDest.PowerOnPlay);
            QToneProjectFactory.SetValue(ny2OptionOrigin.PowerOnLoop, ny2OptionDest.PowerOnLoop);
            QToneProjectFactory.SetValue(ny2OptionOrigin.AlarmSnooze, ny2OptionDest.AlarmSnooze);
            // Reading .Key here needs AlarmSnooze to be non-null on both sides; the same holds for
            // the other .Key, .InputPin and .Signal reads below.
            QToneProjectFactory.SetValue(ny2OptionOrigin.AlarmSnooze.Key, ny2OptionDest.AlarmSnooze.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.AlarmLoop, ny2OptionDest.AlarmLoop);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ModeSwitch, ny2OptionDest.ModeSwitch);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ModeSwitch.Key, ny2OptionDest.ModeSwitch.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.POPModeSwitch, ny2OptionDest.POPModeSwitch);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MatrixCombination, ny2OptionDest.MatrixCombination);
            QToneProjectFactory.SetValue(ny2OptionOrigin.NoiseTrigger, ny2OptionDest.NoiseTrigger);
            QToneProjectFactory.SetValue(ny2OptionOrigin.PWM, ny2OptionDest.PWM);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LVR, ny2OptionDest.LVR);
            QToneProjectFactory.SetValue(ny2OptionOrigin.InternalFeedback, ny2OptionDest.InternalFeedback);
            QToneProjectFactory.SetValue(ny2OptionOrigin.InternalFeedback.Key, ny2OptionDest.InternalFeedback.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.InternalFeedback_2nd, ny2OptionDest.InternalFeedback_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.InternalFeedback_2nd.Key, ny2OptionDest.InternalFeedback_2nd.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.VoiceSelect, ny2OptionDest.VoiceSelect);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LevelSequential, ny2OptionDest.LevelSequential);
            QToneProjectFactory.SetValue(ny2OptionOrigin.VoiceSelect_2nd, ny2OptionDest.VoiceSelect_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LevelSequential_2nd, ny2OptionDest.LevelSequential_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.EdgeLoop, ny2OptionDest.EdgeLoop);
            QToneProjectFactory.SetValue(ny2OptionOrigin.EdgeLoop_2nd, ny2OptionDest.EdgeLoop_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LoopOnOff, ny2OptionDest.LoopOnOff);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LoopOnOff_2nd, ny2OptionDest.LoopOnOff_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ToggleOnOff, ny2OptionDest.ToggleOnOff);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ToggleOnOff_2nd, ny2OptionDest.ToggleOnOff_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ToggleOnOff.Key, ny2OptionDest.ToggleOnOff.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.ToggleOnOff_2nd.Key, ny2OptionDest.ToggleOnOff_2nd.Key);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LoopEnd, ny2OptionDest.LoopEnd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.LoopEnd_2nd, ny2OptionDest.LoopEnd_2nd);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover1, ny2OptionDest.MotorRecover1);
            // The MotorRecover entries pass three pairs each: the entry itself, its input pin and
            // its signal.
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover1.InputPin, ny2OptionDest.MotorRecover1.InputPin);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover1.Signal, ny2OptionDest.MotorRecover1.Signal);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover2, ny2OptionDest.MotorRecover2);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover2.InputPin, ny2OptionDest.MotorRecover2.InputPin);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecover2.Signal, ny2OptionDest.MotorRecover2.Signal);
            QToneProjectFactory.SetValue(ny2OptionOrigin.MotorRecoverTime, ny2OptionDest.MotorRecoverTime);
            QToneProjectFactory.SetValue(ny2OptionOrigin.Tone2EnvelopeAsTone1, ny2OptionDest.Tone2EnvelopeAsTone1);
            QToneProjectFactory.SetValue(ny2OptionOrigin.Tone2PatchAsTone1, ny2OptionDest.Tone2PatchAsTone1);

        }
        protected override void SetAfterOption(QToneProject originProject, QToneProject destProject)
        {
            var ny2OptionOrigin = originProject.Option as NY2Option;
            var ny2OptionDest = destProject.Option as NY2Option;

            if (ny2OptionOrigin != null)
            {
            }
        }
        /// <summary>
        /// Handles the pin at the given key in both projects and returns early unless both entries
        /// are NY2Pin. P3_0 gets only its input settings, with no IO pair and no output settings.
        /// Pins that IsTriggerPin accepts also get TriggerFunction and Reset.
        /// </summary>
        protected override void SetPin(PinType key, QToneProject originProject, QToneProject destProject)
        {
            var ny2PinOrigin = (originProject.Pins[key] as NY2Pin);
            var ny2PinDest = (destProject.Pins[key] as NY2Pin);

            if (ny2PinOrigin == null || ny2PinDest == null)
                return;

            // This check and the one before the output block are the only places where P3_0 is
            // treated differently from other pins.
            if (key != PinType.P3_0)
                QToneProjectFactory.SetValue(ny2PinOrigin.IO, ny2PinDest.IO);

            // The first input set passes InputType, the three trigger-mode flags EL, UH and RI,
            // and Debounce.
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.InputType, ny2PinDest.InputOption.InputType);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.TriggerMode.EL, ny2PinDest.InputOption.TriggerMode.EL);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.TriggerMode.UH, ny2PinDest.InputOption.TriggerMode.UH);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.TriggerMode.RI, ny2PinDest.InputOption.TriggerMode.RI);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.Debounce, ny2PinDest.InputOption.Debounce);

            // The second input set gets the trigger-mode flags and Debounce but no InputType pair.
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption_2nd.TriggerMode.EL, ny2PinDest.InputOption_2nd.TriggerMode.EL);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption_2nd.TriggerMode.UH, ny2PinDest.InputOption_2nd.TriggerMode.UH);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption_2nd.TriggerMode.RI, ny2PinDest.InputOption_2nd.TriggerMode.RI);
            QToneProjectFactory.SetValue(ny2PinOrigin.InputOption_2nd.Debounce, ny2PinDest.InputOption_2nd.Debounce);

            if (key != PinType.P3_0)
            {

                QToneProjectFactory.SetValue(ny2PinOrigin.OutputOption.OutputType, ny2PinDest.OutputOption.OutputType);
                QToneProjectFactory.SetValue(ny2PinOrigin.OutputOption.ConnectType, ny2PinDest.OutputOption.ConnectType);

            }

            // TriggerFunction and Reset are only handled for pins that the base-class test
            // IsTriggerPin accepts, whatever the pin's IO setting.
            if (IsTriggerPin(key))
            {

                QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.TriggerFunction, ny2PinDest.InputOption.TriggerFunction);
                QToneProjectFactory.SetValue(ny2PinOrigin.InputOption.Reset, ny2PinDest.InputOption.Reset);
            }
        }
        protected override void SetMuteSection(QToneProject originProject, QToneProject destProject)
        {

        }
        /// <summary>
        /// Adds at most one new entry to each list, and only when that list's last entry is in use
        /// and the list has room. The check is count + 1 &lt;= max. For example, with a Max of 8, a
        /// list of 7 grows to 8, while a list of 8 stays unchanged. Empty lists are never padded.
        /// </summary>
        protected override void SpecialTreatment(QToneProject destProject)
        {
            if (destProject.VoiceSection.Items.Count > 0)
            {
                // If the last voice item is not an NY2VoiceSection, the voice list is left as it
                // is.
                if (destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1] is NY2VoiceSection)
                {
                    // The last voice entry counts as used when it has a non-empty path or its Mute
                    // value differs from VoiceEncodingFactor.None; either one is enough.
                    if (!string.IsNullOrEmpty(((NY2VoiceSection)destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1]).Path.Value) || ((NY2VoiceSection)destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1]).Mute.Value != (int)VoiceEncodingFactor.None)
                    {
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                            destProject.AddVoiceSection();
                    }
                }
            }

            if (destProject.MidiSection.Items.Count > 0)
            {
                // The ?. makes a non-NY2MidiSection last item yield null. IsNullOrEmpty then
                // returns true, so nothing is added.
                if (!string.IsNullOrEmpty((destProject.MidiSection.Items[destProject.MidiSection.Items.Count - 1] as NY2MidiSection)?.Path.Value))
                {
                    if (destProject.MidiSection.Items.Count + 1 <= destProject.MidiSection.Max)
                        destProject.AddMidiSection();
                }
            }

            // Checks each sentence on its own. A step is added only when the sentence's last step
            // has a section set, the step count stays within MaxStepCount, and the new step gets
            // the last step's SentenceNO.
            foreach (var item in destProject.Sentences.Items)
            {
                if (item.Value.Count > 0)
                {
                    var stepLast = item.Value[item.Value.Count - 1];

                    if (stepLast.Section.Value != null)
                    {
                        if (destProject.Sentences[item.Key].Count + 1 <= destProject.Sentences[item.Key].MaxStepCount)
                            destProject.AddStep(item.Key, stepLast.SentenceNO);
                    }
                }
            }

            // Repeats the sentence padding for the second page, through Sentences_Page2 and
            // AddStep_Page2, with the same limit check against MaxStepCount.
            foreach (var item in destProject.Sentences_Page2.Items)
            {
                if (item.Value.Count > 0)
                {
                    var stepLast = item.Value[item.Value.Count - 1];

                    if (stepLast.Section.Value != null)
                    {
                        if (destProject.Sentences_Page2[item.Key].Count + 1 <= destProject.Sentences_Page2[item.Key].MaxStepCount)
                            destProject.AddStep_Page2(item.Key, stepLast.SentenceNO);
                    }
                }
            }

        }
    }
}
