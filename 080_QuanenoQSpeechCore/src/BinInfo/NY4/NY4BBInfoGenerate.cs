/*
 * Turns a QSpeech project set up for the NY4BB chip into a single RIFF bin-info object for
 * serialization. GenerateBinFileInfo creates a QuanenoRiffNY4QSpeechInfo and runs private helpers
 * over it. Each helper writes its own members: options, sections, page-one steps, pins with
 * sentence ranges, OKY ranges and power-on-play sentences. Because no helper reads another's
 * output, their order does not change the result. Page-two step tables are added only when the
 * mode switch is off. Two lookup trees created in the constructor translate section types and the
 * pull-high resistor value.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QSpeech.Core.BinInfo.NY4
{
    class NY4BBInfoGenerate : IBinInfoGenerater
    {
        /// <summary>
        /// Looked up by GenerateInfo_Step to turn a section type into the byte stored in each
        /// NY4Step; shared by every call on this instance.
        /// </summary>
        protected Tree_SectionType Collection_SectionType { get; }

        /// <summary>
        /// Translates the project's pull-high resistor choice into the value written to the bin
        /// option.
        /// </summary>
        protected Tree_ResistanceType Collection_ResistanceType { get; }

        public NY4BBInfoGenerate()
        {
            Collection_SectionType = new Tree_SectionType();
            Collection_ResistanceType = new Tree_ResistanceType();
        }

        public List<IExternalRiffSerializable> GenerateBinFileInfo(QSpeechProject project)
        {
            // The explicit cast fails with InvalidCastException for any option type other than
            // NY4Option, so nothing is generated for such a project.
            var option = (NY4Option)project.Option;

            // The chip series given here marks the bin info as NY4BB.
            var binInfo = new QuanenoRiffNY4QSpeechInfo(Quaneno.Core.ChipSeries.NY4BB);


            GenerateInfo_Option(binInfo, project);

            GenerateInfo_Section(binInfo, project);

            GenerateInfo_Step(binInfo.Sentences, project.Sentences);

            GenerateInfo_Pins(binInfo, project);

            GenerateInfo_OKY(binInfo, project);

            GenerateInfo_POP(binInfo, project);

            // Page-two sentence steps are converted only when ModeSwitch is Off; in every other
            // case Sentences_2nd is not filled by this generator.
            if (option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                GenerateInfo_Step(binInfo.Sentences_2nd, project.Sentences_Page2);
            }

            // The list returned always holds exactly one element, the bin info filled above.
            return new List<IExternalRiffSerializable>() { binInfo };
        }

        private void GenerateInfo_Option(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // Settings are copied value for value; pin fields such as InputPin, OutputPin and the
            // Key values are copied even when their feature is disabled.
            var option = (NY4Option)project.Option;

            //Motor_Recover1
            binInfo.Option.MotorRecover1.Value = option.MotorRecover1.Value;
            binInfo.Option.MotorRecover1_InputPin.Value = option.MotorRecover1.InputPin.Value;
            binInfo.Option.MotorRecover1_OutputPin.Value = option.MotorRecover1.OutputPin.Value;
            binInfo.Option.MotorRecover1_Signal.Value = option.MotorRecover1.Signal.Value;

            //Motor_Recover2
            binInfo.Option.MotorRecover2.Value = option.MotorRecover2.Value;
            // Both motor-recover channels are copied the same way: enable value, input pin, output
            // pin and signal.
            binInfo.Option.MotorRecover2_InputPin.Value = option.MotorRecover2.InputPin.Value;
            binInfo.Option.MotorRecover2_OutputPin.Value = option.MotorRecover2.OutputPin.Value;
            binInfo.Option.MotorRecover2_Signal.Value = option.MotorRecover2.Signal.Value;

            binInfo.Option.MotorRecoverTime.Value = option.MotorRecoverTime.Value;
            binInfo.Option.MatrixCombination.Value = option.MatrixCombination.Value;
            binInfo.Option.MatrixGnd.Value = option.MatrixGnd.Value;
            binInfo.Option.PowerOnPlay.Value = option.PowerOnPlay.Value;
            binInfo.Option.PowerOnLoop.Value = option.PowerOnLoop.Value;
            binInfo.Option.POPInterrupt.Value = option.POPInterrupt.Value;
            binInfo.Option.PowerOnPlay_2nd.Value = option.PowerOnPlay_2nd.Value;
            binInfo.Option.PowerOnLoop_2nd.Value = option.PowerOnLoop_2nd.Value;
            binInfo.Option.POPInterrupt_2nd.Value = option.POPInterrupt_2nd.Value;
            binInfo.Option.FlashDynamic.Value = option.FlashDynamic.Value;
            binInfo.Option.PauseResume.Value = option.PauseResume.Value;
            binInfo.Option.PauseResume_InputPin.Value = option.PauseResume.Key.Value;
            binInfo.Option.TableRandom.Value = option.TableRandom.Value;
            binInfo.Option.Reset.Value = option.Reset.Value;
            binInfo.Option.PWM.Value = option.PWM.Value;
            // Of the option values, only the resistor choice passes through a lookup tree instead
            // of being copied directly.
            binInfo.Option.PullHighResistor.Value = Collection_ResistanceType[option.PullHighResistor.Value];

            binInfo.Option.Oky1Select.Value = option.Oky1Select.Value;
            binInfo.Option.Oky1Select_InputPin.Value = option.Oky1Select.Key.Value;
            binInfo.Option.Oky2Select.Value = option.Oky2Select.Value;
            binInfo.Option.Oky2Select_InputPin.Value = option.Oky2Select.Key.Value;

            // The stored ModeSwitch value is the same one that later decides whether page-two
            // steps and OKY ranges are generated.
            binInfo.Option.ModeSwitch.Value = option.ModeSwitch.Value;
            binInfo.Option.ModeSwitch_InputPin.Value = option.ModeSwitch.Key.Value;

            binInfo.Option.TestMode.Value = option.TestMode.Value;
            binInfo.Option.TestMode_OutputPin.Value = option.TestMode.Key.Value;
        }

        private void GenerateInfo_Section(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // The NY3Section type in the foreach casts every item, so a section of another type
            // throws InvalidCastException; sections keep the project's order.
            foreach (NY3Section item in project.VoiceSection.Items)
            {
                // Only the file name without its directory is kept, for example "wav\hello.wav"
                // becomes "hello.wav"; Factor is stored as its option text and the lengths are
                // converted to long.
                binInfo.VoiceSections.Add(new NY3VoiceSection
                {
                    FileName = Path.GetFileName(item.Path.Value),
                    SampleRate = item.SampleRate,
                    PlaySpeed = (int)item.PlaySpeed.Value,
                    Factor = Factory.OptionFactory.GetOptionText(ChipSeries.NY4BB, item.Factor.Value),
                    SourceLength = (long)item.VoiceLength,
                    RomSize = (long)item.RomSize_EV
                });
            }

            // Mute sections store just their play speed and mute length, the latter converted to
            // long.
            foreach (NY3Section item in project.MuteSection.Items)
            {
                binInfo.MuteSections.Add(new MuteSection
                {
                    PlaySpeed = (int)item.PlaySpeed.Value,
                    MuteLength = (long)item.Mute.Value
                });
            }
        }

        private void GenerateInfo_Pins(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // Each pair's key picks the pin slot in binInfo.Pins and the key used in both
            // sentence-range maps.
            foreach (var item in Factory.OptionFactory.GetPins<NY4Pin>(project.Pins))
            {
                GenerateInfo_Pin(binInfo.Pins[item.Key], item.Value);

                // A range entry is written only for pins whose range is enabled; pins without one
                // get no entry from this method.
                if (item.Value.Range.Enabled)
                {
                    binInfo.Pin_Sentence[item.Key] = GetNY3Range(item.Value.Range.Value, item.Value.Range.SentenceType.Value);
                }

                // The page-two range depends only on its own Enabled flag, not on ModeSwitch.
                if (item.Value.Range_2nd.Enabled)
                {
                    binInfo.Pin_Sentence_2nd[item.Key] = GetNY3Range(item.Value.Range_2nd.Value, item.Value.Range_2nd.SentenceType.Value);
                }
            }
        }

        private void GenerateInfo_Pin(MicronsQSpeechPinOption pinOption, NY4Pin pin)
        {
            // The page-two block has no Debounce or InputType, so those come only from page one;
            // SentenceSeq is written into LevelSequential.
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

        private void GenerateInfo_OKY(AbstractQuanenoRiffNY3BinFileInfo binInfo, QSpeechProject project)
        {
            var option = (NY4Option)project.Option;

            // When an OKY key is enabled, the range of the pin it names is used as the OKY0 or
            // OKY1 table range; that pin must exist in project.Pins.
            if (option.Oky1Select.Key.Enabled)
            {
                binInfo.Range[Quaneno.Bin.Core.Options.StepTableType.OKY0] = project.Pins[option.Oky1Select.Key.Value].Range.Value;
            }

            if (option.Oky2Select.Key.Enabled)
            {
                binInfo.Range[Quaneno.Bin.Core.Options.StepTableType.OKY1] = project.Pins[option.Oky2Select.Key.Value].Range.Value;
            }

            // Page-two OKY ranges require both an enabled key and the mode switch off, the same
            // condition under which page-two steps are built.
            if (option.Oky1Select.Key.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                binInfo.Range_2nd[Quaneno.Bin.Core.Options.StepTableType.OKY0] = project.Pins[option.Oky1Select.Key.Value].Range_2nd.Value;
            }

            if (option.Oky2Select.Key.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                binInfo.Range_2nd[Quaneno.Bin.Core.Options.StepTableType.OKY1] = project.Pins[option.Oky2Select.Key.Value].Range_2nd.Value;
            }
        }

        private void GenerateInfo_POP(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // The power-on-play range and its step table type are copied for a page only when that
            // page enables it.
            if (project.Sentences.POPSentence.Enabled)
            {
                binInfo.POP_Sentence.Range = project.Sentences.POPSentence.Value;
                binInfo.POP_Sentence.StepTableType = project.Sentences.POPSentence.SentenceType.Value;
            }

            // The page-two power-on-play sentence is copied whenever it is enabled, whatever
            // ModeSwitch holds.
            if (project.Sentences_Page2.POPSentence.Enabled)
            {
                binInfo.POP_Sentence_2nd.Range = project.Sentences_Page2.POPSentence.Value;
                binInfo.POP_Sentence_2nd.StepTableType = project.Sentences_Page2.POPSentence.SentenceType.Value;
            }
        }

        /// <summary>
        /// Fills the step lists of one sentence page from its enabled tables. Each enabled table
        /// key must already have a list in the target dictionary, or the indexer throws
        /// KeyNotFoundException. Steps are appended after any existing entries, and disabled tables
        /// are skipped.
        /// </summary>
        private void GenerateInfo_Step(IDictionary<StepTableType, List<IStep>> list, Option_Sentence sentence)
        {
            foreach (StepTableType stepTable in sentence.Items.Keys)
            {
                if (sentence[stepTable].Enabled)
                {
                    // The foreach casts each step to NY3Step and preserves the table's step order.
                    foreach (NY3Step item in sentence[stepTable])
                    {
                        // The sentence number is written one higher, so SentenceNO 2 becomes 3;
                        // the section type is mapped through the tree and narrowed to byte.
                        var step = new NY4Step
                        {
                            Sentence = item.SentenceNO + 1,
                            PlaySpeed = (int)item.PlaySpeed.Value,
                            SectionType = (byte)Collection_SectionType[item.Section.Value.SectionType],
                            SectionIndex = item.Section.Value.Index,
                            IsEnd = item.IsEndStep
                        };

                        // Every output signal is copied under its own key as option text.
                        foreach (var pair in item.OutputSignal)
                        {
                            step.OutputSignal[pair.Key] = Factory.OptionFactory.GetOptionText(ChipSeries.NY4BB,pair.Value.Value);
                        }

                        // The new step goes to the list for the same table type it came from.
                        list[stepTable].Add(step);
                    }
                }
            }
        }
        /// <summary>
        /// Packs a sentence number and its step table type into an NYRange for the pin sentence
        /// maps.
        /// </summary>
        private NYRange GetNY3Range(int value, StepTableType type)
        {
            return new NYRange { Range = value, StepTableType = type };
        }
    }
}
