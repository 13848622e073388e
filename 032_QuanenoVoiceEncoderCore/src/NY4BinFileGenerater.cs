/*
 * Writes the NY4 QC script, a sectioned text file, from a voice encoder project. GenerateQc first
 * records chip options, then gives each distinct encoded voice file a V label and keeps a
 * dictionary from audio source to label. The sentence pass looks those labels up as it writes
 * playV and delay commands. The pin list of a fixed mask ROM supplies the trigger inputs TR1 to
 * TR4, and the closing Path section ties those triggers to a counter that picks the sentence to
 * play.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Core;
using Quaneno.Audio.Split;

namespace Quaneno.VoiceEncoder.Core
{
    class NY4BinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// Returns an empty message only when writing finished without an exception and the file
        /// exists afterwards; any other outcome returns GenerateDefaultMessage for the export type.
        /// </summary>
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, System.Action<ErrorEventArgs>warningMessage)
        {
            try
            {
                // The chip is fixed here rather than read from the project, and this one id
                // supplies both the IC body text and the pin list below.
                MaskRomId chipID = MaskRomId.NY8B032B_MicroPin;
                // FileMode.Create replaces any existing file, and the using block closes it before
                // File.Exists is checked at the end.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    // The NY4 entry must be an NY4InformationOption; any other type makes the cast
                    // throw, which the catch turns into the failure message.
                    NY4InformationOption option = (NY4InformationOption)project.Info.Options[ChipSeries.NY4];
                    sw.WriteLine("[Option]");
                    sw.WriteLine("ICBody = " + chipID.GetDescription());
                    sw.WriteLine("Client = Quaneno");
                    sw.WriteLine("Voltage = 3.0V");
                    if (option.PWM.Enabled)
                    {
                        sw.WriteLine("PWM Current = " + PWMString(option.PWM.Value));
                    }
                    sw.WriteLine("");

                    sw.WriteLine("[Voice File]");

                    IList<Section> newSections = SearchDownloadStep(project);

                    // vs maps each audio source to its V label for the sentence pass; files maps
                    // each .v4x path to its label, so a path shared by several sections is listed
                    // once.
                    Dictionary<IRawAudioSource, string> vs = new Dictionary<IRawAudioSource, string>();
                    Dictionary<string, string> files = new Dictionary<string, string>();

                    int vid = 0;
                    foreach (var section in newSections)
                    {
                        if (section.Split.Value)
                        {
                            NywFile file = (NywFile)section.RawAudioSource;
                            List<SplitSection> ss = new List<SplitSection>();
                            // Keeps the voice parts of the split file and drops any part whose
                            // FilePath matches one already kept, so parts [voice a, mute, voice a,
                            // voice b] yield [a, b] in first-seen order.
                            foreach (var sn in from splitFile in file.SplitSection where splitFile.Type == Audio.Nyw.SectionType.Voice let hasSplitFile = (from thisSplitFile in ss where thisSplitFile.FilePath == splitFile.FilePath select thisSplitFile).Any() where !hasSplitFile select splitFile)
                            {
                                ss.Add(sn);
                            }
                            foreach (var subFile in ss)
                            {
                                // Path.ChangeExtension turns snd/a.wav into snd/a.v4x; a new label
                                // is written only the first time that path appears across all
                                // sections, numbered from V0.
                                if (!files.ContainsKey(Path.ChangeExtension(subFile.FilePath, "v4x")))
                                {
                                    sw.WriteLine($"V{vid} = {Path.ChangeExtension(subFile.FilePath, "v4x")}");
                                    files.Add(Path.ChangeExtension(subFile.FilePath, "v4x"), $"V{vid}");
                                    ++vid;
                                }
                                // Split parts are keyed by WavFile, which is the key the sentence
                                // pass uses for each voice part.
                                vs.Add(subFile.WavFile, files[Path.ChangeExtension(subFile.FilePath, "v4x")]);
                            }
                            continue;
                        }
                        // Unsplit sections use the section's own path and are keyed by
                        // RawAudioSource, matching the lookup for unsplit steps.
                        if (!files.ContainsKey(Path.ChangeExtension(section.Path.Value, "v4x")))
                        {
                            sw.WriteLine($"V{vid} = {Path.ChangeExtension(section.Path.Value, "v4x")}");
                            files.Add(Path.ChangeExtension(section.Path.Value, "v4x"), $"V{vid}");
                            ++vid;
                        }
                        vs.Add(section.RawAudioSource, files[Path.ChangeExtension(section.Path.Value, "v4x")]);
                    }
                    sw.WriteLine("");
                    sw.WriteLine("[I/O]");

                    int trid = 0;
                    List<string> trs = new List<string>();
                    List<string> inputs = new List<string>();

                    // If the body is not an IMicronMaskRom, no pin lines are written and both
                    // Input_Resistor and KEY1 come out empty.
                    IMicronMaskRom maskRomAttriute = MaskRomManager.GetBody(chipID) as IMicronMaskRom;
                    if (maskRomAttriute != null)
                    {
                        foreach (MicronPin pin in maskRomAttriute.Pins)
                        {
                            // The first four pins in Pins order become pull-high inputs named TR1
                            // to TR4, and each of them also gets a weak resistor entry; every
                            // later pin is written as an output.
                            sw.WriteLine((trid < 4) ? $"{pin.Port}.{pin.Feet}  = [Direction:Input, InputType:pull-high, Initial:low, Busy:low]" : $"{pin.Port}.{pin.Feet} = [Direction:Output, InputType:floating, Trigger:low, Initial:low, Busy:low]");
                            if (trid < 4)
                            {
                                inputs.Add($"{pin.Port}.{pin.Feet}:weak");
                                trs.Add($"TR{trid + 1}");
                            }
                            ++trid;
                        }
                    }
                    sw.WriteLine("Input_Resistor = [" + string.Join(", ", inputs) + "]");
                    sw.WriteLine("");
                    sw.WriteLine("[Input State]");
                    sw.WriteLine("KEY1:    " + string.Join("    ", trs));

                    sw.WriteLine("");

                    int pid = 0;
                    sw.WriteLine("[Sentence]");
                    foreach (Sentence sentence in project.Sentences)
                    {
                        int sentenceID = 0;
                        sw.Write(("SS" + (pid + 1)) + ": ");
                        foreach (Step step in sentence)
                        {
                            // Before the sixth, eleventh and each later fifth step the line breaks
                            // and is indented five spaces, the width of a one-digit label such as
                            // "SS1: ".
                            if (sentenceID != 0 && sentenceID % 5 == 0)
                            {
                                sw.Write("\n     ");
                            }
                            // Only Voice and Mute steps produce text here; any other section type
                            // writes nothing, not even a separator.
                            switch (step.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    // A split voice expands into all its stored parts in order,
                                    // including mutes and repeated parts. A non-zero Time wraps
                                    // them in braces followed by * and the TimeString text.
                                    if (step.Section.Value.Split.Value)
                                    {
                                        NywFile file = (NywFile)step.Section.Value.RawAudioSource;
                                        if (step.Time.Value != 0)
                                        {
                                            sw.Write("{");
                                        }
                                        foreach (var sub in file.SplitSection)
                                        {
                                            if (sub.Type == Audio.Nyw.SectionType.Voice)
                                            {
                                                // The dollar sign before the interpolation is
                                                // literal, so label V2 is written as playV($V2).
                                                sw.Write($" playV(${vs[sub.WavFile]})");
                                            }
                                            else if (sub.Mute >= 1000000)
                                            {
                                                // Split mutes are measured against 1000000 and
                                                // divided by 1000 for milliseconds. 3000000 gives
                                                // delay(3s), 2500000 goes to FractionalDelay(2.5),
                                                // and 250000 gives delay(250ms).
                                                sw.Write(sub.Mute % 1000000 == 0 ? $" delay({sub.Mute / 1000000}s)" : FractionalDelay(sub.Mute / 1000000.0));

                                            }
                                            else
                                            {
                                                sw.Write($" delay({sub.Mute / 1000}ms)");
                                            }
                                            sw.Write(file.SplitSection.ToList().IndexOf(sub) != file.SplitSection.Length - 1 ? "," : string.Empty);
                                        }
                                        if (step.Time.Value != 0)
                                        {
                                            // This is a composite format call, so the doubled
                                            // brace writes one closing brace.
                                            sw.Write("}} * {0}", TimeString(step.Time.Value));
                                        }
                                    }
                                    else
                                    {
                                        // In the interpolated string the doubled braces are
                                        // literal, giving for example { playV($V0) } followed by *
                                        // and the TimeString text.
                                        sw.Write((step.Time.Value == 0) ? $" playV(${vs[step.Section.Value.RawAudioSource]})" : $"{{ playV(${vs[step.Section.Value.RawAudioSource]}) }} * {TimeString(step.Time.Value)}");
                                    }
                                    sw.Write(sentenceID != sentence.Count - 1 ? "," : "\n");
                                    break;
                                case SectionType.Mute:
                                    // MuteLength is in whole thousands for seconds: 2000 gives
                                    // delay(2s), 1500 goes to FractionalDelay(1.5), and 300 gives
                                    // delay(300ms).
                                    if (step.MuteLength.Value >= 1000)
                                    {
                                        sw.Write((step.MuteLength.Value % 1000 == 0) ? $" delay({step.MuteLength.Value / 1000}s)" : FractionalDelay(step.MuteLength.Value / 1000.0));
                                    }
                                    else
                                    {
                                        sw.Write($" delay({step.MuteLength.Value}ms)");
                                    }
                                    sw.Write(sentenceID != sentence.Count - 1 ? "," : "\n");
                                    break;
                            }
                            ++sentenceID;
                        }
                        // An empty sentence wrote no step and therefore no newline, so its label
                        // line is ended here.
                        if (sentence.Count < 1)
                        {
                            sw.WriteLine("");
                        }
                        ++pid;
                    }
                    sw.WriteLine("");
                    sw.WriteLine("[Path]");
                    // X1 holds the sentence count and X0 the zero-based index of the sentence to
                    // play, which starts at 0.
                    sw.WriteLine(string.Format("PowerOn: X0=0,X1={0},Key1",project.Sentences.Count));
                    sw.WriteLine("");
                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine("");
                    // As written, TR2 steps X0 back and, when the decrement leaves 0xFF, resets it
                    // to X1-1; with 3 sentences, pressing it at X0=0 selects S3.
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine("");
                    // TR3 steps forward and wraps X0 to 0 once it reaches X1, so with 3 sentences
                    // X0=2 moves back to S1.
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine("");
                    // Check_Play maps X0 to S1 through Sn in sentence order, and each S label
                    // below plays the matching SS sentence.
                    sw.Write("Check_Play:Switch(X0)=[");
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        sw.Write($"S{i+1}");
                        if (i != project.Sentences.Count - 1)
                        {
                            sw.Write(",");
                        }
                    }
                    sw.Write("],Stop");
                    sw.WriteLine("");
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        sw.WriteLine($"S{i+1}:PlayS($SS{i+1})");
                    }
                }
            }
            catch
            {
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }
            return new BuildResult((File.Exists(qcFilePath)) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }
    }
}
