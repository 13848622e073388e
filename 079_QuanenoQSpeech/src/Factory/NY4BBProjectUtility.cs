/*
 * Adapts one QSpeech project into another for this project type by overriding hooks from
 * AbstractNY4ProjectUtility. SetOption and SetPin pass option and pin settings from the origin
 * project to the destination through SetValue, and return early if either side is not the NY4
 * subtype. SpecialTreatment edits only the destination project. If the last voice section, mute
 * section or sentence step is in use and capacity remains, it appends one blank entry after it.
 * SetAfterOption does nothing for this type.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Factory
{
    internal class NY4BBProjectUtility : AbstractNY4ProjectUtility
    {

        /// <summary>
        /// Overridden with an empty body, so no work happens at this step for this project type.
        /// </summary>
        protected override void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject) { }

        protected override void SpecialTreatment(QSpeechProject destProject)
        {


            // The guard keeps the index Count - 1 from being -1 on an empty list.
            if (destProject.VoiceSection.Items.Count > 0)
            {
                var lastSectionItem = destProject.VoiceSection.Items[destProject.VoiceSection.Items.Count - 1];
                if (lastSectionItem != null)
                {
                    // The last voice section counts as used if it has a non-empty path or a
                    // nonzero mute value. Only then is a default section appended, so a trailing
                    // unused section is never duplicated.
                    if (!string.IsNullOrEmpty(lastSectionItem.Path.Value) || lastSectionItem.Mute.Value != 0)
                    {
                        // This is a capacity check. For example, with 5 items and Max 8, 6 <= 8
                        // holds and a section is added. With 8 items, 9 <= 8 fails and the list is
                        // left as is.
                        if (destProject.VoiceSection.Items.Count + 1 <= destProject.VoiceSection.Max)
                        {
                            destProject.AddVoiceSection(VoiceEncodingFactor.Default);
                        }
                    }
                }

            }

            if (destProject.MuteSection.Items.Count > 0)
            {
                var lastSectionItem = destProject.MuteSection.Items[destProject.MuteSection.Items.Count - 1];
                if (lastSectionItem != null)
                {
                    // Unlike voice sections, only the mute value decides here. The appended entry
                    // has mute 0 and copies the last item's play speed.
                    if (lastSectionItem.Mute.Value != 0)
                    {
                        if (destProject.MuteSection.Items.Count + 1 <= destProject.MuteSection.Max)
                        {
                            destProject.AddMuteSection(0, lastSectionItem.PlaySpeed.Value);
                        }
                    }
                }
            }


            // Both step tables are checked on both sentence pages, which makes four independent
            // checks.
            var stepTableTypes = new[] { StepTableType.A, StepTableType.B };

            foreach (var sentence in new[] { destProject.Sentences, destProject.Sentences_Page2 })
            {

                foreach (var stepTableType in stepTableTypes)
                {


                    // A page may lack a table or hold an empty one. Either case is skipped rather
                    // than indexed.
                    if (!sentence.Items.ContainsKey(stepTableType))
                    {
                        continue;
                    }
                    if (sentence.Items[stepTableType].Count == 0)
                    {
                        continue;
                    }

                    var lastSentenceItem = sentence.Items[stepTableType][sentence.Items[stepTableType].Count - 1];
                    // A step whose Section is set counts as used. Capacity is then read through
                    // the sentence indexer's Count and MaxStepCount rather than through Items.
                    if (lastSentenceItem.Section.Value != null)
                    {
                        if (sentence[stepTableType].Count + 1 <= sentence[stepTableType].MaxStepCount)
                        {
                            // The page is chosen by comparing against Sentences_Page2. The new
                            // step reuses the last item's SentenceNO and has a null section.
                            if (!sentence.Equals(destProject.Sentences_Page2))
                            {
                                destProject.AddStep(stepTableType, lastSentenceItem.SentenceNO, null);
                            }
                            else
                            {
                                destProject.AddStep_Page2(stepTableType, lastSentenceItem.SentenceNO, null);
                            }
                        }
                    }

                }

            }

        }



        protected override void SetOption(QSpeechProject originProject, QSpeechProject destProject)
        {
            // Both casts must succeed. If either project's option is not an NY4Option, nothing is
            // passed.
            var originOption = originProject.Option as NY4Option;
            if (originOption == null)
                return;
            var destOption = destProject.Option as NY4Option;
            if (destOption == null)
                return;


            // Each setting is passed to SetValue with the origin first and the destination second.
            // Nested members such as Key get their own call after their parent.
            SetValue(originOption.Oky1Select, destOption.Oky1Select);
            SetValue(originOption.Oky1Select.Key, destOption.Oky1Select.Key);

            SetValue(originOption.Oky2Select, destOption.Oky2Select);
            SetValue(originOption.Oky2Select.Key, destOption.Oky2Select.Key);

            // Each motor-recover group is passed as a whole, then its Signal, OutputPin and
            // InputPin one by one.
            SetValue(originOption.MotorRecover1, destOption.MotorRecover1);
            SetValue(originOption.MotorRecover1.Signal, destOption.MotorRecover1.Signal);
            SetValue(originOption.MotorRecover1.OutputPin, destOption.MotorRecover1.OutputPin);
            SetValue(originOption.MotorRecover1.InputPin, destOption.MotorRecover1.InputPin);

            SetValue(originOption.MotorRecover2, destOption.MotorRecover2);
            SetValue(originOption.MotorRecover2.Signal, destOption.MotorRecover2.Signal);
            SetValue(originOption.MotorRecover2.OutputPin, destOption.MotorRecover2.OutputPin);
            SetValue(originOption.MotorRecover2.InputPin, destOption.MotorRecover2.InputPin);


            // MotorRecoverTime is shared by both motor-recover groups, so it is passed once.
            SetValue(originOption.MotorRecoverTime, destOption.MotorRecoverTime);

            SetValue(originOption.ModeSwitch, destOption.ModeSwitch);
            SetValue(originOption.ModeSwitch.Key, destOption.ModeSwitch.Key);

            SetValue(originOption.TableRandom, destOption.TableRandom);

            SetValue(originOption.PauseResume, destOption.PauseResume);
            SetValue(originOption.PauseResume.Key, destOption.PauseResume.Key);

            SetValue(originOption.MatrixCombination, destOption.MatrixCombination);
            SetValue(originOption.MatrixGnd, destOption.MatrixGnd);
            SetValue(originOption.TestMode, destOption.TestMode);
            SetValue(originOption.TestMode.Key, destOption.TestMode.Key);
            SetValue(originOption.PackageTest, destOption.PackageTest);
            SetValue(originOption.VDD, destOption.VDD);
            SetValue(originOption.PWM, destOption.PWM);
            SetValue(originOption.Reset, destOption.Reset);
            SetValue(originOption.PullHighResistor, destOption.PullHighResistor);
            SetValue(originOption.FlashDynamic, destOption.FlashDynamic);
            // First and second variants of the power-on settings are passed in pairs.
            SetValue(originOption.PowerOnPlay, destOption.PowerOnPlay);
            SetValue(originOption.PowerOnPlay_2nd, destOption.PowerOnPlay_2nd);
            SetValue(originOption.PowerOnLoop, destOption.PowerOnLoop);
            SetValue(originOption.PowerOnLoop_2nd, destOption.PowerOnLoop_2nd);

            SetValue(originOption.POPInterrupt, destOption.POPInterrupt);
            SetValue(originOption.POPInterrupt_2nd, destOption.POPInterrupt_2nd);

        }

        protected override void SetPin(PinType key, QSpeechProject originProject, QSpeechProject destProject)
        {
            // The same PinType key indexes both projects' Pins. If either entry is not an NY4Pin,
            // the method returns without passing anything.
            var originPin = originProject.Pins[key] as NY4Pin;
            var destPin = destProject.Pins[key] as NY4Pin;
            if (originPin == null)
                return;
            if (destPin == null)
                return;



            SetValue(originPin.IO, destPin.IO);

            // The three TriggerMode flags are passed individually rather than as one TriggerMode
            // object.
            SetValue(originPin.InputOption.InputType, destPin.InputOption.InputType);
            SetValue(originPin.InputOption.TriggerMode.EL, destPin.InputOption.TriggerMode.EL);
            SetValue(originPin.InputOption.TriggerMode.UH, destPin.InputOption.TriggerMode.UH);
            SetValue(originPin.InputOption.TriggerMode.RI, destPin.InputOption.TriggerMode.RI);
            SetValue(originPin.InputOption.Debounce, destPin.InputOption.Debounce);
            SetValue(originPin.InputOption.Toggle, destPin.InputOption.Toggle);
            SetValue(originPin.InputOption.TriggerFunction, destPin.InputOption.TriggerFunction);
            SetValue(originPin.InputOption.Reset, destPin.InputOption.Reset);
            SetValue(originPin.InputOption.SentenceSeq, destPin.InputOption.SentenceSeq);
            SetValue(originPin.InputOption.EdgeLoop, destPin.InputOption.EdgeLoop);
            SetValue(originPin.InputOption.LoopOnOff, destPin.InputOption.LoopOnOff);
            SetValue(originPin.InputOption.LoopEnd, destPin.InputOption.LoopEnd);

            // Of the output settings, only OutputType is passed.
            SetValue(originPin.OutputOption.OutputType, destPin.OutputOption.OutputType);

            // The second input option set passes the same trigger, toggle, reset, sequence and
            // loop fields as the first, but no InputType or Debounce.
            SetValue(originPin.InputOption_2nd.TriggerMode.EL, destPin.InputOption_2nd.TriggerMode.EL);
            SetValue(originPin.InputOption_2nd.TriggerMode.UH, destPin.InputOption_2nd.TriggerMode.UH);
            SetValue(originPin.InputOption_2nd.TriggerMode.RI, destPin.InputOption_2nd.TriggerMode.RI);
            SetValue(originPin.InputOption_2nd.Toggle, destPin.InputOption_2nd.Toggle);
            SetValue(originPin.InputOption_2nd.TriggerFunction, destPin.InputOption_2nd.TriggerFunction);
            SetValue(originPin.InputOption_2nd.Reset, destPin.InputOption_2nd.Reset);
            SetValue(originPin.InputOption_2nd.SentenceSeq, destPin.InputOption_2nd.SentenceSeq);
            SetValue(originPin.InputOption_2nd.EdgeLoop, destPin.InputOption_2nd.EdgeLoop);
            SetValue(originPin.InputOption_2nd.LoopOnOff, destPin.InputOption_2nd.LoopOnOff);
            SetValue(originPin.InputOption_2nd.LoopEnd, destPin.InputOption_2nd.LoopEnd);



        }

    }
}
