/*
 * Carries settings from one speech project into an NY4-type destination project, then pads the
 * destination's tables with a trailing blank entry. SetOption and SetPin pass each origin field,
 * paired with its destination counterpart, to the inherited SetValue, but only when both objects
 * are NY4 types. SpecialTreatment works on the destination alone: after the last used voice
 * section, mute section or step, it appends a blank one if capacity allows. SetAfterOption does
 * nothing for this project kind.
 */
using System;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Factory
{
    internal class NY4PlusProjectUtility : AbstractNY4ProjectUtility
    {
        /// <summary>
        /// Left empty, so this variant adds no work at this hook and both projects stay as they
        /// are.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject)
        {

        }

        /// <summary>
        /// Each block inspects only the last entry of its table and adds at most one entry per
        /// table and step type.
        /// </summary>
        protected override void SpecialTreatment(QSpeechProject destProject)
        {
            // The count check keeps the index of the last item from becoming -1 on an empty list.
            if (destProject.VoiceSection.Items.Count > 0)
            {
                // A last voice section counts as used if it has a non-empty path or a nonzero mute
                // value. A blank section with VoiceEncodingFactor.None is then appended only while
                // Count + 1 <= Max. For example, with Max 8 and 8 items, 9 > 8, so nothing is
                // added.
                NY3Section section = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (section != null)
                    if (!String.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0)
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                            destProject.AddVoiceSection(VoiceEncodingFactor.None);
            }
            if (destProject.MuteSection.Items.Count > 0)
            {
                // A new mute section is appended only if the last one has a nonzero mute. It gets
                // mute 0 and the last section's play speed, and the same Count + 1 <= Max limit
                // applies.
                NY3Section section = destProject.MuteSection.Items[destProject.MuteSection.Items.Count - 1];
                if (section != null)
                    if (section.Mute.Value != 0)
                        if (destProject.MuteSection.Items.Count + 1 <= destProject.MuteSection.Max)
                            destProject.AddMuteSection(0, section.PlaySpeed.Value);
            }
            // Both sentence pages are handled with the same logic. Equals against Sentences_Page2
            // then chooses between AddStep and AddStep_Page2.
            foreach (Option_Sentence sentence in new Option_Sentence[] { destProject.Sentences, destProject.Sentences_Page2 })
            {
                foreach (StepTableType type in new StepTableType[] { StepTableType.P1, StepTableType.P2 })
                {
                    if (sentence.Items.ContainsKey(type))
                    {
                        if (sentence.Items[type].Count > 0)
                        {
                            // If the last step of this type refers to a section, a step with the
                            // same SentenceNO and a null section is appended, within MaxStepCount.
                            // Step types missing from Items are skipped.
                            NY3Step step = sentence.Items[type][sentence.Items[type].Count - 1];
                            if (step.Section.Value != null)
                                if ((sentence[type].Count + 1) <= sentence[type].MaxStepCount)
                                    if (!sentence.Equals(destProject.Sentences_Page2))
                                        destProject.AddStep(type, step.SentenceNO, null);
                                    else
                                        destProject.AddStep_Page2(type, step.SentenceNO, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If either project's option is not an NY4Option, the method returns without touching the
        /// destination.
        /// </summary>
        protected override void SetOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            NY4Option origin = originProject.Option as NY4Option;
            NY4Option dest = destProject.Option as NY4Option;
            if (origin == null || dest == null) return;
            SetValue(origin.Oky1Select, dest.Oky1Select);
            // Composite options are paired twice, once as the whole option and once through their
            // nested Key. Each level goes through SetValue separately.
            SetValue(origin.Oky1Select.Key, dest.Oky1Select.Key);
            SetValue(origin.Oky2Select, dest.Oky2Select);
            SetValue(origin.Oky2Select.Key, dest.Oky2Select.Key);
            // Each motor-recover option has its Signal, OutputPin and InputPin sub-values paired
            // as well, along with the option itself.
            SetValue(origin.MotorRecover1, dest.MotorRecover1);
            SetValue(origin.MotorRecover1.Signal, dest.MotorRecover1.Signal);
            SetValue(origin.MotorRecover1.OutputPin, dest.MotorRecover1.OutputPin);
            SetValue(origin.MotorRecover1.InputPin, dest.MotorRecover1.InputPin);
            SetValue(origin.MotorRecover2, dest.MotorRecover2);
            SetValue(origin.MotorRecover2.Signal, dest.MotorRecover2.Signal);
            SetValue(origin.MotorRecover2.OutputPin, dest.MotorRecover2.OutputPin);
            SetValue(origin.MotorRecover2.InputPin, dest.MotorRecover2.InputPin);
            SetValue(origin.MotorRecoverTime, dest.MotorRecoverTime);
            SetValue(origin.ModeSwitch, dest.ModeSwitch);
            SetValue(origin.ModeSwitch.Key, dest.ModeSwitch.Key);
            SetValue(origin.TableRandom, dest.TableRandom);
            SetValue(origin.PauseResume, dest.PauseResume);
            SetValue(origin.PauseResume.Key, dest.PauseResume.Key);
            SetValue(origin.MatrixCombination, dest.MatrixCombination);
            SetValue(origin.MatrixGnd, dest.MatrixGnd);
            SetValue(origin.Reset, dest.Reset);
            SetValue(origin.VolumeSelect, dest.VolumeSelect);
            // VolumeSelect must be cast to ListRuleOption_Toggle<SwitchType> to reach its Key. The
            // cast throws InvalidCastException if either object is another type.
            SetValue(((ListRuleOption_Toggle<SwitchType>)origin.VolumeSelect).Key, ((ListRuleOption_Toggle<SwitchType>)dest.VolumeSelect).Key);
            SetValue(origin.VolumeSelect.InputHigh, dest.VolumeSelect.InputHigh);
            SetValue(origin.VolumeSelect.InputLow, dest.VolumeSelect.InputLow);
            SetValue(origin.TestMode, dest.TestMode);
            SetValue(origin.TestMode.Key, dest.TestMode.Key);
            SetValue(origin.PackageTest, dest.PackageTest);
            SetValue(origin.VDD, dest.VDD);
            SetValue(origin.PWM, dest.PWM);
            SetValue(origin.PWMSoundQuality, dest.PWMSoundQuality);
            SetValue(origin.PullHighResistor, dest.PullHighResistor);
            SetValue(origin.KeyTrigger, dest.KeyTrigger);
            SetValue(origin.AudioOutputToBuzzer, dest.AudioOutputToBuzzer);
            SetValue(origin.PowerOnPlay, dest.PowerOnPlay);
            SetValue(origin.PowerOnPlay_2nd, dest.PowerOnPlay_2nd);
            SetValue(origin.PowerOnLoop, dest.PowerOnLoop);
            SetValue(origin.PowerOnLoop_2nd, dest.PowerOnLoop_2nd);
            SetValue(origin.POPInterrupt, dest.POPInterrupt);
            SetValue(origin.POPInterrupt_2nd, dest.POPInterrupt_2nd);
        }

        /// <summary>
        /// Runs for one pin key at a time. If either project's pin for that key is not an NY4Pin,
        /// the method returns without changes.
        /// </summary>
        protected override void SetPin(PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            NY4Pin origin = originProject.Pins[key] as NY4Pin;
            NY4Pin dest = destProject.Pins[key] as NY4Pin;
            if (origin == null || dest == null) return;
            SetValue(origin.IO, dest.IO);
            SetValue(origin.InputOption.InputType, dest.InputOption.InputType);
            // The trigger mode is paired through its three parts, EL, UH and RI, rather than as
            // one value.
            SetValue(origin.InputOption.TriggerMode.EL, dest.InputOption.TriggerMode.EL);
            SetValue(origin.InputOption.TriggerMode.UH, dest.InputOption.TriggerMode.UH);
            SetValue(origin.InputOption.TriggerMode.RI, dest.InputOption.TriggerMode.RI);
            SetValue(origin.InputOption.Debounce, dest.InputOption.Debounce);
            SetValue(origin.InputOption.Toggle, dest.InputOption.Toggle);
            SetValue(origin.InputOption.TriggerFunction, dest.InputOption.TriggerFunction);
            SetValue(origin.InputOption.Reset, dest.InputOption.Reset);
            SetValue(origin.InputOption.SentenceSeq, dest.InputOption.SentenceSeq);
            SetValue(origin.InputOption.EdgeLoop, dest.InputOption.EdgeLoop);
            SetValue(origin.InputOption.LoopOnOff, dest.InputOption.LoopOnOff);
            SetValue(origin.InputOption.LoopEnd, dest.InputOption.LoopEnd);
            SetValue(origin.OutputOption.OutputType, dest.OutputOption.OutputType);
            // The second input option set pairs the same fields as the first, except InputType and
            // Debounce, which are not paired here.
            SetValue(origin.InputOption_2nd.TriggerMode.EL, dest.InputOption_2nd.TriggerMode.EL);
            SetValue(origin.InputOption_2nd.TriggerMode.UH, dest.InputOption_2nd.TriggerMode.UH);
            SetValue(origin.InputOption_2nd.TriggerMode.RI, dest.InputOption_2nd.TriggerMode.RI);
            SetValue(origin.InputOption_2nd.Toggle, dest.InputOption_2nd.Toggle);
            SetValue(origin.InputOption_2nd.TriggerFunction, dest.InputOption_2nd.TriggerFunction);
            SetValue(origin.InputOption_2nd.Reset, dest.InputOption_2nd.Reset);
            SetValue(origin.InputOption_2nd.SentenceSeq, dest.InputOption_2nd.SentenceSeq);
            SetValue(origin.InputOption_2nd.EdgeLoop, dest.InputOption_2nd.EdgeLoop);
            SetValue(origin.InputOption_2nd.LoopOnOff, dest.InputOption_2nd.LoopOnOff);
            SetValue(origin.InputOption_2nd.LoopEnd, dest.InputOption_2nd.LoopEnd);
        }
    }
}
