/*
 * Implements a domain API that reads, checks, exports, builds, optimizes, generates and merges
 * QTone projects. ReadProject acts as the common gate: it loads a file and reports whether the
 * chip series is anything other than MP3Like. Whenever a method changes settings, it calls
 * RunAllRule and then Wait on every NY2 voice and MIDI section before reading ROM figures from the
 * chip. Each public method catches every exception and reports failure through a freshly
 * constructed BuildProjectResult or through false, so callers never see an exception from this
 * class.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Rules;
using Quaneno.QTone.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Domain.Detail
{
    /// <summary>
    /// Holds no fields, so every call reads or creates its own project and calls do not affect one
    /// another. Deriving from MarshalByRefObject lets a caller in another application domain use
    /// the instance through a proxy.
    /// </summary>
    internal class SelfApi_MP3Like : MarshalByRefObject, IDomainApi_MP3Like
    {
        /// <summary>
        /// Uses only the flag from ReadProject and discards the loaded project.
        /// </summary>
        public bool SupportProject(string inputProjectPath)
        {
            return ReadProject(inputProjectPath).Item1;
        }

        /// <summary>
        /// Item1 is true only when the file loads and Chip.ICSeries differs from MP3Like. Any
        /// exception from reading or from accessing Chip becomes (false, null). Callers dereference
        /// Item2 with ! only after Item1 has passed.
        /// </summary>
        private static Tuple<bool, QToneProject> ReadProject(string inputProjectPath)
        {
            try
            {
                QToneProject project = QToneProjectManager.Read(inputProjectPath);
                return Tuple.Create(!(project.Chip.ICSeries == Quaneno.QTone.Core.ChipSeries.MP3Like), project);
            }
            catch
            {
                return Tuple.Create(false, (QToneProject?)null);
            }
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so Export is never called when the gate fails. Export
        /// receives the input path and loads the file again itself, separately from ReadProject.
        /// </summary>
        public bool ExportProject(string inputProjectPath, string outputProjectPath,string outputResourceDirectory)
        {
            return ReadProject(inputProjectPath).Item1 && QToneProjectManager.Export(inputProjectPath, outputProjectPath, false, outputResourceDirectory);
        }

        /// <summary>
        /// Builds an OTP binary only when the gate passes and the chip reports IsOTP. Any other
        /// case returns an unset result.
        /// </summary>
        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
        {
            try
            {
                var readResult = ReadProject(inputProjectPath);
                if (!readResult.Item1 || !readResult.Item2!.Chip.IsOTP)
                {
                    return new BuildProjectResult();
                }
                var project = readResult.Item2!;
                // Rules run first and then every NY2 voice and MIDI section is waited on. The ROM
                // figures below are read only after both steps have finished.
                project.RunAllRule();
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    item.Wait();
                }
                foreach (var item in project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    item.Wait();
                }
                // Used and maximum ROM are recorded up front, so even an over-size result tells
                // the caller by how much the project overflows.
                var result = new BuildProjectResult { UsedRomSize = project.Chip.RomUsed_OTP, MaxRomSize = project.Chip.RomSize_OTP };
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    // Sections without a file name are skipped. When several sections share a file
                    // name, only the first one's size and factor are reported.
                    if (!string.IsNullOrEmpty(item.FileName) && !result.VoiceSectionInformation.ContainsKey(item.FileName))
                    {
                        result.VoiceSectionInformation.Add(item.FileName, new VoiceSectionInformation
                        {
                            RomSize = item.RomSize_OTP,
                            Factor = item.Factor.Value,
                        });
                    }
                }
                // On overflow the method returns before building. OverRomSize is set and Success
                // is left unset.
                if (project.Chip.RomUsed_OTP > project.Chip.RomSize_OTP)
                {
                    result.OverRomSize = true;
                    return result;
                }
                // Success is judged by whether the output file exists afterwards, not by anything
                // Build returns.
                project.Build(outputBinPath, false, default);
                if (!System.IO.File.Exists(outputBinPath))
                {
                    return new BuildProjectResult();
                }
                result.Success = true;
                return result;
            }
            catch
            {
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// Tries each candidate encoding factor on all named voice sections and records each file's
        /// OTP ROM size under every factor. RomSizeUtility.Combination then picks one factor per
        /// file. The project is re-evaluated with those choices and written to outputProjectPath.
        /// </summary>
        public BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath)
        {
            try
            {
                var readResult = ReadProject(inputProjectPath);
                if (!readResult.Item1)
                {
                    return new BuildProjectResult();
                }
                var project = readResult.Item2!;

                // Candidates come only from the first NY2 voice section's Factor.List keys, and
                // all named sections are then tried with that same set. If there is no NY2 voice
                // section, or its list is empty, the method fails here.
                var factor = new VoiceEncodingFactor[] { };
                foreach(var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    factor = item.Factor.List.Keys.ToArray();
                    break;
                }
                if(factor.Length == 0)
                {
                    return new BuildProjectResult();
                }

                // The baseline pass measures sizes with each section's current factor before any
                // factor is changed.
                project.RunAllRule();
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    item.Wait();
                }
                foreach (var item in project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    item.Wait();
                }

                // Subtracts every named section's size from the total to get the ROM used by
                // everything else. For example, 1000 used with named sections of 300 and 200 gives
                // initSize 500.
                var initSize = project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => !string.IsNullOrEmpty(section.FileName)).Aggregate(project.Chip.RomUsed_OTP, (current, section) => current - section.RomSize_OTP);
                // Seeds each file's table with its current factor and size. ToDictionary throws on
                // a repeated file name, and the catch turns that into an unset result.
                var romSizes = project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => !string.IsNullOrEmpty(section.FileName)).ToDictionary(section => section.FileName!, section => new Dictionary<VoiceEncodingFactor, int> { { section.Factor.Value, section.RomSize_OTP } });
                // Each pass sets every named section to the same factor and re-runs rules and
                // waits. Only sizes not yet recorded are added, so the baseline entry for a
                // section's original factor is never overwritten.
                foreach (var item in factor)
                {
                    foreach (var voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                    {
                        if (!string.IsNullOrEmpty(voiceSection.FileName))
                        {
                            voiceSection.Factor.Value = item;
                        }
                    }
                    project.RunAllRule();
                    foreach (var voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                    {
                        voiceSection.Wait();
                    }
                    foreach (var midi in project.MidiSection.Items.OfType<NY2MidiSection>())
                    {
                        midi.Wait();
                    }

                    foreach (var voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                    {
                        if (!string.IsNullOrEmpty(voiceSection.FileName))
                        {
                            // A named section whose file was absent from the baseline table aborts
                            // the whole optimization.
                            if (!romSizes.ContainsKey(voiceSection.FileName))
                            {
                                return new BuildProjectResult();
                            }
                            if (!romSizes[voiceSection.FileName].ContainsKey(voiceSection.Factor.Value))
                            {
                                romSizes[voiceSection.FileName].Add(voiceSection.Factor.Value, voiceSection.RomSize_OTP);
                            }
                        }
                    }
                }
                // Combination receives ROM capacity, the non-voice baseline, the per-file size
                // table and the candidates. When its flag is false, every file falls back to
                // VELO1.
                var combination = RomSizeUtility.Combination(project.Chip.RomSize_OTP, initSize, romSizes, factor);
                var factors = combination.Item1 ? combination.Item2! : romSizes.ToDictionary(romSize => romSize.Key, romSize => VoiceEncodingFactor.VELO1);
                // A section whose file has no entry in factors keeps the factor left by the last
                // trial pass.
                foreach (var voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    if (!string.IsNullOrEmpty(voiceSection.FileName) && factors.ContainsKey(voiceSection.FileName))
                    {
                        voiceSection.Factor.Value = factors[voiceSection.FileName];
                    }
                }
                // Re-runs so that RomUsed_OTP and each section's size reflect the factors finally
                // chosen.
                project.RunAllRule();
                foreach (var voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    voiceSection.Wait();
                }
                foreach (var midi in project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    midi.Wait();
                }

                var result1 = new BuildProjectResult { UsedRomSize = project.Chip.RomUsed_OTP, MaxRomSize = project.Chip.RomSize_OTP };
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    if (!string.IsNullOrEmpty(item.FileName) && !result1.VoiceSectionInformation.ContainsKey(item.FileName))
                    {
                        result1.VoiceSectionInformation.Add(item.FileName, new VoiceSectionInformation
                        {
                            RomSize = item.RomSize_OTP,
                            Factor = item.Factor.Value,
                        });
                    }
                }
                // Here the project is written before the overflow check. An over-size project is
                // still saved, and the result then carries OverRomSize with Success unset.
                QToneProjectManager.Write(outputProjectPath, project);
                if (!System.IO.File.Exists(outputProjectPath))
                {
                    return new BuildProjectResult();
                }
                if (project.Chip.RomUsed_OTP > project.Chip.RomSize_OTP)
                {
                    result1.OverRomSize = true;
                    return result1;
                }
                result1.Success = true;
                return result1;
            }
            catch
            {
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// Creates a new NY2C project for the named body and configures the option and four pins.
        /// It adds one voice section per requested file plus a trailing VELO7 section, fills two
        /// sentence tables, and writes the file only if ROM fits.
        /// </summary>
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            try
            {
                var project = new QToneProject(Quaneno.QTone.Core.ChipSeries.NY2C, true);
                project.Initialize();
                // The body must parse as ICBody, be found by OtpManager with a non -1 Id and NY2
                // family, and appear in the chip list. Any failure returns an unset result.
                if (!Enum.TryParse<ICBody>(body, out var bodyId))
                {
                    return new BuildProjectResult();
                }
                var otpBody = OtpManager.GetBody(body);
                if ((int)otpBody.Id == -1 || otpBody.Family != ChipFamily.NY2)
                {
                    return new BuildProjectResult();
                }
                if (!project.Chip.List.ContainsKey(bodyId))
                {
                    return new BuildProjectResult();
                }
                project.Chip.Value = bodyId;
                project.Info.Client.Value = "Demo";
                var option = project.Option as NY2Option;
                if (option is null)
                {
                    return new BuildProjectResult();
                }
                option.ToggleOnOff.Value = SwitchType.Off;
                // The pin indexer result is cast with as, so a pin that is not an NY2Pin ends
                // generation with an unset result.
                var pin = project.Pins[PinType.P1_0] as NY2Pin;
                if (pin is null)
                {
                    return new BuildProjectResult();
                }
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.NegativePulse;
                pin = project.Pins[PinType.P2_5] as NY2Pin;
                if (pin is null)
                {
                    return new BuildProjectResult();
                }
                pin.IO.Value = PinIoModeType.InPut;
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.NegativePulse;
                pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Toggle;
                pin = project.Pins[PinType.P3_0] as NY2Pin;
                if (pin is null)
                {
                    return new BuildProjectResult();
                }
                pin.IO.Value = PinIoModeType.InPut;
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.PositivePulse;
                pin = project.Pins[PinType.P3_1] as NY2Pin;
                if (pin is null)
                {
                    return new BuildProjectResult();
                }
                pin.IO.Value = PinIoModeType.InPut;
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1.NegativePulse;
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.PositivePulse;
                // Each requested file gets a new section, taken as the last one in the list. Its
                // path is set and awaited, then its factor and converted play speed are applied.
                // That list position is used as the step index in both Sentences1 and Sentences2,
                // and the step's play speed is copied from the section.
                foreach (var section in sections)
                {
                    project.AddVoiceSection(section.Factor);
                    var voiceSections = project.VoiceSection.Items.OfType<NY2VoiceSection>().ToArray();
                    var newSection = voiceSections[voiceSections.Length - 1];
                    newSection.Path.Value = section.FilePath;
                    newSection.Wait();
                    newSection.Factor.Value = section.Factor;
                    newSection.PlaySpeed.Value = GlobalRule.GetPlaySpeed(project.Chip.ICSeries, section.PlaySpeed);
                    project.AddStep(StepTableType.Sentences1, voiceSections.Length - 1, newSection);
                    project.Sentences.Items[StepTableType.Sentences1][voiceSections.Length - 1].PlaySpeed.Value = newSection.PlaySpeed.Value;
                    project.AddStep(StepTableType.Sentences2, voiceSections.Length - 1, newSection);
                    project.Sentences.Items[StepTableType.Sentences2][voiceSections.Length - 1].PlaySpeed.Value = newSection.PlaySpeed.Value;
                }
                // Appended after all requested sections. Its path is never set, and every
                // requested file's entry in the second loop is followed by this section.
                project.AddVoiceSection(VoiceEncodingFactor.VELO7);
                var menu = project.VoiceSection.Items.OfType<NY2VoiceSection>().Last();
                menu.Mute.Value = 32;
                // For each requested file, the first section whose Path equals FilePath is
                // located. AddStep is called twice with sections.Count as the index, once for that
                // section and once for menu. With files A and B, the calls add A, menu, B, menu in
                // that order. The play speed is copied onto the last Sentences2 step right after
                // the section's step is added, before the menu step follows.
                foreach (var section in sections)
                {
                    foreach (var newSection in project.VoiceSection.Items.OfType<NY2VoiceSection>().ToArray())
                    {
                        if (newSection.Path.Value == section.FilePath)
                        {
                            project.AddStep(StepTableType.Sentences2, sections.Count, newSection);
                            project.Sentences.Items[StepTableType.Sentences2][project.Sentences.Items[StepTableType.Sentences2].Count - 1].PlaySpeed.Value = newSection.PlaySpeed.Value;
                            project.AddStep(StepTableType.Sentences2, sections.Count, menu);
                            break;
                        }
                    }
                }

                // P1_0 and P2_5 get a range of sections.Count - 1, which is 2 for three files.
                foreach (var item in new PinType[] { PinType.P1_0, PinType.P2_5 })
                {
                    pin = project.Pins[item] as NY2Pin;
                    if (pin is null)
                    {
                        return new BuildProjectResult();
                    }
                    pin.Range.Value = sections.Count - 1;
                }
                // P3_0 and P3_1 point at Sentences2 with a range of sections.Count, one higher
                // than the first pair.
                foreach (var item in new PinType[] { PinType.P3_0, PinType.P3_1 })
                {
                    pin = project.Pins[item] as NY2Pin;
                    if (pin is null)
                    {
                        return new BuildProjectResult();
                    }
                    pin.Range.SentenceType.Value = StepTableType.Sentences2;
                    pin.Range.Value = sections.Count;
                }
                project.RunAllRule();
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    item.Wait();
                }
                foreach (var item in project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    item.Wait();
                }

                var result = new BuildProjectResult { UsedRomSize = project.Chip.RomUsed_OTP, MaxRomSize = project.Chip.RomSize_OTP };
                foreach (var item in project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    if (!string.IsNullOrEmpty(item.FileName) && !result.VoiceSectionInformation.ContainsKey(item.FileName))
                    {
                        result.VoiceSectionInformation.Add(item.FileName, new VoiceSectionInformation
                        {
                            RomSize = item.RomSize_OTP,
                            Factor = item.Factor.Value,
                        });
                    }
                }
                // Unlike Optimize, the overflow check comes before writing, so an over-size
                // project is never saved.
                if (project.Chip.RomUsed_OTP > project.Chip.RomSize_OTP)
                {
                    result.OverRomSize = true;
                    return result;
                }
                QToneProjectManager.Write(outputProjectPath, project);
                if (!System.IO.File.Exists(outputProjectPath))
                {
                    return new BuildProjectResult();
                }
                result.Success = true;
                return result;
            }
            catch
            {
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// Reuses the existing voice sections in order, overwriting each one's path, factor and
        /// play speed from the requested list, and appends new sections once the list runs past the
        /// existing ones. Existing sections beyond the list's length stay untouched.
        /// </summary>
        public bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            try
            {
                var readResult = ReadProject(inputProjectPath);
                if (!readResult.Item1)
                {
                    return false;
                }
                var project = readResult.Item2!;
                if (!Enum.TryParse<ICBody>(body, out var bodyId))
                {
                    return false;
                }
                var otpBody = OtpManager.GetBody(body);
                if ((int)otpBody.Id == -1 || otpBody.Family != ChipFamily.NY2)
                {
                    return false;
                }
                if (!project.Chip.List.ContainsKey(bodyId))
                {
                    return false;
                }
                project.Chip.Value = bodyId;
                var voiceSections = project.VoiceSection.Items.OfType<NY2VoiceSection>().ToArray();
                var lastIndex = 0;
                foreach (var section in sections)
                {
                    // A section is appended only when lastIndex reaches the array length. Because
                    // lastIndex grows by one per entry, the new section lands exactly at lastIndex
                    // after the array is re-read.
                    if (voiceSections.Length <= lastIndex)
                    {
                        project.AddVoiceSection(section.Factor);
                        voiceSections = project.VoiceSection.Items.OfType<NY2VoiceSection>().ToArray();
                    }
                    var newSection = voiceSections[lastIndex];
                    newSection.Path.Value = section.FilePath;
                    newSection.Factor.Value = section.Factor;
                    newSection.PlaySpeed.Value = GlobalRule.GetPlaySpeed(project.Chip.ICSeries, section.PlaySpeed);
                    // Every step in any table on either page that references this section gets the
                    // new play speed. Any SectionSoundingCount output signal on such a step is
                    // reset to None.
                    foreach (var item in project.Sentences.Items)
                    {
                        foreach (var item2 in item.Value)
                        {
                            if (item2.Section.Value is not null && item2.Section.Value.Equals(newSection))
                            {
                                item2.PlaySpeed.Value = newSection.PlaySpeed.Value;
                                foreach (var item3 in item2.OutputSignal)
                                {
                                    if (item3.Value.Value == StepOutputSignalType.SectionSoundingCount)
                                    {
                                        item3.Value.Value = StepOutputSignalType.None;
                                    }
                                }
                            }
                        }
                    }
                    foreach (var item in project.Sentences_Page2.Items)
                    {
                        foreach (var item2 in item.Value)
                        {
                            if (item2.Section.Value is not null && item2.Section.Value.Equals(newSection))
                            {
                                item2.PlaySpeed.Value = newSection.PlaySpeed.Value;
                                foreach (var item3 in item2.OutputSignal)
                                {
                                    if (item3.Value.Value == StepOutputSignalType.SectionSoundingCount)
                                    {
                                        item3.Value.Value = StepOutputSignalType.None;
                                    }
                                }
                            }
                        }
                    }
                    lastIndex++;
                }

                // No rules are run and no ROM check is made here. Success means only that the
                // written file exists.
                QToneProjectManager.Write(outputProjectPath, project);
                return System.IO.File.Exists(outputProjectPath);
            }
            catch
            {
                return false;
            }
        }
    }
}
