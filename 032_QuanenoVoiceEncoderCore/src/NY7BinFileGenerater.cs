/*
 * Writes the text build script that an NY7-family encoder reads for a voice project. GenerateQc
 * writes the [Option], [Voice File], [I/O], [Input State] and [Path] sections in that order. A
 * per-chip constant object chosen by GetConstant supplies the IC body name, the mask ROM whose
 * pins become keys, and the optional pp-gain line. While writing [Voice File], GenerateQc maps
 * each audio source to a V label, and every play command in [Path] looks up that map, so the voice
 * list must be written first. An exception while writing ends the build with the default failure
 * message instead of propagating.
 */
using Quaneno.Audio.Split;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Script generator for NY7 chips; chip-specific details come from the nested constant classes
    /// below.
    /// </summary>
    internal class NY7BinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// Adds " /PCM" to the encoder arguments only for the non-interactive PCM factor; every
        /// other factor adds nothing.
        /// </summary>
        protected override string FactorString(VoiceEncodingFactor type)
        {
            switch (type)
            {
                case VoiceEncodingFactor.NointeractivePCM: return " /PCM";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns a BuildResult with an empty message on success. It returns the default message
        /// for the export types when writing throws or when the file is absent afterwards.
        /// </summary>
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, Action<System.IO.ErrorEventArgs> warningMessage)
        {
            try
            {
                // FileMode.Create truncates any existing script at this path.
                using (var sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    // GetConstant falls back to the NY7CA constants for any chip series it does
                    // not list.
                    AbstractNY7BinFileConstant constant = GetConstant(project.Info.ICBody.Value, this);
                    // This cast throws if the stored option is not an NY7InformationOption, and
                    // the catch below then reports the default failure.
                    NY7InformationOption information = (NY7InformationOption)project.Info.Options[ChipSeries.VALRATRA];
                    sw.WriteLine("[Option]");
                    sw.WriteLine("ICBody = " + constant.ICBody);
                    sw.WriteLine("Client = Quaneno");
                    sw.WriteLine("Voltage = 3.0V");
                    // The PWM current line is written only when PWM is enabled.
                    if (information.PWM.Enabled) sw.WriteLine("PWM Current = " + PWMString(information.PWM.Value));
                    sw.WriteLine("Voice Output = " + VoiceOutputString(information.VoiceOutput.Value));
                    // Of the three constants, only NY7AA always returns an empty string here,
                    // which leaves the pp-gain line out.
                    string ppGainstring = constant.GetPpGain(information.VoiceOutput.Value, information.PpGain.Value);
                    if (!string.IsNullOrEmpty(ppGainstring)) sw.WriteLine(ppGainstring);
                    sw.WriteLine("");
                    sw.WriteLine("[Voice File]");
                    IList<Section> sections = SearchDownloadStep(project);
                    // audios maps each audio source to its V label. audioPaths maps each .v7x path
                    // to its label, so sources that resolve to the same path reuse one entry.
                    Dictionary<Quaneno.Audio.Core.IRawAudioSource, string> audios = new Dictionary<Quaneno.Audio.Core.IRawAudioSource, string>();
                    Dictionary<string, string /*path, Va*/> audioPaths = new Dictionary<string, string>();
                    // Labels are numbered V0, V1 and so on, in the order new .v7x paths are first
                    // met.
                    int index = 0;
                    foreach (Section section in sections)
                    {
                        if (section.Split.Value)
                        {
                            Audio.Core.NywFile nywFile = (Audio.Core.NywFile)section.RawAudioSource;
                            List<SplitSection> splitFiles = new List<SplitSection>();
                            // The query is lazy, so splitFiles.Any sees items added in the loop
                            // body. Of the voice split sections sharing a FilePath, only the first
                            // is kept: paths a, b, a give a, b.
                            foreach (var file in nywFile.SplitSection.Where(file => file.Type == Audio.Nyw.SectionType.Voice).Select(file => new { file, hasSplitFile = splitFiles.Any(thisSplitFile => thisSplitFile.FilePath == file.FilePath) }).Where(e => !e.hasSplitFile).Select(e => e.file))
                            {
                                splitFiles.Add(file);
                            }
                            foreach (Audio.Split.SplitSection splitFile in splitFiles)
                            {
                                // Files with the same base name but different extensions collapse
                                // to one .v7x path and so to one label.
                                if (!audioPaths.ContainsKey(Path.ChangeExtension(splitFile.FilePath, "v7x")))
                                {
                                    sw.WriteLine(string.Format("V{0} = {1}", index, Path.ChangeExtension(splitFile.FilePath, "v7x")));
                                    audioPaths.Add(Path.ChangeExtension(splitFile.FilePath, "v7x"), string.Format("V{0}", index));
                                    index++;
                                }
                                // Dictionary.Add throws if the same wav source comes up a second
                                // time, and the catch then reports the default failure.
                                audios.Add(splitFile.WavFile, audioPaths[Path.ChangeExtension(splitFile.FilePath, "v7x")]);
                            }
                        }
                        else
                        {
                            if (!audioPaths.ContainsKey(Path.ChangeExtension(section.Path.Value, "v7x")))
                            {
                                sw.WriteLine(string.Format("V{0} = {1}", index, Path.ChangeExtension(section.Path.Value, "v7x")));
                                audioPaths.Add(Path.ChangeExtension(section.Path.Value, "v7x"), string.Format("V{0}", index));
                                index++;
                            }
                            audios.Add(section.RawAudioSource, audioPaths[Path.ChangeExtension(section.Path.Value, "v7x")]);
                        }
                    }
                    sw.WriteLine("");
                    sw.WriteLine("[I/O]");
                    int pinIndex = 0;
                    List<string> inputStrings = new List<string>();
                    // When the chip's mask ROM is not a micron ROM, no pin lines are written and
                    // the KEY1 line below lists no triggers.
                    IMicronMaskRom micronMaskRom = MaskRomManager.GetBody(constant.ID) as IMicronMaskRom;
                    if (micronMaskRom != null) foreach (MicronPin pin in micronMaskRom.Pins)
                        {
                            // The first six pins become pull-high inputs that trigger low and are
                            // named TR1 to TR6; any further pins are outputs.
                            sw.WriteLine(pinIndex < 6
                                ? string.Format("{0}.{1} = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:low, Busy:low]", pin.Port, pin.Feet)
                                : string.Format("{0}.{1} = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:low, Busy:low]", pin.Port, pin.Feet)
                            );
                            if (pinIndex < 6) inputStrings.Add(string.Format("TR{0}", pinIndex + 1));
                            pinIndex++;
                        }
                    sw.WriteLine("Input_Resistor = weak");
                    sw.WriteLine("");
                    sw.WriteLine("[Input State]");
                    // With six or more pins this writes KEY1 followed by TR1 to TR6, separated by
                    // four spaces.
                    sw.WriteLine("KEY1:    " + string.Join("    ", inputStrings));
                    sw.WriteLine("");
                    sw.WriteLine("[Path]");
                    string volumeString = VolumeString(information.Volume.Value);
                    // X0 holds the current sentence index, starting at 0, and X1 holds the
                    // sentence count; the TR2 and TR3 handlers use both for wrapping.
                    string header = string.Format("PowerOn:ChMode({0}),Vol={1},X0=0,X1={2}, KEY1",
                        ChannelModeString(information.ChMode.Value), volumeString, project.Sentences.Count);

                    sw.WriteLine(header);
                    sw.WriteLine("");
                    // TR1 replays the sentence at X0.
                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine("");
                    // TR2 steps back one sentence. When X0 reads 0xFF after stepping back from 0,
                    // it wraps to the last sentence, X1-1.
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine("");
                    // TR3 steps forward; reaching X1 wraps back to the first sentence.
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine("");
                    // TR4 only stops playback, while TR5 and TR6 raise and lower the volume.
                    sw.WriteLine("TR5:Vol++");
                    sw.WriteLine("");
                    sw.WriteLine("TR6:Vol--");
                    sw.WriteLine("");
                    // Check_Play jumps to the sentence block chosen by X0; with three sentences
                    // this prints "Check_Play:Switch(X0)=[SS1,SS2,SS3],Stop".
                    sw.Write("Check_Play:Switch(X0)=[");
                    for (int j = 0; j < project.Sentences.Count; j++)
                    {
                        sw.Write(string.Format("SS{0}", j + 1));
                        if (j != project.Sentences.Count - 1) sw.Write(",");
                    }
                    sw.Write("],Stop");
                    sw.WriteLine("");
                    int sentenceIndex = 0;
                    foreach (Sentence sentence in project.Sentences)
                    {
                        int count = 0;
                        // Sentence blocks are numbered from SS1 to match the Check_Play switch
                        // list.
                        sw.Write("SS{0}:", sentenceIndex + 1);
                        string noiseFilterString = string.Empty;
                        foreach (Step step in sentence)
                        {
                            // After every fifth step, a newline and five spaces continue the
                            // block, so step 6 starts the second line and step 11 the third.
                            if (count != 0 && count % 5 == 0) sw.Write("\n     ");
                            bool isPush = false;
                            // The noise filter command goes before the first step and again
                            // whenever a step's filter state differs from the previous one; a
                            // missing NoiseFilter counts as off.
                            if (count == 0)
                            {
                                noiseFilterString = step.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,";
                                isPush = true;
                            }
                            else
                            {
                                if (noiseFilterString != (step.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,"))
                                {
                                    noiseFilterString = step.Section.Value.NoiseFilter?.Value ?? false ? "NoiseFilter_On," : "NoiseFilter_Off,";
                                    isPush = true;
                                }
                            }
                            switch (step.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    if (step.Section.Value.Split.Value)
                                    {
                                        Audio.Core.NywFile nywFile = (Audio.Core.NywFile)step.Section.Value.RawAudioSource;
                                        sw.Write(isPush ? noiseFilterString : string.Empty);
                                        // A nonzero Time wraps the whole split sequence in braces,
                                        // followed by " * " and the TimeString of that value.
                                        if (step.Time.Value != 0) sw.Write("{");
                                        foreach (SplitSection splitFile in nywFile.SplitSection)
                                        {
                                            // Voice split entries play their label from audios;
                                            // every other split entry becomes a delay.
                                            if (splitFile.Type == Audio.Nyw.SectionType.Voice)
                                                sw.Write(" playV({0},${1})", ChannelString(information.ChMode.Value), audios[splitFile.WavFile])
                                            ;
                                            else
                                            {
                                                if (splitFile.Mute >= 1000000L)
                                                {
                                                    // Split mute lengths are in microseconds: 2000000
                                                    // prints " delay(2s)", 1500000 prints "
                                                    // delay(1.500s)" with the invariant culture's number
                                                    // format.
                                                    sw.Write(splitFile.Mute % 1000000L == 0L ? string.Format(" delay({0}s)", splitFile.Mute / 1000000) : FractionalDelay(splitFile.Mute / 1000000d));
                                                }
                                                else
                                                {
                                                    // Below one second, the microseconds are divided by
                                                    // 1000 with integer division, so 250000 prints "
                                                    // delay(250ms)" and 999 prints " delay(0ms)".
                                                    sw.Write(string.Format(" delay({0}ms)", splitFile.Mute / 1000));
                                                }
                                            }
                                            // Entries are separated by commas, with none after the
                                            // last split section.
                                            sw.Write(nywFile.SplitSection.ToList().IndexOf(splitFile) != nywFile.SplitSection.Length - 1 ? "," : string.Empty);
                                        }
                                        if (step.Time.Value != 0) sw.Write("}} * {0}", TimeString(step.Time.Value));
                                    }
                                    else
                                    {
                                        // An unsplit voice plays once, or inside braces followed
                                        // by "*" and TimeString of Time when Time is nonzero. The
                                        // noise filter prefix comes before the play or the opening
                                        // brace.
                                        string playCommand = step.Time.Value == 0
                                            ? string.Format(" {2}playV({0},${1}) ", ChannelString(information.ChMode.Value), audios[step.Section.Value.RawAudioSource], isPush ? noiseFilterString : string.Empty)
                                            : string.Format(" {3}{{ playV({0},${1}) }}*{2} ", ChannelString(information.ChMode.Value), audios[step.Section.Value.RawAudioSource], TimeString(step.Time.Value), isPush ? noiseFilterString : string.Empty)
                                        ;
                                        sw.Write(playCommand);
                                    }
                                    // A comma follows every step except the last, which ends the
                                    // block's line instead.
                                    sw.Write(count != sentence.Count - 1 ? "," : "\n");
                                    break;
                                case SectionType.Mute:
                                    sw.Write(isPush ? noiseFilterString : string.Empty);
                                    // Mute lengths are in milliseconds: 3000 prints " delay(3s)",
                                    // 2500 goes to FractionalDelay as 2.5, and 400 prints "
                                    // delay(400ms)".
                                    if (step.MuteLength.Value >= 1000)
                                    {
                                        sw.Write(step.MuteLength.Value % 1000 == 0 ? string.Format(" delay({0}s)", step.MuteLength.Value / 1000) : FractionalDelay(step.MuteLength.Value / 1000d));
                                    }
                                    else
                                    {
                                        sw.Write(string.Format(" delay({0}ms)", step.MuteLength.Value));
                                    }
                                    sw.Write(count != sentence.Count - 1 ? "," : "\n");
                                    break;
                            }
                            count++;
                        }
                        // An empty sentence still gets its "SSn:" label, and the line break comes
                        // here because no step wrote the closing newline.
                        if (sentence.Count < 1) sw.WriteLine("");
                        sentenceIndex++;
                    }
                    sw.WriteLine("");
                }
            }
            catch
            {
                // Any exception, such as a failed cast or a duplicate dictionary key, ends the
                // build with the default message for the export types.
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }
            // Success also requires the script to exist on disk once the writer has been disposed.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// Maps a channel mode to the channel name used in playV. ChMode6 gives CH2, the other
        /// listed modes give CH0, and any unlisted mode gives an empty string.
        /// </summary>
        public static string ChannelString(ChModeTypes type)
        {
            Dictionary<ChModeTypes, string> dic = new Dictionary<ChModeTypes, string>()
            {
                { ChModeTypes.ChMode2, "CH0" },
                { ChModeTypes.ChMode4, "CH0" },
                { ChModeTypes.ChMode6, "CH2" },
                { ChModeTypes.ChMode8, "CH0" },
            };
            return dic.ContainsKey(type) ? dic[type] : string.Empty;
        }

        // #Inner class

        private static AbstractNY7BinFileConstant GetConstant(Quaneno.Core.ChipSeries series, AbstractBinFileGenerater binFileGenerater)
        {
            // A fresh set of constant objects is built on every call, each bound to the given
            // generator.
            Dictionary<Quaneno.Core.ChipSeries, AbstractNY7BinFileConstant> dic = new Dictionary<Quaneno.Core.ChipSeries, AbstractNY7BinFileConstant>()
            {
                { Quaneno.Core.ChipSeries.NY7AA, new NY7AABinFileConstant(binFileGenerater) },
                { Quaneno.Core.ChipSeries.NY7BA, new NY7BABinFileConstant(binFileGenerater) },
                { Quaneno.Core.ChipSeries.NY7CA, new NY7CABinFileConstant(binFileGenerater) },
            };
            return dic[dic.ContainsKey(series) ? series : Quaneno.Core.ChipSeries.NY7CA];
        }

        /// <summary>
        /// Per-chip constants: the mask ROM id, whose description becomes the IC body name, and the
        /// pp-gain line for the [Option] section.
        /// </summary>
        private abstract class AbstractNY7BinFileConstant
        {
            /// <summary>
            /// Held so that subclasses can hand pp-gain formatting to the generator's PpGainString.
            /// </summary>
            protected AbstractBinFileGenerater BinFileGenerater
            {
                get;
                private set;
            }

            protected AbstractNY7BinFileConstant(Quaneno.VoiceEncoder.Core.AbstractBinFileGenerater binFileGenerater)
            {
                BinFileGenerater = binFileGenerater;
            }

            internal string ICBody
            {
                // The IC body written to the script is the description text of the mask ROM id.
                get { return ID.GetDescription(); }
            }

            internal abstract MaskRomId ID
            {
                get;
            }

            internal abstract string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type);
        }

        private class NY7AABinFileConstant : AbstractNY7BinFileConstant
        {
            internal NY7AABinFileConstant(Quaneno.VoiceEncoder.Core.AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            {

            }

            internal override MaskRomId ID
            {
                get { return MaskRomId.AddacomMowS20_002Mt7; }
            }

            internal override string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type)
            {
                // NY7AA never writes a pp-gain line.
                return string.Empty;
            }
        }

        private class NY7BABinFileConstant : AbstractNY7BinFileConstant
        {
            internal NY7BABinFileConstant(Quaneno.VoiceEncoder.Core.AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            {

            }

            internal override MaskRomId ID
            {
                get { return MaskRomId.Telrevan1_In_8LeadLqfpMowAb; }
            }

            internal override string GetPpGain(VoiceOutputTypes voiceOutputType, PercentageTypes type)
            {
                // Formatting is left to the generator, so NY7BA and NY7CA produce the same pp-gain
                // text.
                return BinFileGenerater.PpGainString(voiceOutputType, type);
            }
        }

        /// <summary>
        /// NY7CA inherits NY7BA's pp-gain behaviour and differs only in its mask ROM id.
        /// </summary>
        private class NY7CABinFileConstant : NY7BABinFileConstant
        {
            internal NY7CABinFileConstant(Quaneno.VoiceEncoder.Core.AbstractBinFileGenerater binFileGenerater)
                : base(binFileGenerater)
            {

            }

            internal override MaskRomId ID
            {
                get { return MaskRomId.NY7xxxH; }
            }
        }
    }
}
