/*
 * Turns an NX1 voice encoder project into a text build script, checks tool versions, and runs the
 * external compiler on that script. GenerateQc first rejects any voice section whose bandwidth the
 * chosen high clock cannot support. It then writes the [Option], [Voice File], [I/O], [variable]
 * and [Path] blocks in that order. The voice file block builds a map from audio sources to V
 * labels, and the later sentence block looks each source up in that map, so both passes must walk
 * the same sections. VerifyTool turns the features the project uses into required tool versions.
 * QCodeBuild runs the compiler, turns its ROM-size message into an error, and always deletes the
 * generated htm report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.IO;
using System.Text;
using System.Diagnostics;

using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

using Quaneno.Audio.Core;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Audio.Encode.Util;

using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Collection;

namespace Quaneno.VoiceEncoder.Core
{
    /// <summary>
    /// Supplies the NX1-specific script writing, tool checks and compiler invocation to the base
    /// generator; apart from the two version properties it keeps no state of its own.
    /// </summary>
    internal class NX1BinFileGenerater : AbstractBinFileGenerater
    {
        /// <summary>
        /// VerifyTool uses this both for the IDE update prompt and in the E0002 text, and
        /// QCodeBuild only invokes the IDE entry when it is at least this version.
        /// </summary>
        protected override ProductVersion QCodeMinVersion => new ProductVersion("6", "00", "0", "00");
        /// <summary>
        /// Minimum version that VerifyTool requests for the NyCmd tool entry.
        /// </summary>
        protected ProductVersion NYCNX1MinVersion => new ProductVersion("3", "11", "0", "00");

        /// <summary>
        /// Returns a BuildResult whose message is empty on success. A non-empty message comes from
        /// the bandwidth check, from any exception while writing, or from the file being absent
        /// afterwards.
        /// </summary>
        protected override BuildResult GenerateQc(VoiceEncoderProject project, string qcFilePath, ExportTypes exportTypes, Action<ErrorEventArgs> warningMessage)
        {
            #region 檢驗

            NX1InformationOption informationOption = (NX1InformationOption)project.Info.Options[ChipSeries.NX1];
            // Stops at the first voice section whose algorithm and subband bandwidth the selected
            // high clock can't support. This happens before the output file is opened, so a
            // failing project doesn't create or truncate the script.
            foreach (var sentence in project.Sentences)
            {
                foreach (var step in sentence)
                {
                    if (step.Section.Value != null && step.Section.Value.SectionType == SectionType.Voice)
                    {
                        // The bandwidth that TryBandwidthLimit returns through its out parameter
                        // goes into the E0011 message together with the section label and the
                        // clock's display text.
                        if (!Rule.TryBandwidthLimit(step.Section.Value.Algorithm.Value, HighClockFrequencyInteger(informationOption.HighClockFrequency.Value), step.Section.Value.SubbandBandwidth.Value, out VoiceEncodingBandwidth bandwidth))
                        {
                            return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0011, new[] { step.Section.Value.Label, informationOption.HighClockFrequency.List[informationOption.HighClockFrequency.Value].Text, OptionFactory.GetOptionText<VoiceEncodingBandwidth>(bandwidth) }));
                        }
                    }
                }
            }

            #endregion

            try
            {
                // FileMode.Create truncates an existing script. Disposing the UTF-8 writer flushes
                // and closes the FileStream under it before File.Exists is checked at the end.
                using (StreamWriter sw = new StreamWriter(new FileStream(qcFilePath, System.IO.FileMode.Create), Encoding.UTF8))
                {
                    #region Option

                    MaskRomId otpBody = project.Info.OtpBody.Value;
                    // The 'as' cast yields null for bodies that aren't Nx1MaskRom. Such bodies
                    // take the else branch below, get "Disable" as the reset pin, and get no pin
                    // lines in the I/O block.
                    Nx1MaskRom iCBody = MaskRomManager.GetBody(otpBody) as Nx1MaskRom;

                    sw.WriteLine("[Option]");
                    sw.WriteLine($"ICBody = {EnumEx.GetDescription(otpBody)}");

                    sw.WriteLine("Client = Quaneno");

                    sw.WriteLine("Voltage = 4.5V");

                    // NX1EF bodies get fixed internal clock sources plus an LVR line. Speaker, PWM
                    // and the reset pin are written only on the other branch.
                    if (iCBody != null && iCBody.Family == ChipFamily.NX1EF)
                    {
                        sw.WriteLine("High_Clock_Source = I_HRC");
                        sw.WriteLine($"High_Clock_Frequency = {HighClockFrequencyString(informationOption.HighClockFrequency.Value)}");

                        sw.WriteLine($"Low_Clock_Source = I_LRC");
                        // The flag passed to LVRString is true only when the IDE entry is missing
                        // or older than 4.60 and the QCode2 entry exists at version 1.31 or lower.
                        // The second TryGetInfo reuses and overwrites toolInfo.
                        sw.WriteLine($"LVR = {LVRString(informationOption.HighClockFrequency.Value, (!ToolInfoManager.TryGetInfo(ToolId.QuanenoIDE, out IToolInfo toolInfo) || toolInfo.Version.CompareTo(4, 60) < 0) && ToolInfoManager.TryGetInfo(ToolId.QCode2, out toolInfo) && !(toolInfo.Version.CompareTo(1, 31) > 0))}");
                    }
                    else
                    {
                        // On bodies outside the NX1EF family, the frequency line is written
                        // only for IDE 7.70 or later.
                        if (ToolInfoManager.TryGetInfo(ToolId.QuanenoIDE, out IToolInfo toolInfo) && toolInfo.Version.CompareTo(7, 70) >= 0)
                        {
                            sw.WriteLine($"High_Clock_Frequency = {HighClockFrequencyString(informationOption.HighClockFrequency.Value)}");
                        }

                        // Disabled Speaker and PWM options are left out entirely instead of being
                        // written with a default value.
                        if (informationOption.Speaker.Enabled)
                        {
                            sw.WriteLine($"Speaker = {SpeakerString(informationOption.Speaker.Value)}");
                        }

                        if (informationOption.PWM.Enabled)
                        {
                            sw.WriteLine($"PWM Current = {PWMString(informationOption.PWM.Value)}");
                        }

                        // GenerateResetPin writes the first reset-capable pin, or "Disable" when
                        // iCBody is null or has no such pin.
                        sw.WriteLine($"Reset_Pin = {GenerateResetPin(iCBody)}");
                    }

                    // Applies to both body families, but only when an IDE entry of version 7.0 or
                    // later is installed.
                    if (ToolInfoManager.TryGetInfo(ToolId.QuanenoIDE, out IToolInfo toolInfo2) && toolInfo2.Version.CompareTo(7, 0) >= 0)
                    {
                        sw.WriteLine($"Interpolation = {InterpolationString(informationOption.Interpolation.Value)}");
                    }

                    // Always written. The same VoiceOutput value later decides whether the PowerOn
                    // path carries a PP_Gain entry.
                    sw.WriteLine($"Voice Output = {VoiceOutputString(informationOption.VoiceOutput.Value)}");

                    sw.WriteLine("");

                    #endregion
                    #region Voice File

                    sw.WriteLine("[Voice File]");

                    // Each distinct .vnx path gets the next label V0, V1, … in encounter order.
                    // vnxPathDictionary removes duplicate paths, and rawVoiceDictionary lets the
                    // sentence pass find a label from an audio source. Example: sections x.wav and
                    // then x.nyw both map to x.vnx, so the second one reuses V0 and cur stays at
                    // 1.
                    IList<Section> downloadSteps = SearchDownloadStep(project);
                    Dictionary<IRawAudioSource, string> rawVoiceDictionary = new Dictionary<IRawAudioSource, string>();
                    Dictionary<string, string> vnxPathDictionary = new Dictionary<string, string>();

                    int cur = 0;
                    foreach (Section section in downloadSteps)
                    {
                        // A split section's RawAudioSource is an NywFile. Only its voice pieces
                        // get labels here; its mute pieces become delays in the sentence pass.
                        if (section.Split.Value)
                        {
                            NywFile nywFile = (NywFile)section.RawAudioSource;

                            List<SplitSection> splitSections = new List<SplitSection>();
                            // Keeps the first voice piece for each FilePath. The Any check reads
                            // splitSections while the loop body is still adding to it, which works
                            // only because the query is enumerated lazily. Materialising it first,
                            // for example with ToList, would let every duplicate through.
                            foreach (var @thisSplitFile in nywFile.SplitSection.Where(@file => @file.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                .Select(@file => new { file, hasSplitFile = splitSections.Any(thisSplitFile => thisSplitFile.FilePath == @file.FilePath) })
                                .Where(e => !e.hasSplitFile).Select(e => e.file))
                            {
                                splitSections.Add(thisSplitFile);
                            }

                            foreach (SplitSection splitSection in splitSections)
                            {
                                if (!vnxPathDictionary.ContainsKey(Path.ChangeExtension(splitSection.FilePath, "vnx")))
                                {
                                    sw.WriteLine($"V{cur} = {Path.ChangeExtension(splitSection.FilePath, "vnx")}");
                                    vnxPathDictionary.Add(Path.ChangeExtension(splitSection.FilePath, "vnx"), $"V{cur}");
                                    cur++;
                                }

                                // Keys the piece's WavFile, not the NywFile, to the label of its
                                // .vnx path, because the sentence pass looks split pieces up by
                                // WavFile.
                                rawVoiceDictionary.Add(splitSection.WavFile, vnxPathDictionary[Path.ChangeExtension(splitSection.FilePath, "vnx")]);
                            }

                            // Skips the whole-file mapping below, so the NywFile of a split
                            // section is never itself a key in rawVoiceDictionary.
                            continue;
                        }

                        if (!vnxPathDictionary.ContainsKey(Path.ChangeExtension(section.Path.Value, "vnx")))
                        {
                            sw.WriteLine($"V{cur} = {Path.ChangeExtension(section.Path.Value, "vnx")}");
                            vnxPathDictionary.Add(Path.ChangeExtension(section.Path.Value, "vnx"), $"V{cur}");
                            cur++;
                        }


                        // Non-split sections are keyed by their RawAudioSource object. Two
                        // sections whose paths map to the same .vnx file share one label here.
                        rawVoiceDictionary.Add(section.RawAudioSource, vnxPathDictionary[Path.ChangeExtension(section.Path.Value, "vnx")]);
                    }
                    sw.WriteLine("");

                    #endregion
                    #region I/O

                    sw.WriteLine("[I/O]");

                    // The first six port-A pins that can't act as reset become pull-high inputs
                    // bound to TR1..TR6, and every later eligible pin is written as an output.
                    // Example: seven eligible pins give TR1..TR6 and one output line, because
                    // keyIndex keeps counting past keyLength.
                    int keyIndex = 0;
                    int keyLength = 6;

                    List<string> triggers = new List<string>();
                    if (iCBody != null)
                    {
                        List<string> resistors = new List<string>();
                        foreach (MicronPin pin in iCBody.Pins)
                        {
                            if (pin.Port == MicronPort.Pa && !pin.Supports(MicronPinFunction.Reset))
                            {
                                if (keyIndex < keyLength)
                                {
                                    sw.WriteLine($"{pin.Port}.{pin.Feet} = [Direction:Input, InputType:pull-high, Trigger:low, Current:normal, Initial:high, Busy:low]");
                                    resistors.Add($"{pin.Port}.{pin.Feet}:weak");
                                    triggers.Add($"TR{keyIndex + 1}");
                                }
                                else
                                {
                                    sw.WriteLine($"{pin.Port}.{pin.Feet} = [Direction:Output, InputType:floating, Trigger:low, Current:normal, Initial:high, Busy:low]");
                                }

                                keyIndex++;
                            }
                        }

                        // Only the input pins get weak resistors. When no pin qualifies, the
                        // brackets are written empty.
                        sw.WriteLine($"Input_Resistor = [{string.Join(", ", resistors)}]");
                    }

                    // Written even when iCBody is null. In that case triggers is empty and the
                    // KEY1 line lists nothing after its label.
                    sw.WriteLine("[Input State]");
                    sw.WriteLine($"KEY1:    {string.Join("    ", triggers)}");

                    sw.WriteLine("");

                    #endregion

                    #region variable


                    // X0 holds the current sentence index and X1 the sentence count. The trigger
                    // paths below move X0 around a ring from 0 to X1-1.
                    sw.WriteLine("[variable]");
                    sw.WriteLine("var8: X0, X1");
                    sw.WriteLine("");

                    string volumeString = VolumeString(informationOption.Volume.Value);

                    sw.WriteLine("[Path]");
                    string ppGainString = PpGainString(informationOption.VoiceOutput.Value, informationOption.PpGain.Value);
                    // PowerOn resets X0 to 0 and sets X1 to the number of sentences. The gain
                    // entry and its comma are omitted when PpGainString returns empty, which
                    // happens for non push-pull output or for a percentage it doesn't map.
                    sw.WriteLine($"PowerOn: {(!string.IsNullOrEmpty(ppGainString) ? ppGainString + "," : string.Empty)}X0=0,X1={project.Sentences.Count},Vol={volumeString},Key1");
                    sw.WriteLine("");

                    sw.WriteLine("TR1:Stop,Check_Play");
                    sw.WriteLine("");
                    // TR2 steps backwards and wraps by testing for 0xFF after X0--. Example with 3
                    // sentences: X0 = 0 becomes 0xFF, so X0 is set to X1-1 = 2. TR3 wraps forwards
                    // when X0 reaches X1.
                    sw.WriteLine("TR2:Stop,X0--,X0!=0xFF?Check_Play,X0=X1-1,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR3:Stop,X0++,X0!=X1?Check_Play,X0=0,Check_Play");
                    sw.WriteLine("");
                    sw.WriteLine("TR4:Stop");
                    sw.WriteLine("");
                    sw.WriteLine("TR5:Vol++");
                    sw.WriteLine("");
                    sw.WriteLine("TR6:Vol--");
                    sw.WriteLine("");

                    // Check_Play switches on X0 to the sentence paths, so index 0 plays S1. With
                    // three sentences the line reads Check_Play:Switch(X0)=[S1,S2,S3],Stop, and
                    // with none the list is empty.
                    sw.Write("Check_Play:Switch(X0)=[");
                    for (int i = 0; i < project.Sentences.Count; i++)
                    {
                        sw.Write($"S{i + 1}");

                        if (i != project.Sentences.Count - 1)
                        {
                            sw.Write(",");
                        }
                    }
                    sw.Write("],Stop");
                    sw.WriteLine("");

                    // Each sentence becomes one path S1, S2, … in project order, which matches the
                    // labels listed in Check_Play. Steps are separated by commas, and the last
                    // step ends the line with "\n".
                    int voiceIndex = 0;
                    foreach (Sentence sentence in project.Sentences)
                    {
                        int stepIndex = 0;
                        sw.Write($"S{voiceIndex + 1}: ");

                        foreach (Step step in sentence)
                        {
                            // Starts a new indented line before every fifth step. Example: with 7
                            // steps, steps 0–4 stay on the first line and steps 5–6 follow after
                            // the break.
                            if (stepIndex != 0 && stepIndex % 5 == 0)
                            {
                                sw.Write("\n    ");
                            }

                            // Section types other than Voice and Mute write nothing, not even a
                            // separator or line end.
                            switch (step.Section.Value.SectionType)
                            {
                                case SectionType.Voice:

                                    if (step.Section.Value.Split.Value)
                                    {
                                        NywFile nywFile = (NywFile)step.Section.Value.RawAudioSource;

                                        // A non-zero Time wraps the whole piece sequence in braces
                                        // followed by "* " and TimeString's text. Zero plays the
                                        // sequence once without braces.
                                        if (step.Time.Value != 0)
                                        {
                                            sw.Write("{");
                                        }
                                        // Walks every piece in the NywFile, including repeated
                                        // paths. Each voice piece is looked up by WavFile in the
                                        // map built in the voice file block.
                                        foreach (SplitSection splitSection in nywFile.SplitSection)
                                        {
                                            if (splitSection.Type == Quaneno.Audio.Nyw.SectionType.Voice)
                                            {
                                                sw.Write($" playV(ch0, ${rawVoiceDictionary[splitSection.WavFile]})");
                                            }
                                            else if (splitSection.Mute >= 1000000)
                                            {
                                                // Piece mute values are divided by 1,000,000 for
                                                // seconds and by 1,000 for ms. Example: 2,000,000
                                                // gives delay(2s), 2,500,000 goes to
                                                // FractionalDelay(2.5), and 250,000 gives
                                                // delay(250ms); integer division drops any remainder
                                                // below 1 ms.
                                                sw.Write(splitSection.Mute % 1000000 == 0 ? $" delay({splitSection.Mute / 1000000}s)" : FractionalDelay(splitSection.Mute / 1000000.0));
                                            }
                                            else
                                            {
                                                sw.Write($" delay({splitSection.Mute / 1000}ms)");
                                            }

                                            // Adds a comma after every piece except the last one
                                            // in the NywFile. The position is found with IndexOf
                                            // on a fresh list for each piece.
                                            sw.Write(nywFile.SplitSection.ToList().IndexOf(splitSection) != (nywFile.SplitSection.Length - 1) ? "," : string.Empty);
                                        }
                                        if (step.Time.Value != 0)
                                        {
                                            sw.Write($"}} * {TimeString(step.Time.Value)}");
                                        }
                                    }
                                    else
                                    {
                                        // A plain section plays its single label, either once or
                                        // wrapped in braces and repeated by TimeString's text.
                                        sw.Write(step.Time.Value == 0 ? $" playV(ch0, ${rawVoiceDictionary[step.Section.Value.RawAudioSource]})" : $"{{ playV(ch0, ${rawVoiceDictionary[step.Section.Value.RawAudioSource]}) }} * {TimeString(step.Time.Value)}");
                                    }

                                    // The separator is chosen from the step's position in the
                                    // sentence, so the last step closes the S line.
                                    sw.Write(stepIndex != sentence.Count - 1 ? "," : "\n");
                                    break;

                                case SectionType.Mute:
                                    // MuteLength is counted in ms. Example: 3000 gives delay(3s),
                                    // 1500 goes to FractionalDelay(1.5), and 400 gives
                                    // delay(400ms).
                                    if (step.MuteLength.Value >= 1000)
                                    {
                                        sw.Write((step.MuteLength.Value % 1000) == 0 ? $" delay({step.MuteLength.Value / 1000}s)" : FractionalDelay(step.MuteLength.Value / 1000.0));
                                    }
                                    else
                                    {
                                        sw.Write($" delay({step.MuteLength.Value}ms)");
                                    }

                                    sw.Write(stepIndex != sentence.Count - 1 ? "," : "\n");
                                    break;
                            }

                            stepIndex++;
                        }

                        // An empty sentence writes only its "Sn: " prefix, so this adds the line
                        // break that the step loop would otherwise have written.
                        if (sentence.Count < 1)
                        {
                            sw.WriteLine("");
                        }

                        voiceIndex++;
                    }

                    sw.WriteLine("");

                    #endregion
                }
            }
            catch
            {
                // Any exception while opening or writing the file is reported as the default
                // message for the export types and is not rethrown.
                return new BuildResult(GenerateDefaultMessage(exportTypes));
            }

            // An empty message marks success. If the file is missing after the writer closes, the
            // default message is returned instead.
            return new BuildResult(File.Exists(qcFilePath) ? string.Empty : GenerateDefaultMessage(exportTypes));
        }

        /// <summary>
        /// Returns the first pin, in pin order, that supports the reset function, formatted as
        /// Port.Feet. Returns "Disable" when maskRom is null or no pin supports reset.
        /// </summary>
        private string GenerateResetPin(IMicronMaskRom maskRom)
        {
            if (maskRom != null)
            {
                foreach (MicronPin pin in maskRom.Pins.Where(pin => pin.Supports(MicronPinFunction.Reset)))
                {
                    return $"{pin.Port}.{pin.Feet}";
                }
            }

            return "Disable";
        }

        /// <summary>
        /// Only push-pull output yields a gain line. The sixteen listed percentages map in order to
        /// gain values from 16 at 130% down to 1 at 40%. Any other output type or percentage
        /// returns an empty string, which GenerateQc reads as "no gain entry".
        /// </summary>
        protected internal override string PpGainString(VoiceOutputTypes voiceOutputType, PercentageTypes type)
        {
            #region NX1
            if (voiceOutputType == VoiceOutputTypes.Push_Pull)
            {
                switch (type)
                {
                    case PercentageTypes.Percentage130:
                        return "PP_Gain = 16";

                    case PercentageTypes.Percentage122:
                        return "PP_Gain = 15";

                    case PercentageTypes.Percentage114:
                        return "PP_Gain = 14";

                    case PercentageTypes.Percentage107:
                        return "PP_Gain = 13";

                    case PercentageTypes.Percentage100:
                        return "PP_Gain = 12";

                    case PercentageTypes.Percentage94:
                        return "PP_Gain = 11";

                    case PercentageTypes.Percentage88:
                        return "PP_Gain = 10";

                    case PercentageTypes.Percentage83:
                        return "PP_Gain = 9";

                    case PercentageTypes.Percentage77:
                        return "PP_Gain = 8";

                    case PercentageTypes.Percentage71:
                        return "PP_Gain = 7";

                    case PercentageTypes.Percentage66:
                        return "PP_Gain = 6";

                    case PercentageTypes.Percentage60:
                        return "PP_Gain = 5";

                    case PercentageTypes.Percentage55:
                        return "PP_Gain = 4";

                    case PercentageTypes.Percentage50:
                        return "PP_Gain = 3";

                    case PercentageTypes.Percentage45:
                        return "PP_Gain = 2";

                    case PercentageTypes.Percentage40:
                        return "PP_Gain = 1";
                }
            }
            #endregion

            return string.Empty;
        }

        /// <summary>
        /// Raises update prompts through ShowToolUpdateMessage for tools that are missing or older
        /// than the project's features need. A missing compiler executable instead throws E0002
        /// directly from here.
        /// </summary>
        protected override void VerifyTool(VoiceEncoderProject project, bool download = false)
        {
            IMaskRom maskRom = MaskRomManager.GetBody(project.Info.OtpBody.Value);
            IToolInfo toolInfo = null;

            // NyASM version 4.70 or later is checked only when download is true.
            if (download)
            {
                if (!ToolInfoManager.TryGetInfo(ToolId.NyASM, out toolInfo))
                {
                    ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.NyASM, new ProductVersion("4", "70", "0", "00")));
                }

                if (toolInfo.Version.CompareTo(4, 70) < 0)
                {
                    ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.NyASM, new ProductVersion("4", "70", "0", "00")));
                }
            }

            // The IDE at QCodeMinVersion and the QCode2 entry at 1.30 are passed together to a
            // single ShowToolUpdateMessage call.
            ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, QCodeMinVersion),
                                  new Tuple<ToolId, ProductVersion>(ToolId.QCode2, new ProductVersion("1", "30", "0", "00")));

            // All stops at the first tool that is found. So toolInfo ends up as the IDE entry when
            // that exists, and otherwise holds the QCode2 lookup result; the next lines read its
            // InstallDir.
            if (new[] { ToolId.QuanenoIDE, ToolId.QCode2 }.All(id => !ToolInfoManager.TryGetInfo(id, out toolInfo)) && !File.Exists(Path.Combine(toolInfo.InstallDir, "QCodeCompiler.exe")))
            {
                ShowToolUpdateMessage();
            }

            if (!File.Exists(Path.Combine(toolInfo.InstallDir, "QCodeCompiler.exe")))
            {
                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, new object[] { ToolId.QuanenoIDE.GetDescription(), QCodeMinVersion.MainVersion }));
            }

            ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.NyCmd, NYCNX1MinVersion));

            #region ToolGuidMessage

            // Each check below asks for a newer IDE version for one feature the project uses. The
            // loops call ShowToolUpdateMessage once for each matching step, not once per project.
            NX1InformationOption informationOption;
            foreach (Sentence sentence in project.Sentences)
            {
                foreach (var step in sentence)
                {
                    // Looped ADPCM2 voice sections require IDE 6.10.
                    if (step.Section.Value?.SectionType == SectionType.Voice && step.Section.Value.Algorithm.Value == VoiceEncodingAlgorithm.ADPCM2 && step.Section.Value.Loop.Value)
                    {
                        ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("6", "10", "0", "00")));
                    }
                }
            }

            foreach (Sentence sentence in project.Sentences)
            {
                foreach (var step in sentence)
                {
                    // Helix voice sections require IDE 6.30.
                    if (step.Section.Value?.SectionType == SectionType.Voice && step.Section.Value.Algorithm.Value == VoiceEncodingAlgorithm.Helix)
                    {
                        ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("6", "30", "0", "00")));
                    }
                }
            }

            foreach (Sentence sentence in project.Sentences)
            {
                foreach (var step in sentence)
                {
                    // An enabled, non-zero QioSignal on any voice section also requires IDE 6.30.
                    if (step.Section.Value?.SectionType == SectionType.Voice && step.Section.Value.QioSignal.Enabled && step.Section.Value.QioSignal.Value != 0)
                    {
                        ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("6", "30", "0", "00")));
                    }
                }
            }

            // Read with 'as' here, so a non-NX1 option object gives null, and the ?. on the next
            // line then makes the DAC check false.
            informationOption = project.Info.Options[ChipSeries.NX1] as NX1InformationOption;
            if (informationOption?.VoiceOutput.Value == VoiceOutputTypes.DAC)
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("6", "50", "0", "00")));
            }

            // AR4 and PR4 bodies require IDE 6.70.
            if (new[] { MaskRomId.NX1_AR4, MaskRomId.NX1_PR4 }.Any(body => body == project.Info.OtpBody.Value))
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("6", "70", "0", "00")));
            }

            // AR8 and PR8 bodies require IDE 7.00.
            if (new[] { MaskRomId.NX1_AR8, MaskRomId.NX1_PR8 }.Any(body => body == project.Info.OtpBody.Value))
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("7", "00", "0", "00")));
            }

            // Interpolation is expected to be 4 on the default body and 16 on any other body. Any
            // other setting requires version 7.0, given as a RIFF file version cast to
            // ProductVersion.
            if ((project.Info.OtpBody.Value == OptionFactory.NX1_DEFAULT_BODY ? 4 : 16) != (int)informationOption.Interpolation.Value)
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, (ProductVersion)new QuanenoRiffFileInfo.QuanenoRiffFileVersion(7, 0)));
            }

            // The AR12_M body requires IDE 7.30.
            if (new[] { MaskRomId.NX1_AR12_M }.Any(body => body == project.Info.OtpBody.Value))
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("7", "30", "0", "00")));
            }

            foreach (Sentence sentence in project.Sentences)
            {
                foreach (var step in sentence)
                {
                    // Any voice section using ADPCM1 or ADPCM2 requires IDE 7.50, whether or not
                    // it loops.
                    if (step.Section.Value?.SectionType == SectionType.Voice && new[]
                    {
                        VoiceEncodingAlgorithm.ADPCM1,
                        VoiceEncodingAlgorithm.ADPCM2
                    }.Any(algorithm => algorithm == step.Section.Value.Algorithm.Value))
                    {
                        ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("7", "50", "0", "00")));
                    }
                }
            }

            // AR12_P and PR12_P bodies require IDE 7.60.
            if (new[] { MaskRomId.NX1_AR12_P, MaskRomId.NX1_PR12_P }.Any(body => body == project.Info.OtpBody.Value))
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("7", "60", "0", "00")));
            }

            // NX1EF bodies need IDE 7.70 only when the high clock differs from that body's
            // default.
            if (maskRom != null && maskRom.Family == ChipFamily.NX1EF && OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[maskRom.Id] != informationOption.HighClockFrequency.Value)
            {
                ShowToolUpdateMessage(new Tuple<ToolId, ProductVersion>(ToolId.QuanenoIDE, new ProductVersion("7", "70", "0", "00")));
            }

            #endregion
        }

        /// <summary>
        /// Runs the compiler through the selected tool's Invoke and blocks until it exits. Progress
        /// and the ROM-size message arrive through events. The htm report beside the script is
        /// deleted whether the build succeeds, fails or throws.
        /// </summary>
        protected override BuildResult QCodeBuild(VoiceEncoderProject project, string qcPath, string toolName, Action<ErrorEventArgs> warningMessage, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                // Starts as success (empty message). Only the OVER_ROM_SIZE handler replaces it.
                BuildResult result = new BuildResult("");
                // Captured here so the message handler, wherever it runs, applies the caller's
                // culture before building the E0007 text.
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;

                // Uses the IDE entry when it is at least QCodeMinVersion. Otherwise the QCode2
                // entry is used if one exists, with the second TryGetInfo replacing toolInfo. With
                // neither, the result is E000E.
                if ((ToolInfoManager.TryGetInfo(ToolId.QuanenoIDE, out IToolInfo toolInfo) && toolInfo.Version.CompareTo(QCodeMinVersion, true) >= 0) || ToolInfoManager.TryGetInfo(ToolId.QCode2, out toolInfo))
                {
                    // PackSpi comes from OnlyPackBinFile, the same flag that decides which htm
                    // name the finally block deletes.
                    Quaneno.Tools.QCode.QCodeCompilerInvokeParameter invokeParameter = new Tools.QCode.QCodeCompilerInvokeParameter(qcPath)
                    {
                        ToolName = toolName,
                        PackSpi = OptionFactory.OnlyPackBinFile(project)
                    };

                    EventHandler<Quaneno.Tools.Nyasm.NyasmConsoleProgress> OnNyasmConsoleProgress = (sender, e) =>
                    {
                        // Scales tool progress to at most 99 for Progress values up to 100.
                        // Example: 50 becomes 49 with integer math.
                        handler?.ProgressChange(e.Progress * 99 / 100, OptionFactory.GetOptionText<BuildStatusTypes>(project.Info.Chip.Value, BuildFileStatusType));
                    };

                    EventHandler<Quaneno.Tools.QCode.QCodeConsoleMessage> OnProgressChange = (sender, e) =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                        // Only OVER_ROM_SIZE changes the result: it sets E0007 and jumps progress
                        // to 100. Every other message is ignored.
                        if (e.MsgText == "OVER_ROM_SIZE")
                        {
                            result = new BuildResult(MessageFactory.GetMaessage(ErrorCode.E0007));
                            handler?.ProgressChange(100, OptionFactory.GetOptionText<BuildStatusTypes>(project.Info.Chip.Value, BuildFileStatusType));
                        }

                    };

                    invokeParameter.Message += OnProgressChange;
                    invokeParameter.ProgressChange += OnNyasmConsoleProgress;

                    // On cancellation the tool process is killed if it is still running, so the
                    // blocking WaitForExit below can return.
                    cancellationToken.Register(() =>
                    {
                        if (!toolInfo.HasExited)
                        {
                            toolInfo.Kill();
                        }
                    });

                    toolInfo.Invoke(invokeParameter);
                    toolInfo.WaitForExit();

                    // Handlers are detached after the tool exits. result then holds either the
                    // empty message or E0007.
                    invokeParameter.Message -= OnProgressChange;
                    invokeParameter.ProgressChange -= OnNyasmConsoleProgress;

                    return result;
                }
                else
                {
                    return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
                }
            }
            catch
            {
                // Any exception thrown in the try block is reported as E000E.
                return new BuildResult(MessageFactory.GetMaessage(ErrorCode.E000E));
            }
            finally
            {
                // The report sits beside the script. Example: a.qc gives a.htm, or a_Pack.htm when
                // only the bin file is packed. Because this runs in finally, it also runs on the
                // early E000E return.
                string htmPath = Path.ChangeExtension(qcPath, "htm");
                if (OptionFactory.OnlyPackBinFile(project))
                {
                    htmPath = Path.Combine(Path.GetDirectoryName(qcPath), Path.GetFileNameWithoutExtension(qcPath) + "_Pack.htm");
                }

                OptionFactory.SecurityDeleteFilePath(htmPath);
            }
        }
    }
}
