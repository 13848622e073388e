/*
 * Writes the NY5 QC script from a voice encoder project, with chip-specific text drawn from a
 * small set of private constant classes. GenerateQc picks one constant object for the project's IC
 * body. That object supplies the IC body name, the pin list, the playV channel prefix, the
 * power-on mixer command and the text for MixCtrl steps. Six pins act as triggers, two of them
 * adjusting volume. NY5BA and NY5CB reuse NY5AB's strings and change only the mask ROM id.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Audio.Core;
using Quaneno.Audio.Split;

namespace Quaneno.VoiceEncoder.Core
{
    class NY5BinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// These overrides set the minimum QCode and NYASM versions for NY5 output, each given as
        /// four string parts.
        /// </summary>
        protected override ProductVersion QCodeMinVersion { get { return new ProductVersion("6", "40", "0", "00"); } }
        protected override ProductVersion NYASMMinVersion { get { return new ProductVersion("2", "26", "0", "00"); } }
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, System.Action<ErrorEventArgs>warningMessage)
        {
            try
            {
                // FileMode.Create replaces any existing file; if anything below throws, the catch
                // returns the default failure message.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, FileMode.Create), Encoding.UTF8))
                {
                    // Any NY5 variant without its own constant set falls back to the NY5CB
                    // constants.
                    AbstractNY5BinFileConstant ns = GetConstant(project.Info.ICBody.Value);
                    // The NY5 entry must be an NY5InformationOption; any other type makes the cast
                    // throw and the build fail.
                    NY5InformationOption option = (NY5InformationOption)project.Info.Options[ChipSeries.NY5];

                    sw.WriteLine("[Option]");
                    sw.WriteLine("ICBody = " + ns.ICBody);
                    sw.WriteLine("Client = Quaneno");
                    sw.WriteLine("Voltage = 3.0V");
                    if (option.PWM.Enabled)
                    {
                        sw.WriteLine("PWM Current = " + PWMString(option.PWM.Value));
                    }

                    sw.WriteLine("");

                    sw.WriteLine("[Voice File]");

                    IList<Section> newSections = SearchDownloadStep(project);

                    // vs resolves audio sources to V labels during the sentence pass, and files
                    // keeps each .v5x path to a single label across sections.
                    Dictionary<IRawAudioSource, string> vs = new Dictionary<IRawAudioSource, string>();
                    Dictionary<string, string> files = new Dictionary<string, string>();

                    int vid = 0;

                    foreach (var section in newSections)
                    {
                        if (section.Split.Value)
                        {
                            NywFile file = (NywFile)section.RawAudioSource;
                            List<SplitSection> ss = new List<SplitSection>();
                            // Keeps each distinct voice part by FilePath in first-seen order;
                            // mutes and repeats are left out of the Voice File list.
                            foreach (var sn in from splitFile in file.SplitSection where splitFile.Type == Audio.Nyw.SectionType.Voice let hasSplitFile = (from thisSplitFile in ss where thisSplitFile.FilePath == splitFile.FilePath select thisSplitFile).Any() where !hasSplitFile select splitFile)
                            {
                                ss.Add(sn);
                            }
                            foreach (var subFile in ss)
                            {
                                // For example snd/a.wav becomes snd/a.v5x, and it is numbered only
                                // the first time that path appears.
                                if (!files.ContainsKey(Path.ChangeExtension(subFile.FilePath, "v5x")))
                                {
                                    sw.WriteLine($"V{vid} = {Path.ChangeExtension(subFile.FilePath, "v5x")}");
                                    files.Add(Path.ChangeExtension(subFile.FilePath, "v5x"), $"V{vid}");
                                    ++vid;
                                }
                                vs.Add(subFile.WavFile, files[Path.ChangeExtension(subFile.FilePath, "v5x")]);
                            }
                            continue;
                        }

                        if (!files.ContainsKey(Path.ChangeExtension(section.Path.Value, "v5x")))
                        {
                            sw.WriteLine($"V{vid} = {Path.ChangeExtension(section.Path.Value, "v5x")}");
                            files.Add(Path.ChangeExtension(section.Path.Value, "v5x"), $"V{vid}");
                            ++vid;
                        }
                        vs.Add(section.RawAudioSource, files[Path.ChangeExtension(section.Path.Value, "v5x")]);
                    }
                    // No blank line is written before this header, unlike the other section
                    // breaks.
                    sw.WriteLine("[I/O]");

                    int trid = 0;
                    List<string> trs = new List<string>();
                    // The pin list comes from the chosen constant's ID, so the pin lines follow
                    // the chip picked by GetConstant.
                    IMicronMaskRom maskRomAttriute = MaskRomManager.GetBody(ns.ID) as IMicronMaskRom;
                    if (maskRomAttriute != null)
                    {
                        foreach (MicronPin pin in maskRomAttriute.Pins)
                        {
                            // The first six pins become pull-high inputs TR1 to TR6, and all later
                            // pins become outputs; if the body is not an IMicronMaskRom, KEY1
                            // lists nothing.
                            sw.WriteLine((trid < 6) ? $"{pin.Port}.{pin.Feet}  = [Direction:Input, InputType:pull-high, Trigger:low]" : $"{pin.Port}.{pin.Feet} = [Direction:Output, Current:normal, Initial:low, Busy:low]");
                            if (trid < 6)
                            {
                                trs.Add($"TR{trid + 1}");
                            }
                            ++trid;
                        }
                    }
                    sw.WriteLine("Input_Resistor = weak");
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
                            // Steps wrap onto a new line, indented five spaces, before each
                            // fifth-multiple step after the first.
                            if (sentenceID != 0 && sentenceID % 5 == 0)
                            {
                                sw.Write("\n     ");
                            }
                            // Voice, Mute and MixCtrl steps produce text; any other section type
                            // writes nothing, not even a separator.
                            switch (step.Section.Value.SectionType)
                            {
                                case SectionType.Voice:
                                    if (step.Section.Value.Split.Value)
                                    {
                                        NywFile file = (NywFile)step.Section.Value.RawAudioSource;
                                        if (step.Time.Value != 0)
                                        {
                                            sw.Write("{");
                                        }
                                        foreach(SplitSection sub in file.SplitSection)
                                        {
                                            if (sub.Type == Audio.Nyw.SectionType.Voice)
                                            {
                                                // With ChannelMode "ch2," and label V1 this writes
                                                // playV(ch2,$V1), while NY5AA's empty mode gives
                                                // playV($V1).
                                                sw.Write(" playV({0}${1})", ns.ChannelMode, vs[sub.WavFile]);
                                            }
                                            else if (sub.Mute >= 1000000)
                                            {
                                                // The same thresholds as below, scaled by 1000:
                                                // 3000000 gives delay(3s), 2500000 goes to
                                                // FractionalDelay(2.5), and 250000 gives
                                                // delay(250ms).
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
                                            // In this composite format string the doubled brace
                                            // writes a single closing brace.
                                            sw.Write("}} * {0}", TimeString(step.Time.Value));
                                        }
                                    }
                                    else
                                    {
                                        // The doubled braces are literal, giving for example {
                                        // playV(ch2,$V0) } followed by * and the TimeString text.
                                        sw.Write(step.Time.Value == 0 ? $" playV({ns.ChannelMode}${vs[step.Section.Value.RawAudioSource]})" : $"{{ playV({ns.ChannelMode}${vs[step.Section.Value.RawAudioSource]}) }} * {TimeString(step.Time.Value)}");
                                    }
                                    sw.Write(sentenceID != sentence.Count - 1 ? "," : "\n");
                                    break;
                                case SectionType.Mute:
                                    if (step.MuteLength.Value >= 1000)
                                    {
                                        // 2000 gives delay(2s), 1500 goes to FractionalDelay(1.5),
                                        // and 300 gives delay(300ms).
                                        sw.Write((step.MuteLength.Value % 1000 == 0) ? $" delay({step.MuteLength.Value / 1000}s)" : FractionalDelay(step.MuteLength.Value / 1000.0));
                                    }
                                    else
                                    {
                                        sw.Write($" delay({step.MuteLength.Value}ms)");
                                    }
                                    sw.Write(sentenceID != sentence.Count - 1 ? "," : "\n");
                                    break;
                                case SectionType.MixCtrl:
                                    // A percentage the constant does not support maps to an empty
                                    // string, so only the leading space is written before the
                                    // separator.
                                    sw.Write(" " + ns.MixCtrlString(step.MixCtrl.Value));
                                    sw.Write(sentenceID != sentence.Count - 1 ? "," : "\n");
                                    break;
                            }
                            ++sentenceID;
                        }
                        if (sentence.Count < 1)
                        {
                            sw.WriteLine("");
                        }
                        ++pid;
                    }
                    sw.WriteLine("");

                    string volumeString = VolumeString(option.Volume.Value);
                    sw.WriteLine("[Path]");
                    // Arguments are placed out of order. With 3 sentences on NY5AB, this gives
                    // Vol= followed by the VolumeString text, then ",X0=0,X1=3,mixctrl(0,0,4,0),
                    // KEY1".
                    sw.WriteLine(string.Format("PowerOn:Vol={2},X0=0,X1={0},{1}, KEY1", project.Sentences.Count, ns.PowerOnMixctrl, volumeString));
                    sw.WriteLine("");
                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine("");
                    // As written, TR2 moves X0 back and wraps to X1-1 when the decrement leaves
                    // 0xFF; TR3 below moves forward and wraps to 0 at X1.
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine("");
                    // TR5 and TR6 change the volume without touching X0.
                    sw.WriteLine("TR5:Vol++");
                    sw.WriteLine("");
                    sw.WriteLine("TR6:Vol--");
                    sw.WriteLine("");
                    // Check_Play maps X0 to S1 through Sn, and the lines after it bind each S
                    // label to its SS sentence.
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

        /// <summary>
        /// Builds a new map of the four known constants on each call and looks up the IC body value
        /// in it.
        /// </summary>
        static AbstractNY5BinFileConstant GetConstant(Quaneno.Core.ChipSeries series)
        {
            var info = new Dictionary<Quaneno.Core.ChipSeries, AbstractNY5BinFileConstant>() { { Quaneno.Core.ChipSeries.NY5AA, new NY5AABinFileConstant() }, { Quaneno.Core.ChipSeries.NY5AB, new NY5ABBinFileConstant() }, { Quaneno.Core.ChipSeries.NY5BA, new NY5BABinFileConstant() }, { Quaneno.Core.ChipSeries.NY5CB, new NY5CBBinFileConstant() } };
            return info[info.ContainsKey(series) ? series : Quaneno.Core.ChipSeries.NY5CB];
        }

        /// <summary>
        /// Holds the per-chip strings used by GenerateQc; subclasses supply the mask ROM id, the
        /// channel prefix, the power-on mixer text and the MixCtrl mapping.
        /// </summary>
        private abstract class AbstractNY5BinFileConstant
        {
            internal abstract MaskRomId ID { get; }
            internal abstract string ChannelMode { get; }
            internal abstract string PowerOnMixctrl { get; }
            /// <summary>
            /// The IC body name is the description text of ID, so it changes whenever a subclass
            /// overrides ID.
            /// </summary>
            internal string ICBody
            {
                get { return ID.GetDescription(); }
            }
            internal string OutputMode
            {
                get
                {
                    // Appends " N:L:BL" once for each pin beyond the first four, plus a trailing
                    // space: six pins give " N:L:BL N:L:BL ". Four or fewer pins, or a body that
                    // is not an IMicronMaskRom, give an empty string.
                    string code = string.Empty;
                    IMicronMaskRom maskRomAttriute = MaskRomManager.GetBody(ID) as IMicronMaskRom;
                    if (maskRomAttriute == null)
                    {
                        return code;
                    }
                    for (int i = 0; i < maskRomAttriute.Pins.Count - 4; i++)
                    {
                        code += " N:L:BL";
                    }
                    return !string.IsNullOrEmpty(code) ? code + " " : string.Empty;
                }
            }

            /// <summary>
            /// Implementations return an empty string for any percentage they do not list.
            /// </summary>
            internal abstract string MixCtrlString(PercentageTypes type);
        }

        /// <summary>
        /// NY5AA writes playV with no channel prefix and uses three-argument mixer commands,
        /// supporting only the 50 and 100 percent settings.
        /// </summary>
        private class NY5AABinFileConstant : AbstractNY5BinFileConstant
        {
            internal override MaskRomId ID { get { return MaskRomId.NY5AA080B_MicroPin; } }
            internal override string ChannelMode { get { return string.Empty; } }
            internal override string PowerOnMixctrl { get { return "mixctrl(0,0,4)"; } }
            internal override string MixCtrlString(PercentageTypes type)
            {
                Dictionary<PercentageTypes, string> infos = new Dictionary<PercentageTypes, string> { { PercentageTypes.Percentage50, "Mixctrl(1,1,2)" }, { PercentageTypes.Percentage100, "Mixctrl(0,0,4)" } };
                return infos.ContainsKey(type) ? infos[type] : string.Empty;
            }
        }

        /// <summary>
        /// NY5AB writes playV with a ch2 prefix and uses four-argument mixer commands for 25, 50
        /// and 100 percent.
        /// </summary>
        private class NY5ABBinFileConstant : AbstractNY5BinFileConstant
        {
            internal override MaskRomId ID { get { return MaskRomId.NY5AB080B_MicroPin; } }
            internal override string ChannelMode { get { return "ch2,"; } }
            internal override string PowerOnMixctrl { get { return "mixctrl(0,0,4,0)"; } }
            internal override string MixCtrlString(PercentageTypes type)
            {
                var infos = new Dictionary<PercentageTypes, string> { { PercentageTypes.Percentage25, "Mixctrl(1,1,1,1)" }, { PercentageTypes.Percentage50, "Mixctrl(1,1,2,0)" }, { PercentageTypes.Percentage100, "Mixctrl(0,0,4,0)" } };
                return infos.ContainsKey(type) ? infos[type] : string.Empty;
            }
        }

        /// <summary>
        /// NY5BA inherits the channel prefix, power-on and MixCtrl text of NY5AB and changes only
        /// the mask ROM id.
        /// </summary>
        private class NY5BABinFileConstant : NY5ABBinFileConstant
        {
            internal override MaskRomId ID { get { return MaskRomId.NY5BA080B_MicroPin; } }
        }

        /// <summary>
        /// NY5CB, like NY5BA, differs from NY5AB only in its mask ROM id.
        /// </summary>
        private class NY5CBBinFileConstant : NY5ABBinFileConstant
        {
            internal override MaskRomId ID { get { return MaskRomId.NY5CB080B_MicroPin; } }
        }
    }
}
