/*
 * Turns a speech project into a script text by filling `{#...}` placeholders in an embedded
 * template resource. It then writes the result beside the given path with a .qc extension.
 * CheckProjectForBuild is a separate validation pass that throws on sentence or pin setups the
 * script cannot express. Build fills the header, walks the pins to compute port masks and the
 * short-debounce list, and hands OKY, IO3 and IO4 to per-pin generators. Those generators fill
 * key-state tables and trigger handlers: OKY drives TR3/Key3/KeyPress.2, IO3 drives
 * TR1/Key1/KeyPress.0 and IO4 drives TR2/Key2/KeyPress.1. Power-on play, voice files, sentence
 * blocks and the 3 Hz delay follow, with GetStep rendering every step line for both POP and
 * sentence blocks.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Properties;
using System.IO;
using Quaneno.QSpeech.Core.BinFiles.NY4;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Stateless apart from two lookup tables, so one instance can build several projects; every
    /// generator works on one template string passed by ref.
    /// </summary>
    internal class NY3LADemoFileGenerate : IDemoFileGenerate
    {
        #region **CONSTANTS**

        /// <summary>
        /// Largest value written in one `Delay(...)` call; longer mute times are split into chunks
        /// of this many units.
        /// </summary>
        private const int MAX_DELAY = 15;
        /// <summary>
        /// Mute times below this go out as a single `SDelay(...ms)` instead of `Delay` chunks.
        /// </summary>
        private const float MIN_DELAY = 4f;
        /// <summary>
        /// Floor for the `SDelay` value, so a tiny or zero mute time still emits a non-zero short
        /// delay.
        /// </summary>
        private const float MIN_SDELAY = 0.05f;

        #endregion

        #region **PROPERTY**

        /// <summary>
        /// Indexed by PinType; the result is interpolated into the ShortDebounce list as the pin's
        /// script name.
        /// </summary>
        protected Tree_Pin PinCollectionping { get; }
        /// <summary>
        /// Indexed by a voice section's factor value; the result becomes the `/...` switch on each
        /// V-line in Generate_VoiceSection.
        /// </summary>
        protected Tree_Factor FactorCollectionping { get; }

        #endregion

        #region **CONSTRUCTORS**

        internal NY3LADemoFileGenerate()
        {
            this.PinCollectionping = new Tree_Pin();
            this.FactorCollectionping = new Tree_Factor();
        }

        #endregion

        #region **OVERRIDE METHODS**

        /// <summary>
        /// Builds the whole script in memory and writes it only at the end, so an exception in any
        /// generator leaves no partial file. The cast requires the project option to be an
        /// NY3Option. pins[PinType.OKY] is read while handling IO3 and IO4, so the pin dictionary
        /// must contain OKY.
        /// </summary>
        public void Build(string path, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            // Template text with placeholders; each Replace below swaps every occurrence of a tag,
            // and a tag that is never replaced stays in the output verbatim.
            var data = Properties.Resources.NY3LADemoFile;
            data = data.Replace("{#CLIENT}", project.Info.Client.Value);
            data = data.Replace("{#Name}", project.Info.ProjectName.Value);
            data = data.Replace("{#No}", project.Info.ProjectNO.Value);
            data = data.Replace("{#VDD}", option.VDD.Value.GetDescription());
            // The package-test tag is always emptied in this build.
            data = data.Replace("{#PACKAGE_TEST}", string.Empty);

            // Set when any pin has LEDFull output; several such pins still yield the same single
            // line.
            var dynamicSink = string.Empty;
            #region Generate DynaminSink
            foreach (var key in pins)
                if (key.Value.OutputOption.OutputType.Value == PinOutputType.LEDFull)
                    dynamicSink = "FD = 1/2S";
            #endregion
            #region **ShortDebounce**

            var shortDebounce = string.Empty;
            var shortDebouncePins = new StringBuilder();
            // Bit masks for port A, with IO1=bit0, IO2=bit1, IO3=bit2 and IO4=bit3, matching the
            // PA=[IO4 IO3 IO2 IO1] order in GetStep. pamMask marks input pins, and only IO3 and
            // IO4 can set it. paMask marks non-CMOS outputs. Example: IO1 open-drain, IO3 input
            // and non-CMOS, IO2/IO4 CMOS outputs give PAM=0x4 and PA=0x5.
            var pamMask = 0;
            var paMask = 0;
            foreach (var key in pins)
            {
                // OKY, IO3 and IO4 are the only pins that can join the ShortDebounce list and get
                // trigger handlers; IO1 and IO2 only affect paMask.
                if (key.Key == Quaneno.Bin.Core.Options.PinType.OKY)
                {
                    if (key.Value.InputOption.Debounce.Value == DebounceType.None)
                        shortDebouncePins.Append($" {PinCollectionping[key.Key]},");
                    Generate_OKY(ref data, key.Value, option);
                }
                if (key.Key == Quaneno.Bin.Core.Options.PinType.IO1 && key.Value.OutputOption.OutputType.Value != PinOutputType.CMOS)
                    ++paMask;
                if (key.Key == Quaneno.Bin.Core.Options.PinType.IO2 && key.Value.OutputOption.OutputType.Value != PinOutputType.CMOS)
                    paMask += 2;
                if (key.Key == Quaneno.Bin.Core.Options.PinType.IO3)
                {
                    if (key.Value.InputOption.Debounce.Value == DebounceType.None)
                        shortDebouncePins.Append($" {this.PinCollectionping[key.Key]},");
                    if (key.Value.IO.Value == PinIoModeType.Input)
                        pamMask += 4;
                    if (key.Value.OutputOption.OutputType.Value != PinOutputType.CMOS)
                        paMask += 4;
                    // IO3 and IO4 learn whether OKY has its reset switch enabled, which makes
                    // their trigger handlers reset Sentence_Counter before playing.
                    this.Generate_IO3(ref data, key.Value, option, pins[Quaneno.Bin.Core.Options.PinType.OKY].InputOption.Reset.Value == OKYResetSwitch.Enable);
                }
                if (key.Key == Quaneno.Bin.Core.Options.PinType.IO4)
                {
                    if (key.Value.InputOption.Debounce.Value == DebounceType.None)
                        shortDebouncePins.Append($" {this.PinCollectionping[key.Key]},");
                    if (key.Value.IO.Value == PinIoModeType.Input)
                        pamMask += 8;
                    if (key.Value.OutputOption.OutputType.Value != PinOutputType.CMOS)
                        paMask += 8;
                    this.Generate_IO4(ref data, key.Value, option, pins[Quaneno.Bin.Core.Options.PinType.OKY].InputOption.Reset.Value == OKYResetSwitch.Enable);
                }
            }
            data = data.Replace("{#DynamicSink}", dynamicSink);
            // Each entry was appended as " name,", so trimming commas drops the trailing one.
            // Example: OKY and IO4 without debounce give "ShortDebounce = A, B" with the two pin
            // names. With no such pin the tag is emptied.
            data = data.Replace("{#ShortDebounce}", shortDebouncePins.Length > 0 ? "ShortDebounce =" + string.Format("{0}", shortDebouncePins).Trim(',') : string.Empty);
            data = data.Replace("{#PAM}", $"0x{pamMask:X}");
            data = data.Replace("{#PA}", $"0x{paMask:X}");
            // Play speeds whose numeric value is below 4000 are written as F4000;
            // Generate_Background_1 still uses the unclamped option value.
            var playSpeed = (int)option.PlaySpeed.Value < 4000 ? PlaySpeed.F4000 : option.PlaySpeed.Value;
            data = data.Replace("{#PlaySpeed}", playSpeed.GetDescription());
            #endregion

            this.Generate_PowerPlay(ref data, project);
            this.Generate_VoiceSection(ref data, project);
            this.Generate_Sentences(ref data, project);
            this.Generate_Background_1(ref data, option);
            // ChangeExtension replaces whatever extension the path has with .qc, or appends it
            // when there is none.
            File.WriteAllText(Path.ChangeExtension(path, "qc"), data, Encoding.UTF8);
        }

        /// <summary>
        /// Throws a plain Exception with a coded message on the first rule broken and otherwise
        /// returns without changing the project.
        /// </summary>
        public void CheckProjectForBuild(QSpeechProject project)
        {
            var option = (NY3Option)project.Option;

            // E0052 and E0053 carry the sentence limit and the per-sentence step limit as the
            // message argument.
            if (project.Sentences[StepTableType.User].SentenceCount > project.Sentences[StepTableType.User].MaxSentenceCount)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, string.Format("{0}", project.Sentences[StepTableType.User].MaxSentenceCount)));
            if (project.Sentences[StepTableType.User].SentenceCollection.Any(sentence => sentence.Count > project.Sentences[StepTableType.User].MaxStepCount))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, string.Format("{0}", project.Sentences[StepTableType.User].MaxStepCount)));
            // Collects every sentence index some trigger can reach, without duplicates. OKY covers
            // 0..Range inclusive, while IO3, IO4 and the power-on sentence each add one index.
            // Example: OKY range 2, IO3 and IO4 both 3 and POP 0 give {0,1,2,3}, so exactly four
            // user sentences are required.
            var triggerSentenceCollection = new List<int>();
            if (project.Pins[PinType.OKY].Range.Enabled)
                for (var index = 0; index <= project.Pins[PinType.OKY].Range.Value; ++index)
                    triggerSentenceCollection.Add(index);
            if (project.Pins[PinType.IO3].Range.Enabled && !triggerSentenceCollection.Contains(project.Pins[PinType.IO3].Range.Value))
                triggerSentenceCollection.Add(project.Pins[PinType.IO3].Range.Value);
            if (project.Pins[PinType.IO4].Range.Enabled && !triggerSentenceCollection.Contains(project.Pins[PinType.IO4].Range.Value))
                triggerSentenceCollection.Add(project.Pins[PinType.IO4].Range.Value);
            if (project.Sentences.POPSentence.Enabled && !triggerSentenceCollection.Contains(project.Sentences.POPSentence.Value))
                triggerSentenceCollection.Add(project.Sentences.POPSentence.Value);
            // Only the count is compared, so indices with gaps can still pass if the count happens
            // to match.
            if (triggerSentenceCollection.Count != project.Sentences.Items[StepTableType.User].SentenceCollection.Count)
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0018));
            // Power-on interrupt is rejected when OKY, IO3 and IO4 are all outputs, i.e. when no
            // key input is left.
            if (option.POPInterrupt.Value == SwitchType.Enable && project.Pins[PinType.OKY].IO.Value == PinIoModeType.Output && (project.Pins[PinType.IO3].IO.Value == PinIoModeType.Output && project.Pins[PinType.IO4].IO.Value == PinIoModeType.Output))
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0019));
        }

        #endregion

        #region **PRIVATE METHODS**

        /// <summary>
        /// Fills {#INIT_0} and {#POP}. With power-on play disabled, INIT_0 starts directly and the
        /// POP label is emptied.
        /// </summary>
        private void Generate_PowerPlay(ref string data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;

            if (option.PowerOnPlay.Value == SwitchType.Enable)
            {
                // With interrupt enabled, INIT_0 is listed ahead of POP in the start entry.
                data = data.Replace("{#INIT_0}", option.POPInterrupt.Value == SwitchType.Enable ? "INIT_0, POP" : "POP");
                var stringBuilder = new StringBuilder();
                stringBuilder.Append("POP:");
                // Steps without a section are skipped, and each rendered step goes on its own line
                // under the "POP:" label. The POP sentence index must exist in the user sentence
                // collection.
                foreach (var step in project.Sentences[StepTableType.User].SentenceCollection[project.Sentences.POPSentence.Value].Where(step => step.Section.Value != null))
                {
                    stringBuilder.AppendLine();
                    stringBuilder.Append(this.GetStep(step, OptionFactory.GetPins<NY3Pin>(project.Pins), project.VoiceSection));
                }
                // Looping jumps back to POP. Otherwise control goes to Initial_IO, preceded by
                // INIT_0 only when interrupt is disabled.
                if (option.PowerOnLoop.Value == SwitchType.Enable)
                    stringBuilder.Append(" POP");
                else
                    stringBuilder.Append(option.POPInterrupt.Value == SwitchType.Disable ? " INIT_0, Initial_IO" : " Initial_IO");
                data = data.Replace("{#POP}", string.Format("{0}", stringBuilder).Trim(','));
            }
            else
            {
                data = data.Replace("{#INIT_0}", "INIT_0");
                data = data.Replace("{#POP}", string.Empty);
            }
        }

        /// <summary>
        /// Emits one V-line per non-mute section. The number is the section's index in the full
        /// Items list, mutes included, so numbering can have gaps. Example: [voice, mute, voice]
        /// yields V0 and V2. GetStep computes `$V` references the same way, so the names line up.
        /// </summary>
        private void Generate_VoiceSection(ref string data, QSpeechProject project)
        {
            var stringBuilder = new StringBuilder();
            foreach (var step in project.VoiceSection.Items.Where(section => section.SectionType != SectionType.Mute))
                stringBuilder.AppendLine($"V{project.VoiceSection.Items.IndexOf(step)} = {step.Path.Value} /{FactorCollectionping[step.Factor.Value]} /fs");
            data = data.Replace("{#VoiceFile}", string.Format("{0}", stringBuilder));
        }

        /// <summary>
        /// Writes the sentence-name declaration from the OKY range and one labelled block for every
        /// user sentence. The two counts can differ, because blocks are not limited to OKY
        /// sentences.
        /// </summary>
        private void Generate_Sentences(ref string data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var pin = project.Pins[PinType.OKY];
            StringBuilder sentenceNames = new StringBuilder();
            // Range.Value is the highest sentence index, so the count is one more; a disabled
            // range still declares one sentence.
            int sentenceCount = pin.Range.Enabled ? pin.Range.Value + 1 : 1;

            // A line break goes before every seventh name. Example: 8 names produce
            // "Sentence1,...,Sentence6," then a new line with "Sentence7,Sentence8" once the final
            // comma is trimmed.
            for (var index = 1; index <= sentenceCount; ++index)
                if (index % 7 == 0)
                {
                    sentenceNames = sentenceNames.AppendLine();
                    sentenceNames = sentenceNames.Append(string.Format("Sentence{0},", index));
                }
                else
                    sentenceNames = sentenceNames.Append(string.Format("Sentence{0},", index));

            data = data.Replace("{#SentenceNum}", string.Format("{0}", sentenceNames).Trim(','));

            var sentenceNumber = 1;
            var sentenceBlocks = new StringBuilder();

            // Labels are numbered from 1 in collection order, matching the Sentence{Range+1}
            // targets written by the trigger handlers.
            foreach (var sentence in project.Sentences[StepTableType.User].SentenceCollection)
            {
                sentenceBlocks.Append($"Sentence{sentenceNumber}: ");
                // The last OKY sentence gets an Edge_Loop test and a `_1` sub-label when loop-end
                // is enabled. Range.Value is used here even if the OKY range is disabled.
                if (sentenceNumber == pin.Range.Value + 1 && option.LoopEnd.Value == SwitchType.Enable)
                {
                    sentenceBlocks.Append(option.AntiNoise.Value == SwitchType.Enable ? $"Edge_Loop!=1?Sentence{sentenceNumber}_1, Key3_2, Anti_Irrtrigger = 2,Sentence{sentenceNumber}_1" : $"Edge_Loop!=1?Sentence{sentenceNumber}_1, Key3_2, Sentence{sentenceNumber}_1");
                    sentenceBlocks.AppendLine();
                    sentenceBlocks.Append($"Sentence{sentenceNumber}_1: ");
                }
                // Each step starts on a new line and ends in a comma; " Sentence_End" then closes
                // the block, followed by a blank line.
                foreach (var step in sentence.Where(step => step.Section.Value != null))
                {
                    sentenceBlocks.AppendLine();
                    sentenceBlocks.Append(this.GetStep(step, OptionFactory.GetPins<NY3Pin>(project.Pins), project.VoiceSection));
                }
                sentenceBlocks.Append(" Sentence_End");
                sentenceBlocks.AppendLine();
                sentenceBlocks.AppendLine();
                ++sentenceNumber;
            }
            data = data.Replace("{#Sentence}", string.Format("{0}", sentenceBlocks));
        }

        /// <summary>
        /// Only OKY drives the Random tag and the port-B settings, so these tags are filled only
        /// when OKY is among the pins.
        /// </summary>
        private void Generate_OKY(ref string data, NY3Pin pin, NY3Option option)
        {
            // Random draws among Range+1 sentences. Example: range 4 gives "Random = 5".
            string str = pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Random ? $"Random = {pin.Range.Value + 1}" : string.Empty;
            data = data.Replace("{#Random}", str);
            data = data.Replace("{#PBM}", pin.IO.Value == PinIoModeType.Input ? "0x1" : "0x0");
            // Port B holds only OKY in bit 0: CMOS gives 0xE and anything else 0xF.
            data = data.Replace("{#PB}", pin.OutputOption.OutputType.Value == PinOutputType.CMOS ? "0xE" : "0xF");
            this.Generate_InputState_OKY(ref data, pin);
            this.Generate_TR3_END(ref data, pin, option);
            this.Generate_TR3(ref data, pin, option);
        }

        private void Generate_IO3(ref string data, NY3Pin pin, NY3Option option, bool reset)
        {
            this.Generate_InputState_IO3(ref data, pin, option);
            this.Generate_TR1_END(ref data, pin, option);
            this.Generate_TR1(ref data, pin, option, reset);
        }

        private void Generate_IO4(ref string data, NY3Pin pin, NY3Option option, bool reset)
        {
            this.Generate_InputState_IO4(ref data, pin, option);
            this.Generate_TR2_END(ref data, pin, option);
            this.Generate_TR2(ref data, pin, option, reset);
        }

        /// <summary>
        /// Fills OKY's column of the key-state table. In input mode OKY's own Key3 states get
        /// rise/fall, interrupt and off handlers. Other keys' states only watch its rising edge.
        /// Input-mode entries are padded to nine characters, but the all-"X" output case is not
        /// padded.
        /// </summary>
        private void Generate_InputState_OKY(ref string data, NY3Pin pin)
        {
            if (pin.IO.Value == PinIoModeType.Input)
            {
                data = data.Replace("{#INIT_0_OKY}", "TR3R/X   ");
                data = data.Replace("{#Key1_0_OKY}", "TR3R/X   ");
                data = data.Replace("{#Key1_1_OKY}", "X        ");
                data = data.Replace("{#Key1_2_OKY}", "TR3R/X   ");
                data = data.Replace("{#Key2_0_OKY}", "TR3R/X   ");
                data = data.Replace("{#Key2_1_OKY}", "X        ");
                data = data.Replace("{#Key2_2_OKY}", "TR3R/X   ");
                data = data.Replace("{#Key3_0_OKY}", "TR3R/TR3F");
                data = data.Replace("{#Key3_1_OKY}", "IRT3/TR3F");
                data = data.Replace("{#Key3_2_OKY}", "OFF3/TR3F");
            }
            else
            {
                data = data.Replace("{#INIT_0_OKY}", "X");
                data = data.Replace("{#Key1_0_OKY}", "X");
                data = data.Replace("{#Key1_1_OKY}", "X");
                data = data.Replace("{#Key1_2_OKY}", "X");
                data = data.Replace("{#Key2_0_OKY}", "X");
                data = data.Replace("{#Key2_1_OKY}", "X");
                data = data.Replace("{#Key2_2_OKY}", "X");
                data = data.Replace("{#Key3_0_OKY}", "X");
                data = data.Replace("{#Key3_1_OKY}", "X");
                data = data.Replace("{#Key3_2_OKY}", "X");
            }
        }

        /// <summary>
        /// Same table as for OKY, but for IO3/TR1, whose own states are Key1_*.
        /// </summary>
        private void Generate_InputState_IO3(ref string data, NY3Pin pin, NY3Option option)
        {
            // A pin selected for PWM toggle is treated as not a key input; Generate_TR1 repeats
            // this test so the table and handlers agree.
            if (pin.IO.Value == PinIoModeType.Input && (option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != PinType.IO3))
            {
                data = data.Replace("{#INIT_0_IO3}", "TR1R/X   ");
                data = data.Replace("{#Key1_0_IO3}", "TR1R/TR1F");
                data = data.Replace("{#Key1_1_IO3}", "IRT1/TR1F");
                data = data.Replace("{#Key1_2_IO3}", "OFF1/TR1F");
                data = data.Replace("{#Key2_0_IO3}", "TR1R/X   ");
                data = data.Replace("{#Key2_1_IO3}", "X        ");
                data = data.Replace("{#Key2_2_IO3}", "TR1R/X   ");
                data = data.Replace("{#Key3_0_IO3}", "TR1R/X   ");
                data = data.Replace("{#Key3_1_IO3}", "X        ");
                data = data.Replace("{#Key3_2_IO3}", "TR1R/X   ");
            }
            else
            {
                data = data.Replace("{#INIT_0_IO3}", "X");
                data = data.Replace("{#Key1_0_IO3}", "X");
                data = data.Replace("{#Key1_1_IO3}", "X");
                data = data.Replace("{#Key1_2_IO3}", "X");
                data = data.Replace("{#Key2_0_IO3}", "X");
                data = data.Replace("{#Key2_1_IO3}", "X");
                data = data.Replace("{#Key2_2_IO3}", "X");
                data = data.Replace("{#Key3_0_IO3}", "X");
                data = data.Replace("{#Key3_1_IO3}", "X");
                data = data.Replace("{#Key3_2_IO3}", "X");
            }
        }

        /// <summary>
        /// Same table for IO4/TR2, whose own states are Key2_*, with the same PWM-toggle exclusion
        /// as IO3.
        /// </summary>
        private void Generate_InputState_IO4(ref string data, NY3Pin pin, NY3Option option)
        {
            if (pin.IO.Value == PinIoModeType.Input && (option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != PinType.IO4))
            {
                data = data.Replace("{#INIT_0_IO4}", "TR2R/X   ");
                data = data.Replace("{#Key1_0_IO4}", "TR2R/X   ");
                data = data.Replace("{#Key1_1_IO4}", "X        ");
                data = data.Replace("{#Key1_2_IO4}", "TR2R/X   ");
                data = data.Replace("{#Key2_0_IO4}", "TR2R/TR2F");
                data = data.Replace("{#Key2_1_IO4}", "IRT2/TR2F");
                data = data.Replace("{#Key2_2_IO4}", "OFF2/TR2F");
                data = data.Replace("{#Key3_0_IO4}", "TR2R/X   ");
                data = data.Replace("{#Key3_1_IO4}", "X        ");
                data = data.Replace("{#Key3_2_IO4}", "TR2R/X   ");
            }
            else
            {
                data = data.Replace("{#INIT_0_IO4}", "X");
                data = data.Replace("{#Key1_0_IO4}", "X");
                data = data.Replace("{#Key1_1_IO4}", "X");
                data = data.Replace("{#Key1_2_IO4}", "X");
                data = data.Replace("{#Key2_0_IO4}", "X");
                data = data.Replace("{#Key2_1_IO4}", "X");
                data = data.Replace("{#Key2_2_IO4}", "X");
                data = data.Replace("{#Key3_0_IO4}", "X");
                data = data.Replace("{#Key3_1_IO4}", "X");
                data = data.Replace("{#Key3_2_IO4}", "X");
            }
        }

        /// <summary>
        /// Builds the TR1 (IO3) rise, fall, off and interrupt handlers; when IO3 is not a usable
        /// input, all four tags are emptied. Example: rising trigger, no reset, edge-loop and
        /// anti-noise off, range 3 gives "Stop, Key1_1, KeyID= 1, KeyPress.0 = 1, Initial_IO,
        /// Sentence4".
        /// </summary>
        private void Generate_TR1(ref string data, NY3Pin pin, NY3Option option, bool reset)
        {
            var stringBuilder = new StringBuilder();
            var releaseActions = string.Empty;
            var offActions = string.Empty;
            var irtActions = string.Empty;
            if (pin.IO.Value == PinIoModeType.Input && (option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != PinType.IO3))
            {
                // With OKY reset enabled, pressing this key resets the OKY sentence counter before
                // its own sentence plays.
                if (reset)
                    stringBuilder.Append("Sentence_Counter = 0xF, ");
                // Toggle is never used for IO3, so the key state is Key1_1 for rising triggers and
                // Key1_0 otherwise.
                stringBuilder.Append("Stop, " + this.GetTR_KeyMode1(false, pin.InputOption.TriggerMode.RI.Value, 1) + ", KeyID= 1, KeyPress.0 = 1,");
                if (option.EdgeLoop.Value == SwitchType.Enable)
                    stringBuilder.Append(" Edge_Loop = 0,");
                if (option.AntiNoise.Value == SwitchType.Enable)
                {
                    // Rising triggers write 1 and other modes 0; the matching TR1_END handler
                    // writes it back to 0.
                    int antiIrrtrigger = pin.InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising ? 1 : 0;
                    stringBuilder.Append($" Anti_Irrtrigger = {antiIrrtrigger},");
                }
                stringBuilder.Append($" Initial_IO, Sentence{(pin.Range.Value + 1)}");
                // On release the press flag clears. Anti-noise adds a debounce call, and in
                // LowLevel_Rising mode release also stops and ends the sentence.
                releaseActions = "KeyPress.0 = 0";
                if (option.AntiNoise.Value == SwitchType.Enable)
                    releaseActions += ", TR1_Anti_Debounce";
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.LowLevel_Rising)
                    releaseActions = "Stop, " + releaseActions + ", Sentence_End";
                offActions = "Stop, Sentence_End";
                irtActions = "KeyPress.0 = 1";
            }
            data = data.Replace("{#TR1R}", string.Format("{0}", stringBuilder));
            data = data.Replace("{#TR1F}", releaseActions);
            data = data.Replace("{#OFF1}", offActions);
            data = data.Replace("{#IRT1}", irtActions);
        }

        /// <summary>
        /// Same handler set as Generate_TR1 for IO4, using TR2, Key2_*, KeyID 2 and KeyPress bit 1.
        /// </summary>
        private void Generate_TR2(ref string data, NY3Pin pin, NY3Option option, bool reset)
        {
            var stringBuilder = new StringBuilder();
            var releaseActions = string.Empty;
            var offActions = string.Empty;
            var irtActions = string.Empty;
            if (pin.IO.Value == PinIoModeType.Input && (option.PWMToggle.Value != SwitchType.Enable || option.PWMToggle.Key.Value != PinType.IO4))
            {
                if (reset)
                    stringBuilder.Append("Sentence_Counter = 0xF, ");
                stringBuilder.Append("Stop, " + this.GetTR_KeyMode1(false, pin.InputOption.TriggerMode.RI.Value, 2) + ", KeyID= 2, KeyPress.1 = 1,");
                if (option.EdgeLoop.Value == SwitchType.Enable)
                    stringBuilder.Append(" Edge_Loop = 0,");
                if (option.AntiNoise.Value == SwitchType.Enable)
                {
                    var antiIrrtrigger = pin.InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising ? 1 : 0;
                    stringBuilder.Append($" Anti_Irrtrigger = {antiIrrtrigger},");
                }
                stringBuilder.Append($" Initial_IO, Sentence{(pin.Range.Value + 1)}");
                releaseActions = "KeyPress.1 = 0";
                if (option.AntiNoise.Value == SwitchType.Enable)
                    releaseActions += ", TR2_Anti_Debounce";
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.LowLevel_Rising)
                    releaseActions = "Stop, " + releaseActions + ", Sentence_End";
                offActions = "Stop, Sentence_End";
                irtActions = "KeyPress.1 = 1";
            }
            data = data.Replace("{#TR2R}", string.Format("{0}", stringBuilder));
            data = data.Replace("{#TR2F}", releaseActions);
            data = data.Replace("{#OFF2}", offActions);
            data = data.Replace("{#IRT2}", irtActions);
        }

        /// <summary>
        /// Builds the OKY handlers. Unlike IO3/IO4, it advances or randomises Sentence_Counter and
        /// plays that sentence instead of jumping to a fixed one.
        /// </summary>
        private void Generate_TR3(ref string data, NY3Pin pin, NY3Option option)
        {
            var stringBuilder = new StringBuilder();
            var releaseActions = string.Empty;
            var offActions = string.Empty;
            var irtActions = string.Empty;
            if (pin.IO.Value == PinIoModeType.Input)
            {
                // Edge-loop mode sets Edge_Loop = 1 and picks Key3_2 or Key3_0 from the loop
                // on/off switch. Otherwise the key state follows the trigger edge and the toggle
                // switch.
                if (option.EdgeLoop.Value == SwitchType.Enable)
                    stringBuilder.Append("Stop, " + this.GetTR_KeyMode2(option.LoopOnOff.Value == SwitchType.Enable, 3) + ", KeyID= 3, KeyPress.2 = 1, Edge_Loop = 1,");
                else
                    stringBuilder.Append("Stop, " + this.GetTR_KeyMode1(option.ToggleOnOff.Value == SwitchType.Enable, pin.InputOption.TriggerMode.RI.Value, 3) + ", KeyID= 3, KeyPress.2 = 1,");
                if (option.AntiNoise.Value == SwitchType.Enable)
                {
                    var antiIrrtrigger = pin.InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rising ? 1 : 0;
                    // Toggle or loop on/off overrides the edge-based value with 2, the same value
                    // the loop-end block in Generate_Sentences writes.
                    if (option.ToggleOnOff.Value == SwitchType.Enable || option.LoopOnOff.Value == SwitchType.Enable)
                        antiIrrtrigger = 2;
                    stringBuilder.Append($" Anti_Irrtrigger = {antiIrrtrigger},");
                }
                // Random mode loads RandomL, sized by the `Random = Range+1` header from
                // Generate_OKY; sequential mode increments the counter.
                stringBuilder.Append(pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.Random ? " Initial_IO, Sentence_Counter = RandomL, Play_Sentence" : " Initial_IO, Sentence_Counter++, Play_Sentence");
                releaseActions = "KeyPress.2 = 0";
                if (option.AntiNoise.Value == SwitchType.Enable)
                    releaseActions += ", TR3_Anti_Debounce";
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.LowLevel_Rising)
                    releaseActions = "Stop, " + releaseActions + ", Sentence_End";
                // In edge-loop mode the off action also clears Edge_Loop, so a stopped loop does
                // not restart.
                offActions = option.EdgeLoop.Value == SwitchType.Enable ? "Stop, Edge_Loop = 0, Sentence_End" : "Stop, Sentence_End";
                irtActions = "KeyPress.2 = 1";
            }
            data = data.Replace("{#TR3R}", string.Format("{0}", stringBuilder));
            data = data.Replace("{#TR3F}", releaseActions);
            data = data.Replace("{#OFF3}", offActions);
            data = data.Replace("{#IRT3}", irtActions);
        }

        /// <summary>
        /// End-of-sentence handler for IO3. Single mode just releases the key and returns to
        /// key1_0. Other modes replay Sentence{Range+1} while KeyPress.0 is still set.
        /// </summary>
        private void Generate_TR1_END(ref string data, NY3Pin pin, NY3Option option)
        {
            var stringBuilder = new StringBuilder();
            if (pin.IO.Value == PinIoModeType.Input)
            {
                if (pin.InputOption.TriggerMode.EL.Value == PinTriggerMode1.Single)
                    stringBuilder.Append("keyID = 0, KeyPress.0 = 0, key1_0");
                else
                    stringBuilder.Append($"KeyPress.0=1?Sentence{(pin.Range.Value + 1)}, keyID = 0, KeyPress.0 = 0, key1_0");
                if (option.AntiNoise.Value == SwitchType.Enable)
                    stringBuilder.Append(", Anti_Irrtrigger = 0");
            }
            data = data.Replace("{#TR1_END}", string.Format("{0}", stringBuilder));
        }

        /// <summary>
        /// End-of-sentence handler for IO4, mirroring TR1_END with KeyPress.1, key2_0 and IO4's
        /// range.
        /// </summary>
        private void Generate_TR2_END(ref string data, NY3Pin pin, NY3Option option)
        {
            var stringBuilder = new StringBuilder();
            if (pin.IO.Value == PinIoModeType.Input)
            {
                if (pin.InputOption.TriggerMode.EL.Value == PinTriggerMode1.Single)
                    stringBuilder.Append("keyID = 0, KeyPress.1 = 0, key2_0");
                else
                    stringBuilder.Append($"KeyPress.1=1?Sentence{(pin.Range.Value + 1)}, keyID = 0, KeyPress.1 = 0, key2_0");
                if (option.AntiNoise.Value == SwitchType.Enable)
                    stringBuilder.Append(", Anti_Irrtrigger = 0");
            }
            data = data.Replace("{#TR2_END}", string.Format("{0}", stringBuilder));
        }

        /// <summary>
        /// End-of-sentence handler for OKY. In edge-loop mode it replays the current sentence while
        /// Edge_Loop is 1. Otherwise non-single modes replay while KeyPress.2 is held.
        /// </summary>
        private void Generate_TR3_END(ref string data, NY3Pin pin, NY3Option option)
        {
            var stringBuilder = new StringBuilder();
            if (pin.IO.Value == PinIoModeType.Input)
            {
                if (option.EdgeLoop.Value == SwitchType.Enable)
                    stringBuilder.Append("Edge_Loop=1?Play_Sentence, keyID = 0, KeyPress.2 = 0, key3_0, Edge_Loop = 0");
                else
                    stringBuilder.Append(pin.InputOption.TriggerMode.EL.Value == PinTriggerMode1.Single ? "keyID = 0, KeyPress.2 = 0, key3_0" : "KeyPress.2=1?Play_Sentence, keyID = 0, KeyPress.2 = 0, key3_0");
                if (option.AntiNoise.Value == SwitchType.Enable)
                    stringBuilder.Append(", Anti_Irrtrigger = 0");
            }
            data = data.Replace("{#TR3_END}", string.Format("{0}", stringBuilder));
        }

        /// <summary>
        /// Fills the 3 Hz background delay from the play speed.
        /// </summary>
        private void Generate_Background_1(ref string data, NY3Option option)
        {
            int playSpeed = (int)option.PlaySpeed.Value;
            // Rounds 996000/speed to the nearest integer. Example: 6000 gives 166.5 and is written
            // as 166ms, while 8000 gives 125ms.
            var delay = (int)(996000f / playSpeed + 0.5f);
            data = data.Replace("{#3HzDelay}", $"Delay({delay}ms),");
        }

        /// <summary>
        /// Picks the QIO mode from IO1 first, then IO2, then IO3; IO4 and OKY are not consulted.
        /// Example: IO1=QIO4 with IO2=QIO5 gives QIO_Mode4. No QIO signal on these pins gives an
        /// empty string, which GetStep leaves out.
        /// </summary>
        private string GetQIOMode(Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> signals)
        {
            if (signals[PinType.IO1].Value == StepOutputSignalType.QIO1)
                return signals[PinType.IO2].Value != StepOutputSignalType.QIO5 ? "QIO_Mode1" : "QIO_Mode3";
            if (signals[PinType.IO1].Value == StepOutputSignalType.QIO4)
                return signals[PinType.IO2].Value != StepOutputSignalType.QIO5 ? "QIO_Mode2" : "QIO_Mode4";
            if (signals[PinType.IO2].Value == StepOutputSignalType.QIO2)
                return "QIO_Mode1";
            if (signals[PinType.IO2].Value == StepOutputSignalType.QIO5)
                return "QIO_Mode3";
            return signals[PinType.IO3].Value == StepOutputSignalType.QIO3 ? "QIO_Mode1" : string.Empty;
        }

        /// <summary>
        /// Rising trigger always gives Key{n}_1; toggle only matters for other modes, choosing
        /// Key{n}_2 over Key{n}_0.
        /// </summary>
        private string GetTR_KeyMode1(bool toogle, PinTriggerMode3 mode, int n)
        {
            if (mode == PinTriggerMode3.Rising)
                return $"Key{n}_1";
            if (toogle)
                return $"Key{n}_2";
            return $"Key{n}_0";
        }

        /// <summary>
        /// Used only for OKY in edge-loop mode, where the trigger edge plays no part.
        /// </summary>
        private string GetTR_KeyMode2(bool LoopOnOff, int n)
        {
            if (LoopOnOff)
                return $"Key{n}_2";
            return $"Key{n}_0";
        }

        /// <summary>
        /// Renders one step as a comma-terminated line: port levels, optional QIO mode, optional 3
        /// Hz start, voice reference, mute delays and, when 3 Hz was started, StopBG1. The step
        /// must have a non-null section; both callers filter those out first.
        /// </summary>
        private string GetStep(NY3Step step, Dictionary<PinType, NY3Pin> pins, Option_Section voiceSection)
        {
            var stringBuilder = new StringBuilder();
            // Format arguments are IO1, IO2, IO3, IO4 and OKY, placed in reverse so the leftmost
            // PA entry is bit 3 (IO4). Port B carries only OKY in its lowest position.
            stringBuilder.Append(string.Format("PA=[{3} {2} {1} {0}], PB=[x x x {4}],", this.GetOutputSignal(pins[PinType.IO1], step), this.GetOutputSignal(pins[PinType.IO2], step), this.GetOutputSignal(pins[PinType.IO3], step), this.GetOutputSignal(pins[PinType.IO4], step), this.GetOutputSignal(pins[PinType.OKY], step)));
            var qioMode = this.GetQIOMode(step.OutputSignal);
            if (qioMode != string.Empty)
                stringBuilder.Append($" {qioMode},");
            var signal3Hz = this.GetOutputSignal_3Hz(step.OutputSignal);
            if (signal3Hz != string.Empty)
                stringBuilder.Append($" {signal3Hz},");
            // Uses the section's index in the full Items list, matching the V-number from
            // Generate_VoiceSection.
            if (step.Section.Value.SectionType != SectionType.Mute)
                stringBuilder.Append(" " + string.Format($"$V{voiceSection.Items.IndexOf(step.Section.Value)}", voiceSection.Items.IndexOf(step.Section.Value)) + ",");
            if (step.Section.Value.Mute.Value > 0)
            {
                var muteDelays = new StringBuilder();
                // Short mutes become one SDelay in milliseconds, floored at MIN_SDELAY. Example:
                // 0.01 becomes SDelay(0.05ms) and 2.5 stays SDelay(2.5ms).
                if ((double)step.Section.Value.MuteTime < MIN_DELAY)
                {
                    var muteTime = step.Section.Value.MuteTime;
                    if (muteTime < MIN_SDELAY)
                        muteTime = MIN_SDELAY;
                    muteDelays.Append($" SDelay({muteTime}ms),");
                }
                else
                {
                    // Longer mutes are converted from milliseconds to seconds and split into whole
                    // MAX_DELAY chunks plus the remainder. Example: 40000 gives 40, written as
                    // Delay(15), Delay(15), Delay(10). An exact multiple such as 45000 still ends
                    // with Delay(0).
                    var muteSeconds = step.Section.Value.MuteTime / 1000;
                    for (var index = 0; index < (int)((double)(muteSeconds / (float)MAX_DELAY)); ++index)
                        muteDelays.Append($" Delay({MAX_DELAY}),");
                    muteDelays.Append($" Delay({muteSeconds % (float)MAX_DELAY}),");
                }
                stringBuilder.Append(muteDelays);
            }
            // Closes the 3 Hz background started earlier in the same step, so it lasts only for
            // this step's voice and delay.
            if (signal3Hz != string.Empty)
                stringBuilder.Append($" StopBG1,");

            return string.Format("{0}", stringBuilder);
        }

        /// <summary>
        /// Returns the level character for one pin in a step's PA/PB list. Input pins and unlisted
        /// signal types give "1".
        /// </summary>
        private string GetOutputSignal(NY3Pin pin, NY3Step step)
        {
            if (pin.IO.Value == PinIoModeType.Output)
            {
                var signalType = step.OutputSignal[pin.PinType].Value;
                if (signalType == StepOutputSignalType.Busy_LowActive)
                    return "0";
                if (signalType == StepOutputSignalType.Busy_HighActive)
                    return "1";
                // Every QIO signal shows as "Q"; which QIO pattern applies is chosen separately by
                // GetQIOMode.
                if (signalType == StepOutputSignalType.QIO1 || signalType == StepOutputSignalType.QIO2 || (signalType == StepOutputSignalType.QIO3 || signalType == StepOutputSignalType.QIO4) || signalType == StepOutputSignalType.QIO5)
                    return "Q";
                // Dynamic sink uses the FD setting declared in Build only while a voice plays;
                // mute sections hold the pin at 1.
                if (signalType == StepOutputSignalType.LED_DynamicSinkSignal_34)
                    return step.Section.Value.SectionType != SectionType.Mute ? "FD" : "1";
                if (signalType == StepOutputSignalType.LED_SinkSignal_30)
                    return pin.PinType == PinType.IO2 || pin.PinType == PinType.IO4 ? "0" : "1";
                // An idle output rests at 1 unless it is CMOS, where it rests at 0.
                if (signalType == StepOutputSignalType.None)
                    return pin.OutputOption.OutputType.Value != PinOutputType.CMOS ? "1" : "0";
            }
            return "1";
        }

        /// <summary>
        /// Collects the pins set to the 3 Hz sink signal into port masks using the same bit order
        /// as Build. Example: IO2 and IO4 give "PA_3Hz = 0xA, PB_3Hz = 0x0, _3Hz_Out". No such pin
        /// gives an empty string.
        /// </summary>
        private string GetOutputSignal_3Hz(Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> signals)
        {
            var paMask = 0;
            if (signals[PinType.IO1].Value == StepOutputSignalType.LED_SinkSignal_30)
                paMask = 1;
            if (signals[PinType.IO2].Value == StepOutputSignalType.LED_SinkSignal_30)
                paMask += 2;
            if (signals[PinType.IO3].Value == StepOutputSignalType.LED_SinkSignal_30)
                paMask += 4;
            if (signals[PinType.IO4].Value == StepOutputSignalType.LED_SinkSignal_30)
                paMask += 8;
            // OKY is the only port-B pin, so PB_3Hz is either 0 or 1.
            var pbMask = signals[PinType.OKY].Value == StepOutputSignalType.LED_SinkSignal_30 ? 1 : 0;
            if (paMask > 0 || pbMask > 0)
                return $"PA_3Hz = 0x{paMask:X}, PB_3Hz = 0x{pbMask:X}, _3Hz_Out";
            return string.Empty;
        }

        #endregion
    }
}
