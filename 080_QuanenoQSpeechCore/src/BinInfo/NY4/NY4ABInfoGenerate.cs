/*
 * Converts a QSpeech project set up for the NY4AB chip into a single RIFF bin-info object ready
 * for serialization. GenerateBinFileInfo creates the QuanenoRiffNY4QSpeechInfo and hands it to
 * private helpers. Each helper fills its own members: chip options, voice and mute sections, pin
 * settings with their sentence ranges, page-one step tables, OKY ranges and power-on-play
 * sentences. Page-two step tables are built only when the mode switch is off. Two lookup trees,
 * built once per instance, translate section types and the pull-high resistor value; every other
 * setting is copied field by field.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QSpeech.Core.BinInfo.NY4
{
    class NY4ABInfoGenerate : IBinInfoGenerater
    {
        /// <summary>
        /// Translates a step's section type into the value that GenerateInfo_Step casts to byte;
        /// getter-only and built in the constructor, so every conversion on this instance uses the
        /// same tree.
        /// </summary>
        protected Tree_SectionType Collection_SectionType { get; }

        protected Tree_ResistanceType Collection_ResistanceType { get; }

        public NY4ABInfoGenerate()
        {
            Collection_SectionType = new Tree_SectionType();
            Collection_ResistanceType = new Tree_ResistanceType();
        }

        public List<IExternalRiffSerializable> GenerateBinFileInfo(QSpeechProject project)
        {
            // The explicit cast throws InvalidCastException before anything is built when the
            // project option is not an NY4Option.
            var option = (NY4Option)project.Option;

            var binInfo = new QuanenoRiffNY4QSpeechInfo(Quaneno.Core.ChipSeries.NY4AB);


            GenerateInfo_Option(binInfo, project);

            GenerateInfo_Section(binInfo, project);

            GenerateInfo_Pins(binInfo, project);

            // Page-one step tables are converted on every call; each enabled table is appended to
            // its list in binInfo.Sentences.
            GenerateInfo_Step(binInfo.Sentences, project.Sentences);

            GenerateInfo_OKY(binInfo, project);

            GenerateInfo_POP(binInfo, project);

            // Only with the mode switch off are the page-two step tables converted; otherwise
            // Sentences_2nd is not filled here.
            if (option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                GenerateInfo_Step(binInfo.Sentences_2nd, project.Sentences_Page2);
            }

            return new List<IExternalRiffSerializable>() { binInfo };
        }

        private void GenerateInfo_Option(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // Values are copied one to one, and pin keys such as PauseResume.Key or TestMode.Key
            // are copied whether or not their feature is switched on.
            var option = (NY4Option)project.Option;

            //Motor_Recover1
            binInfo.Option.MotorRecover1.Value = option.MotorRecover1.Value;
            binInfo.Option.MotorRecover1_InputPin.Value = option.MotorRecover1.InputPin.Value;
            binInfo.Option.MotorRecover1_OutputPin.Value = option.MotorRecover1.OutputPin.Value;
            binInfo.Option.MotorRecover1_Signal.Value = option.MotorRecover1.Signal.Value;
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
            // The resistor choice is the only option value translated through a lookup tree
            // instead of being copied as is.
            binInfo.Option.PullHighResistor.Value = Collection_ResistanceType[option.PullHighResistor.Value];

            binInfo.Option.Oky1Select.Value = option.Oky1Select.Value;
            binInfo.Option.Oky1Select_InputPin.Value = option.Oky1Select.Key.Value;
            binInfo.Option.Oky2Select.Value = option.Oky2Select.Value;
            binInfo.Option.Oky2Select_InputPin.Value = option.Oky2Select.Key.Value;

            // ModeSwitch is stored here and is also the value GenerateBinFileInfo and
            // GenerateInfo_OKY test to decide whether page-two steps and OKY ranges are generated.
            binInfo.Option.ModeSwitch.Value = option.ModeSwitch.Value;
            binInfo.Option.ModeSwitch_InputPin.Value = option.ModeSwitch.Key.Value;

            binInfo.Option.TestMode.Value = option.TestMode.Value;
            binInfo.Option.TestMode_OutputPin.Value = option.TestMode.Key.Value;
        }

        private void GenerateInfo_Section(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // Declaring NY3Section in the foreach casts each item, so an item of another type
            // throws InvalidCastException; sections are appended in the order the project lists
            // them.
            foreach (NY3Section item in project.VoiceSection.Items)
            {
                // Path.GetFileName drops the directory, so a Path of "wav\hello.wav" is stored as
                // "hello.wav"; the factor is stored as its option text and both lengths are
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

            // A mute section carries only its play speed and its length, converted to long.
            foreach (NY3Section item in project.MuteSection.Items)
            {
                binInfo.MuteSections.Add(new MuteSection
                {
                    PlaySpeed = (int)item.PlaySpeed.Value,
                    MuteLength = (long)item.Mute.Value
                });
            }
        }

        /// <summary>
        /// Converts the enabled step tables of one sentence page into NY4Step entries. The target
        /// dictionary must already hold a list for each enabled table key, or its indexer throws
        /// KeyNotFoundException. Steps are appended, so entries already in a list remain, and
        /// disabled tables leave their lists untouched.
        /// </summary>
        private void GenerateInfo_Step(System.Collections.Generic.IDictionary<Quaneno.Bin.Core.Options.StepTableType, List<Quaneno.Bin.Core.IStep>> list, Option_Sentence sentence)
        {
            foreach (Quaneno.Bin.Core.Options.StepTableType stepTable in sentence.Items.Keys)
            {
                if (sentence[stepTable].Enabled)
                {
                    foreach (NY3Step item in sentence[stepTable])
                    {
                        // SentenceNO is shifted by one, so sentence 0 is written as 1; the section
                        // type goes through Collection_SectionType and is then cast to byte.
                        var step = new NY4Step
                        {
                            Sentence = item.SentenceNO + 1,
                            PlaySpeed = (int)item.PlaySpeed.Value,
                            SectionType = (byte)Collection_SectionType[item.Section.Value.SectionType],
                            SectionIndex = item.Section.Value.Index,
                            IsEnd = item.IsEndStep
                        };

                        // Each output signal keeps its key and is stored as the option text for
                        // its value.
                        foreach (var pair in item.OutputSignal)
                        {
                            step.OutputSignal[pair.Key] = Factory.OptionFactory.GetOptionText(ChipSeries.NY4BB, pair.Value.Value);
                        }

                        list[stepTable].Add(step);
                    }
                }
            }
        }

        private void GenerateInfo_Pins(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            // The key of each pair selects both the option slot in binInfo.Pins and the entries in
            // the two sentence-range maps.
            foreach (var item in Factory.OptionFactory.GetPins<NY4Pin>(project.Pins))
            {
                GenerateInfo_Pin(binInfo.Pins[item.Key], item.Value);

                // A pin gets a range entry only when that range is enabled; the page-two check
                // does not depend on ModeSwitch.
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

        private void GenerateInfo_Pin(MicronsQSpeechPinOption pinOption, NY4Pin pin)
        {
            // Page-one input settings, output type and page-two input settings are copied;
            // SentenceSeq is stored as LevelSequential, and Debounce and InputType come from page
            // one only.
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

        private static void GenerateInfo_OKY(QuanenoRiffNY4QSpeechInfo binInfo, QSpeechProject project)
        {
            var option = (NY4Option)project.Option;

            // An enabled OKY key names a project pin, and that pin's range becomes the OKY0 or
            // OKY1 table range; the pin must exist in project.Pins for the lookup to succeed.
            if (option.Oky1Select.Key.Enabled)
            {
                binInfo.Range[Quaneno.Bin.Core.Options.StepTableType.OKY0] = project.Pins[option.Oky1Select.Key.Value].Range.Value;
            }

            if (option.Oky2Select.Key.Enabled)
            {
                binInfo.Range[Quaneno.Bin.Core.Options.StepTableType.OKY1] = project.Pins[option.Oky2Select.Key.Value].Range.Value;
            }

            // Page-two OKY ranges are written under the same mode-switch condition that gates
            // page-two step generation.
            if (option.Oky1Select.Key.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                binInfo.Range_2nd[Quaneno.Bin.Core.Options.StepTableType.OKY0] = project.Pins[option.Oky1Select.Key.Value].Range_2nd.Value;
            }

            if (option.Oky2Select.Key.Enabled && option.ModeSwitch.Value == Quaneno.Bin.Core.Options.SwitchType.Off)
            {
                binInfo.Range_2nd[Quaneno.Bin.Core.Options.StepTableType.OKY1] = project.Pins[option.Oky2Select.Key.Value].Range_2nd.Value;
            }
        }

        private static void GenerateInfo_POP(AbstractQuanenoRiffNY3BinFileInfo binInfo, QSpeechProject project)
        {
            // Each page's power-on-play range and table type are copied only when that page
            // enables it; page two is not gated by ModeSwitch.
            if (project.Sentences.POPSentence.Enabled)
            {
                binInfo.POP_Sentence.Range = project.Sentences.POPSentence.Value;
                binInfo.POP_Sentence.StepTableType = project.Sentences.POPSentence.SentenceType.Value;
            }

            if (project.Sentences_Page2.POPSentence.Enabled)
            {
                binInfo.POP_Sentence_2nd.Range = project.Sentences_Page2.POPSentence.Value;
                binInfo.POP_Sentence_2nd.StepTableType = project.Sentences_Page2.POPSentence.SentenceType.Value;
            }
        }

        private static NYRange GetNY3Range(int value, StepTableType type)
        {
            return new NYRange { Range = value, StepTableType = type };
        }
    }
}
