/*
 * Turns a QSpeech project into RIFF information records for its bin file. GenerateBinFileInfo
 * creates one info object for the chip's series and passes it through private fill steps: options,
 * voice and mute sections, step tables, pins, OKY range selects, power-on sentences and display
 * pins. Second-page data is gated by ModeSwitch being NotEqual for the step tables and OKY ranges,
 * but not for pin or power-on second ranges. Two lookup trees, created once in the constructor,
 * translate section types and resistor choices for every call. The result pairs the info object
 * with a reader limit record.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;
using Quaneno.Core;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.BinInfo.NY4
{
    /// <summary>
    /// Builds the information records for an IxbeZo project's binary file. The project's Option
    /// must be an NY4Option, since every method that reads it casts without a check.
    /// </summary>
    class IxbeZoInfoGenerate : IBinInfoGenerater
    {
        /// <summary>
        /// Lookup used by GenerateInfo_Step to turn each step's section type into the byte value
        /// stored on the step.
        /// </summary>
        protected Tree_SectionType Collection_SectionType { get; }
        /// <summary>
        /// Lookup used by GenerateInfo_Option to turn the project's pull-high resistor choice into
        /// the stored value; it is the only option value that is translated rather than copied.
        /// </summary>
        protected Tree_ResistanceType Collection_ResistanceType { get; }

        public IxbeZoInfoGenerate()
        {
            Collection_SectionType = new Tree_SectionType();
            Collection_ResistanceType = new Tree_ResistanceType();
        }

        /// <summary>
        /// The chip's series is found by indexing Chip.List with Chip.Value and passing that
        /// entry's Text to MaskRomManager.GetBody. The info object is then filled in place by each
        /// step in turn, and the steps share no other state.
        /// </summary>
        public List<IExternalRiffSerializable> GenerateBinFileInfo(QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            QuanenoRiffNY4QSpeechInfo binInfo= new QuanenoRiffNY4QSpeechInfo(Quaneno.Core.MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text).Series);
            GenerateInfo_Option(binInfo, project);
            GenerateInfo_Section(binInfo, project);
            GenerateInfo_Step(binInfo.Sentences, project.Sentences);
            GenerateInfo_Pins(binInfo, project);
            GenerateInfo_OKY(binInfo, project);
            GenerateInfo_POP(binInfo, project);
            GenerateInfo_DisplayPins(binInfo, project);
            // When the mode switch is not NotEqual, Sentences_2nd stays exactly as the info object
            // created it.
            if (option.ModeSwitch.Value == SwitchType.NotEqual)
            {
                GenerateInfo_Step(binInfo.Sentences_2nd, project.Sentences_Page2);
            }

            // The project info comes first in the list and the reader limit record second.
            return new List<IExternalRiffSerializable>() { binInfo,new QuanenoRiffBinFileReaderLimitInfo() { LimitVersion=6} };
        }

        /// <summary>
        /// Mostly a one-to-one copy. Keyed options such as PauseResume, the Oky selects,
        /// ModeSwitch, TestMode and VolumeSelect are split into their value and their pin
        /// (Key.Value). MotorRecover1 and MotorRecover2 also carry input pin, output pin and
        /// signal.
        /// </summary>
        private void GenerateInfo_Option(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            binInfo.Option.MotorRecover1.Value = option.MotorRecover1.Value;
            binInfo.Option.MotorRecover1_InputPin.Value = option.MotorRecover1.InputPin.Value;
            binInfo.Option.MotorRecover1_OutputPin.Value = option.MotorRecover1.OutputPin.Value;
            binInfo.Option.MotorRecover1_Signal.Value = option.MotorRecover1.Signal.Value;

            binInfo.Option.MotorRecover2.Value = option.MotorRecover2.Value;
            binInfo.Option.MotorRecover2_InputPin.Value = option.MotorRecover2.InputPin.Value;
            binInfo.Option.MotorRecover2_OutputPin.Value = option.MotorRecover2.OutputPin.Value;
            binInfo.Option.MotorRecover2_Signal.Value = option.MotorRecover2.Signal.Value;
            binInfo.Option.MotorRecoverTime.Value = option.MotorRecoverTime.Value;

            binInfo.Option.MatrixCombination.Value = option.MatrixCombination.Value;
            binInfo.Option.MatrixGnd.Value = option.MatrixGnd.Value;


            //POP
            binInfo.Option.PowerOnPlay.Value = option.PowerOnPlay.Value;
            binInfo.Option.PowerOnLoop.Value = option.PowerOnLoop.Value;
            binInfo.Option.POPInterrupt.Value = option.POPInterrupt.Value;
            binInfo.Option.PowerOnPlay_2nd.Value = option.PowerOnPlay_2nd.Value;
            binInfo.Option.PowerOnLoop_2nd.Value = option.PowerOnLoop_2nd.Value;
            binInfo.Option.POPInterrupt_2nd.Value = option.POPInterrupt_2nd.Value;

            //BASE
            binInfo.Option.PauseResume.Value = option.PauseResume.Value;
            binInfo.Option.PauseResume_InputPin.Value = option.PauseResume.Key.Value;
            binInfo.Option.TableRandom.Value = option.TableRandom.Value;


            binInfo.Option.Reset.Value = option.Reset.Value;
            binInfo.Option.PWM.Value = option.PWM.Value;


            binInfo.Option.PullHighResistor.Value = Collection_ResistanceType[option.PullHighResistor.Value];
            binInfo.Option.Oky1Select.Value = option.Oky1Select.Value;
            binInfo.Option.Oky1Select_InputPin.Value = option.Oky1Select.Key.Value;
            binInfo.Option.Oky2Select.Value = option.Oky2Select.Value;
            binInfo.Option.Oky2Select_InputPin.Value = option.Oky2Select.Key.Value;

            binInfo.Option.ModeSwitch.Value = option.ModeSwitch.Value;
            binInfo.Option.ModeSwitch_InputPin.Value = option.ModeSwitch.Key.Value;

            binInfo.Option.TestMode.Value = option.TestMode.Value;
            binInfo.Option.TestMode_OutputPin.Value = option.TestMode.Key.Value;

            binInfo.Option.VolumeSelect.Value = option.VolumeSelect.Value;
            binInfo.Option.VolumeSelect_InputPin.Value = option.VolumeSelect.Key.Value;
            binInfo.Option.VolumeSelect_InputHigh.Value = option.VolumeSelect.InputHigh.Value;
            binInfo.Option.VolumeSelect_InputLow.Value = option.VolumeSelect.InputLow.Value;

            //QS9
            binInfo.Option.PWMSoundQuality.Value = option.PWMSoundQuality.Value;
            binInfo.Option.KeyTrigger.Value = option.KeyTrigger.Value;
            binInfo.Option.AudioOutputToBuzzer.Value = option.AudioOutputToBuzzer.Value;

            //Debounce
            binInfo.Option.DebounceVeryShort.Value = ResourcesFactory.VERY_SHORT;
        }

        private void GenerateInfo_Section(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // One voice-section entry is added per item, in item order. For example, a Path of
            // C:\voice\a.wav is stored with FileName a.wav, and RomSize is taken from the item's
            // EV ROM size.
            foreach (var item in project.VoiceSection.Items)
            {
                binInfo.VoiceSections.Add(new NY3VoiceSection()
                {
                    FileName = Path.GetFileName(item.Path.Value),
                    SampleRate = item.SampleRate,
                    PlaySpeed = (int)item.PlaySpeed.Value,
                    Factor = OptionFactory.GetOptionText(ChipSeries.IxbeZo, item.Factor.Value),
                    SourceLength = (long)item.VoiceLength,
                    RomSize = (long)item.RomSize_EV
                });
            }
            // Mute sections keep only play speed and mute length, again in item order.
            foreach (var item in project.MuteSection.Items)
            {
                binInfo.MuteSections.Add(new MuteSection()
                {
                    PlaySpeed = (int)item.PlaySpeed.Value,
                    MuteLength = (long)item.Mute.Value
                });
            }
        }

        private void GenerateInfo_Pins(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // For every pin from OptionFactory.GetPins, its settings are copied. A sentence range
            // is written only when that range is enabled; a disabled range leaves the pin's entry
            // as it was. The second-page range ignores the mode switch.
            foreach (var item in OptionFactory.GetPins(project))
            {
                GenerateInfo_Pin(binInfo.Pins[item.Key], item.Value);
                if (item.Value.Range.Enabled)
                {
                    binInfo.Pin_Sentence[item.Key] = GetNY3Range(item.Value.Range.Value, item.Value.Range.SentenceType.Value);
                }
                if (item.Value.Range_2nd.Enabled)
                {
                    binInfo.Pin_Sentence_2nd[item.Key] = GetNY3Range(item.Value.Range_2nd.Value, item.Value.Range_2nd.SentenceType.Value);
                }
            }
        }

        /// <summary>
        /// First-page input settings, debounce, input type and output type are copied, together
        /// with the second-page input settings. Debounce, InputType and OutputType have no
        /// second-page counterpart here.
        /// </summary>
        private void GenerateInfo_Pin(MicronsQSpeechPinOption pinOption, NY4Pin pin)
        {
            pinOption.IO.Value = pin.IO.Value;

            pinOption.EL.Value = pin.InputOption.TriggerMode.EL.Value;
            pinOption.UH.Value = pin.InputOption.TriggerMode.UH.Value;
            pinOption.RI.Value = pin.InputOption.TriggerMode.RI.Value;

            pinOption.Debounce.Value = pin.InputOption.Debounce.Value;

            pinOption.InputType.Value = pin.InputOption.InputType.Value;

            pinOption.Toggle.Value = pin.InputOption.Toggle.Value;
            pinOption.TriggerFunction.Value = pin.InputOption.TriggerFunction.Value;
            pinOption.Reset.Value = pin.InputOption.Reset.Value;
            pinOption.LevelSequential.Value = pin.InputOption.SentenceSeq.Value;
            pinOption.EdgeLoop.Value = pin.InputOption.EdgeLoop.Value;
            pinOption.LoopOnOff.Value = pin.InputOption.LoopOnOff.Value;
            pinOption.LoopEnd.Value = pin.InputOption.LoopEnd.Value;

            pinOption.OutputType.Value = pin.OutputOption.OutputType.Value;



            pinOption.EL_2nd.Value = pin.InputOption_2nd.TriggerMode.EL.Value;
            pinOption.UH_2nd.Value = pin.InputOption_2nd.TriggerMode.UH.Value;
            pinOption.RI_2nd.Value = pin.InputOption_2nd.TriggerMode.RI.Value;

            pinOption.Toggle_2nd.Value = pin.InputOption_2nd.Toggle.Value;
            pinOption.TriggerFunction_2nd.Value = pin.InputOption_2nd.TriggerFunction.Value;
            pinOption.Reset_2nd.Value = pin.InputOption_2nd.Reset.Value;
            pinOption.LevelSequential_2nd.Value = pin.InputOption_2nd.SentenceSeq.Value;
            pinOption.EdgeLoop_2nd.Value = pin.InputOption_2nd.EdgeLoop.Value;
            pinOption.LoopOnOff_2nd.Value = pin.InputOption_2nd.LoopOnOff.Value;
            pinOption.LoopEnd_2nd.Value = pin.InputOption_2nd.LoopEnd.Value;
        }

        /// <summary>
        /// Each OKY select whose key is enabled sets its RangeSelect slot to the Range of the pin
        /// chosen as that key. For example, if Oky1Select's key is pin P, then Range[RangeSelect1]
        /// becomes P's Range.Value. The second-page slots also require ModeSwitch to be NotEqual.
        /// </summary>
        private void GenerateInfo_OKY(AbstractQuanenoRiffNY3BinFileInfo binInfo, QSpeechProject project)
        {
            NY4Option option = (NY4Option)project.Option;
            var pins = OptionFactory.GetPins(project);

            if (option.Oky1Select.Key.Enabled)
            {
                binInfo.Range[StepTableType.RangeSelect1]= pins[option.Oky1Select.Key.Value].Range.Value;
            }
            if (option.Oky2Select.Key.Enabled)
            {
                binInfo.Range[StepTableType.RangeSelect2] = pins[option.Oky2Select.Key.Value].Range.Value;
            }


            if (option.Oky1Select.Key.Enabled && option.ModeSwitch.Value == SwitchType.NotEqual)
            {
                binInfo.Range_2nd[StepTableType.RangeSelect1] = pins[option.Oky1Select.Key.Value].Range_2nd.Value;
            }
            if (option.Oky2Select.Key.Enabled && option.ModeSwitch.Value == SwitchType.NotEqual)
            {
                binInfo.Range_2nd[StepTableType.RangeSelect2] = pins[option.Oky2Select.Key.Value].Range_2nd.Value;
            }
        }

        private void GenerateInfo_POP(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // POP_Sentence is cast to NYRange, and range and table type are set only when the
            // power-on sentence is enabled; otherwise the existing values are kept.
            if (project.Sentences.POPSentence.Enabled)
            {
                ((NYRange)binInfo.POP_Sentence).Range = project.Sentences.POPSentence.Value;
                ((NYRange)binInfo.POP_Sentence).StepTableType = project.Sentences.POPSentence.SentenceType.Value;
            }
            // The second-page power-on sentence is copied whenever it is enabled, whatever the
            // mode switch says.
            if (project.Sentences_Page2.POPSentence.Enabled)
            {
                ((NYRange)binInfo.POP_Sentence_2nd).Range = project.Sentences_Page2.POPSentence.Value;
                ((NYRange)binInfo.POP_Sentence_2nd).StepTableType = project.Sentences_Page2.POPSentence.SentenceType.Value;
            }
        }

        private void GenerateInfo_DisplayPins(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // Clearing first keeps a repeated call from adding the same pin twice. The key order
            // follows the enumeration of GetPins.
            binInfo.DisplayPins.Clear();
            foreach (var item in OptionFactory.GetPins(project))
            {
                binInfo.DisplayPins.Add(item.Key);
            }
        }

        private void GenerateInfo_Step(IDictionary<StepTableType, List<IStep>> list, Option_Sentence sentence)
        {
            // Disabled sentence tables are skipped. Within an enabled table, a step whose Section
            // or Section.Value is null is dropped, so the remaining steps keep their order but may
            // have gaps in SentenceNO.
            foreach (var key in sentence.Items.Keys)
            {
                if (sentence[key].Enabled)
                {
                    foreach (var step in sentence[key].Where(step => step.Section?.Value != null))
                    {
                        IxbeZoStep item=new IxbeZoStep();
                        // SentenceNO is zero-based and the stored number is one-based, so
                        // SentenceNO 0 becomes Sentence 1.
                        item.Sentence =step.SentenceNO + 1;
                        item.PlaySpeed =(int)step.PlaySpeed.Value;
                        // The section type is translated through Collection_SectionType and then
                        // narrowed to a byte.
                        item.SectionType=(byte)Collection_SectionType[step.Section.Value.SectionType];
                        item.SectionIndex =step.Section.Value.Index;
                        item.IsEnd=step.IsEndStep;
                        foreach (var signal in step.OutputSignal)
                        {
                            // Each output signal is stored under its own key as option text, not
                            // as its raw value.
                            item.OutputSignal[signal.Key] =OptionFactory.GetOptionText(ChipSeries.IxbeZo, signal.Value.Value);
                        }
                        // The target dictionary must already hold a list for every key in
                        // sentence.Items; otherwise the IDictionary indexer throws
                        // KeyNotFoundException.
                        list[key].Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the NYRange entries stored per pin in Pin_Sentence and Pin_Sentence_2nd.
        /// </summary>
        private NYRange GetNY3Range(int value,StepTableType type)
        {
            return new NYRange()
            {
                Range = value,
                StepTableType = type
            };
        }
    }
}
