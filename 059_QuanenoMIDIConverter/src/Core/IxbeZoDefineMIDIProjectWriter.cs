/*
 * Generates two assembler-style text outputs for a conversion result: MIDI_Project.dat, which
 * builds an address table and a labelled include for each converted MIDI file followed by the
 * instrument table include, and MIDI_Project.h, which declares EQU constants taken from the config
 * and the converted MIDI info. Each public method picks a full-MIDI or a tone variant from
 * config.IsFullMidi, and both variants write the same file name. The data is read only from an
 * M5DXFileResult. The class keeps no state, so the two public methods can be called in either
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Defines a MIDI project writer for NY5 Plus systems.
    /// </summary>
    internal class IxbeZoDefineMIDIProjectWriter : IMIDIProjectWriter<IxbeZoQMidiConfig>
    {
        /// <summary>
        /// Writes the MIDI project based on the provided result and configuration.
        /// </summary>
        public void WriteMIDI_Project(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            // Returning here means exactly one of the two variants writes MIDI_Project.dat.
            if (config.IsFullMidi)
            {
                WriteMIDIProject(result, outputStreamProvider, config);
                return;
            }

            // Tone mode is used whenever IsFullMidi is false.
            WriteToneProject(result, outputStreamProvider, config);
        }

        /// <summary>
        /// Writes the MIDI definition based on the provided result and configuration.
        /// </summary>
        public void WriteMIDI_Define(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            // Same dispatch as for the project file; both variants target MIDI_Project.h.
            if (config.IsFullMidi)
            {
                WriteMIDIDefine(result, outputStreamProvider, config);
                return;
            }

            WriteToneDefine(result, outputStreamProvider, config);
        }

        /// <summary>
        /// Writes MIDI_Project.dat for full-MIDI mode as an index-addressed label table followed by
        /// one include block per converted file.
        /// </summary>
        private void WriteMIDIProject(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            // The writer is closed explicitly at the end and also disposed by the using
            // declaration when the method exits, including on an exception.
            using var streamWriter = new StreamWriter(outputStreamProvider.Open($"MIDI_Project.dat"));
            // Any other result type still produces a file, holding only the blank line and the
            // instrument table trailer written below.
            if (result is M5DXFileResult m5DxFileResult)
            {
                var fileCount = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo.Count;
                var fileInfoList = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo;
                streamWriter.WriteLine("T_MID_AddrByIdx: ");
                streamWriter.WriteLine("IF (MID_PlayByIdx == ON)");
                // Three DW entries per file give the low, middle and high parts of each label;
                // with two files this writes six lines pointing at L_MIDI_0 and L_MIDI_1, which
                // the loop below defines.
                for (var i = 0; i < fileCount; i++)
                {
                    var midiName = $"MIDI_{i}";
                    streamWriter.WriteLine($"\tDW\t(Low L_{midiName})");
                    streamWriter.WriteLine($"\tDW\t(Mid L_{midiName})");
                    streamWriter.WriteLine($"\tDW\t(High L_{midiName})");
                }

                streamWriter.WriteLine("ENDIF");
                streamWriter.WriteLine();
                // The label index counts up in the enumeration order of the same list, so label
                // L_MIDI_n matches the nth table entry above.
                var index = 0;
                foreach (var fileInfo in fileInfoList)
                {
                    // The include name is the file name without folder or extension, passed
                    // through RegenFileName and then given the INC extension.
                    var name = Utils.Services.RegenFileName(Path.GetFileNameWithoutExtension(fileInfo.FilePath));
                    streamWriter.WriteLine($"L_MIDI_{index}:");
                    // IsEncrypt only switches the directive between #includata and #include; the
                    // included path stays the same.
                    streamWriter.WriteLine(config.IsEncrypt
                        ? "\t#includata\t\"MIDI_lib\\" + IOUtils.CombineExtension(name, FileType.INC) + "\""
                        : "\t#include\t\"MIDI_lib\\" + IOUtils.CombineExtension(name, FileType.INC) + "\"");
                    streamWriter.WriteLine("IF (MID_Repeat == ON)");
                    // This overload uses composite formatting, so each {0} becomes the index;
                    // index 2 gives DW Low(L_MIDI_2), Mid(L_MIDI_2), High(L_MIDI_2) under the
                    // repeat condition.
                    streamWriter.WriteLine("\tDW\tLow(L_MIDI_{0}), Mid(L_MIDI_{0}), High(L_MIDI_{0})", index);
                    streamWriter.WriteLine("ENDIF");
                    index++;
                }
            }

            // Written for every result type, so the instrument table label and its include always
            // end the file.
            streamWriter.WriteLine();
            streamWriter.WriteLine("L_Ins_table:");
            streamWriter.WriteLine("#include\t\"instable.dat\"");
            streamWriter.Close();
        }

        /// <summary>
        /// Tone-mode version of the project file; its output matches WriteMIDIProject line for line
        /// except that the include folder is written as Midi_Lib.
        /// </summary>
        private void WriteToneProject(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            using var streamWriter = new StreamWriter(outputStreamProvider.Open($"MIDI_Project.dat"));
            if (result is M5DXFileResult m5DxFileResult)
            {
                var fileCount = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo.Count;
                var fileInfoList = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo;
                streamWriter.WriteLine("T_MID_AddrByIdx: ");
                streamWriter.WriteLine("IF (MID_PlayByIdx == ON)");
                for (var i = 0; i < fileCount; i++)
                {
                    var midiName = $"MIDI_{i}";
                    streamWriter.WriteLine($"\tDW\t(Low L_{midiName})");
                    streamWriter.WriteLine($"\tDW\t(Mid L_{midiName})");
                    streamWriter.WriteLine($"\tDW\t(High L_{midiName})");
                }

                streamWriter.WriteLine("ENDIF");
                streamWriter.WriteLine();
                var index = 0;
                foreach (var fileInfo in fileInfoList)
                {
                    var name = Utils.Services.RegenFileName(Path.GetFileNameWithoutExtension(fileInfo.FilePath));
                    streamWriter.WriteLine($"L_MIDI_{index}:");
                    streamWriter.WriteLine(config.IsEncrypt
                        ? "\t#includata\t\"Midi_Lib\\" + IOUtils.CombineExtension(name, FileType.INC) + "\""
                        : "\t#include\t\"Midi_Lib\\" + IOUtils.CombineExtension(name, FileType.INC) + "\"");
                    streamWriter.WriteLine("IF (MID_Repeat == ON)");
                    streamWriter.WriteLine("\tDW\tLow(L_MIDI_{0}), Mid(L_MIDI_{0}), High(L_MIDI_{0})", index);
                    streamWriter.WriteLine("ENDIF");
                    index++;
                }
            }

            streamWriter.WriteLine();
            streamWriter.WriteLine("L_Ins_table:");
            streamWriter.WriteLine("#include\t\"instable.dat\"");
            streamWriter.Close();
        }

        /// <summary>
        /// Writes the full-MIDI header: shared feature flags, sizes and counts, then a block chosen
        /// by MidiFormatVersion.
        /// </summary>
        private void WriteMIDIDefine(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            // Unlike the project writers, a result of another type returns before the file is
            // opened, so no header file is created.
            if (result is not M5DXFileResult m5DxFileResult) { return; }

            using var streamWriter = new StreamWriter(outputStreamProvider.Open($"MIDI_Project.h"));
            var fileCount = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo.Count;
            var convertedMidiInfo = m5DxFileResult.ConvertedMidiInfo;
            // Exact double comparison: only a TimeBase equal to 0.128 gives 128, and every other
            // value, such as 0.256, gives 256.
            streamWriter.WriteLine($"MID_BaseTime\tEQU\t{(config.TimeBase == 0.128 ? 128 : 256)}");
            streamWriter.WriteLine($"MID_DrumUse\tEQU\t{(convertedMidiInfo.UsedDrum ? 1 : 0)}");
            // The marker flag is 1 as soon as any marker is counted, so a count of 3 writes 1.
            streamWriter.WriteLine($"MID_Marker\tEQU\t{(convertedMidiInfo.UsedMarkerCount == 0 ? 0 : 1)}");
            streamWriter.WriteLine($"MID_PitchBend\tEQU\t{(convertedMidiInfo.UsedPitchbend ? 1 : 0)}");
            streamWriter.WriteLine($"MID_HTMode\tEQU\t{(convertedMidiInfo.UseHeadMode ? 1 : 0)}");
            streamWriter.WriteLine($"MID_DynAlloc\tEQU\t{(config.DynamicAllocation ? 1 : 0)}");
            // Any nonzero pitch shift enables the extended timer, and the raw shift value follows
            // as its range.
            streamWriter.WriteLine($"MID_ExtendTmr\tEQU\t{(config.PitchShift == 0 ? 0 : 1)}");
            streamWriter.WriteLine($"MID_ExtendTmrRange\tEQU\t{config.PitchShift}");
            // The channel count is capped at 4, so 6 used channels writes 4 and 3 writes 3.
            var channel = convertedMidiInfo.RealUsedMaxMidiChannel > 4 ? 4 : convertedMidiInfo.RealUsedMaxMidiChannel;
            streamWriter.WriteLine($"D_MID_MidChNum\tEQU\t{channel}");
            streamWriter.WriteLine($"D_MID_InstTabSize\tEQU\t{11}");
            streamWriter.WriteLine($"D_MID_DrumTabSize\tEQU\t{8}");
            streamWriter.WriteLine($"D_MID_MidNum\tEQU\t{fileCount}");
            streamWriter.WriteLine($"D_MID_DeltaTime\tEQU\t{5120}");
            streamWriter.WriteLine($"D_MID_EnvTime\tEQU\t{5120}");
            streamWriter.WriteLine($"D_MID_InstNum\tEQU\t{convertedMidiInfo.InstrumentDict.Count}");
            streamWriter.WriteLine($"D_MID_DrumNum\tEQU\t{convertedMidiInfo.DrumNumberList.Count}");

            // The V1 and V2 blocks are separate checks; any other format version ends the header
            // after the drum count.
            if (config.MidiFormatVersion == MidiFormatVersion.V1)
            {
                streamWriter.WriteLine($"D_MID_EvtSize0\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize1\tEQU\t{1}");
                streamWriter.WriteLine($"D_MID_EvtSize2\tEQU\t{1}");
                streamWriter.WriteLine($"D_MID_EvtSize3\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize4\tEQU\t{1}");
                streamWriter.WriteLine($"D_MID_EvtSize5\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize6\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize7\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize8\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSize9\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeA\tEQU\t{1}");
                streamWriter.WriteLine($"D_MID_EvtSizeB\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeC\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeD\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeE\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeF\tEQU\t{2}");
                // The overlap value is written in binary, padded to at least ten digits, so 5
                // becomes b'0000000101'; PadLeft never shortens longer values.
                var sNumOverlap = Convert.ToString(convertedMidiInfo.NoteSnOverlapDefine, 2).PadLeft(10, '0');
                streamWriter.WriteLine("D_MID_SNumOverlapCH\tEQU\tb'" + sNumOverlap + "'");
                streamWriter.WriteLine($"D_MID_Version\tEQU\t{101}");
            }

            // V2 writes a velocity flag, a single overlap flag and only the upper event sizes B to
            // F.
            if (config.MidiFormatVersion == MidiFormatVersion.V2)
            {
                var usedDefaultVelocity = false;
                var defaultVelocity = 127;
                // Only the system-specific info carries velocity data; for any other type the flag
                // is 0 and no default velocity constant is written.
                if (convertedMidiInfo is IxbeZoConvertedMidiInfo convertedMidiInfoX)
                {
                    usedDefaultVelocity = convertedMidiInfoX.NoteVelocitySame;
                    defaultVelocity = convertedMidiInfoX.NoteVelocitySame ? convertedMidiInfoX.NoteVelocity : 127;
                }

                // When every note shares one velocity, say 100, this writes MID_DefVelocity 1
                // followed by D_MID_DefVelocity 100; otherwise only the 0 flag appears.
                streamWriter.WriteLine($"MID_DefVelocity\tEQU\t{(usedDefaultVelocity ? 1 : 0)}");
                if (usedDefaultVelocity)
                {
                    streamWriter.WriteLine($"D_MID_DefVelocity\tEQU\t{defaultVelocity}");
                }

                // V2 reduces the per-channel overlap mask to a single on/off flag.
                streamWriter.WriteLine($"MID_SNumOverlap\tEQU\t{(convertedMidiInfo.NoteSnOverlapDefine == 0 ? 0 : 1)}");
                streamWriter.WriteLine($"D_MID_Version\tEQU\t{300}");
                streamWriter.WriteLine($"D_MID_EvtSizeB\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeC\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeD\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeE\tEQU\t{2}");
                streamWriter.WriteLine($"D_MID_EvtSizeF\tEQU\t{2}");
            }

            streamWriter.Close();
        }

        /// <summary>
        /// Writes the tone-mode header: timing and channel constants, a fixed event size table,
        /// counts of instruments, drums and envelopes, and, for a limit of two sub-patches, their
        /// octave and border settings.
        /// </summary>
        private void WriteToneDefine(IMidiConvertFullResult result, IOutputStreamProvider outputStreamProvider, IxbeZoQMidiConfig config)
        {
            if (result is not M5DXFileResult m5DxFileResult) { return; }

            using var streamWriter = new StreamWriter(outputStreamProvider.Open($"MIDI_Project.h"));
            var fileCount = m5DxFileResult.ConvertedMidiInfo.MidiFileInfo.Count;
            var convertedMidiInfo = m5DxFileResult.ConvertedMidiInfo;
            streamWriter.WriteLine($"MID_BaseTime\tEQU\t{(config.TimeBase == 0.128 ? 128 : 256)}");
            streamWriter.WriteLine($"MID_Marker\tEQU\t{(convertedMidiInfo.UsedMarkerCount == 0 ? 0 : 1)}");
            streamWriter.WriteLine($"MID_DynAlloc\tEQU\t{(config.DynamicAllocation ? 1 : 0)}");
            // Same cap of 4 channels as in the full-MIDI header.
            var maxChannel = convertedMidiInfo.RealUsedMaxMidiChannel > 4 ? 4 : convertedMidiInfo.RealUsedMaxMidiChannel;
            streamWriter.WriteLine($"D_MID_MidChNum\tEQU\t{maxChannel}");
            streamWriter.WriteLine($"D_MID_MidNum\tEQU\t{fileCount}");
            streamWriter.WriteLine($"D_MID_DeltaTime\tEQU\t{5120}");
            streamWriter.WriteLine($"D_MID_EnvTime\tEQU\t{5120}");
            streamWriter.WriteLine($"D_MID_Version\tEQU\t{201}");
            streamWriter.WriteLine($"D_MID_EvtSize0\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize1\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize2\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize3\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize4\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize5\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize6\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSize7\tEQU\t{2}");
            streamWriter.WriteLine($"D_MID_EvtSize8\tEQU\t{2}");
            streamWriter.WriteLine($"D_MID_EvtSize9\tEQU\t{2}");
            streamWriter.WriteLine($"D_MID_EvtSizeA\tEQU\t{2}");
            streamWriter.WriteLine($"D_MID_EvtSizeB\tEQU\t{2}");
            streamWriter.WriteLine($"D_MID_EvtSizeC\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSizeD\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSizeE\tEQU\t{1}");
            streamWriter.WriteLine($"D_MID_EvtSizeF\tEQU\t{1}");
            // Same ten-digit binary form as in the V1 full-MIDI header.
            var sNumOverlap = Convert.ToString(convertedMidiInfo.NoteSnOverlapDefine, 2).PadLeft(10, '0');
            streamWriter.WriteLine("D_MID_SNumOverlapCH\tEQU\tb'" + sNumOverlap + "'");
            streamWriter.WriteLine($"D_MID_SubPatch\tEQU\t{config.SubPatchLimitCount}");
            streamWriter.WriteLine($"D_MID_InstNum\tEQU\t{convertedMidiInfo.InstrumentDict.Count}");
            streamWriter.WriteLine($"D_MID_DrumNum\tEQU\t{convertedMidiInfo.DrumNumberList.Count}");
            // One pitch range and one envelope name are gathered per sub-patch of every
            // non-percussion patch, duplicates included; both lists are reduced below.
            var pitchRanges = new List<Tuple<int, int>>();
            var envFileNames = new List<string>();
            foreach (var patch in result.UsedPatches)
            {
                // Percussion patches add nothing to the pitch ranges or to the envelope count.
                if (patch.IsPercussion) { continue; }

                foreach (var subPatch in patch.SubPatches)
                {
                    pitchRanges.Add(Tuple.Create(subPatch.BasePitch, subPatch.MaxPitch));
                    envFileNames.Add(subPatch.EnvFileName);
                }
            }

            // Every group has at least one member, so this yields the distinct envelope names in
            // order of first use.
            var usedEnvFileNames = (from x in envFileNames select x).GroupBy(x => x)
                .Where(g => g.Count() > 0)
                .Select(y => y.Key).ToList();
            var envFiles = config.EnvFiles.Select(env => env.Name).ToList();
            // Intersect keeps distinct used names that also appear among the configured envelope
            // files, so used A, B, C with configured A, C, D counts 2.
            var countedEnvFileNames = usedEnvFileNames.Intersect(envFiles).ToList();
            streamWriter.WriteLine($"D_MID_EnvNum\tEQU\t{countedEnvFileNames.Count}");
            // The octave block is only written when the sub-patch limit is 2; otherwise the header
            // ends after the envelope count.
            if (config.SubPatchLimitCount == 2)
            {
                // These defaults are written when no non-percussion sub-patch exists.
                var piano1Oct = 0x4;
                var piano2Oct = 0x6;
                var borderOct = 0x5;
                var borderPitch = 0xF;
                // Tuples compare by value, so this keeps the distinct (BasePitch, MaxPitch) pairs
                // in order of first appearance.
                var tupleList = (from x in pitchRanges select x).GroupBy(x => x)
                    .Where(g => g.Count() > 0)
                    .Select(y => y.Key).ToList();
                if (tupleList.Count != 0)
                {
                    // The first range sets the first base octave and, from its max pitch, the
                    // border octave and border pitch.
                    piano1Oct = Utils.Services.GetFirmwareOctaveIndex(tupleList[0].Item1);
                    borderOct = Utils.Services.GetFirmwareOctaveIndex(tupleList[0].Item2);
                    borderPitch = Utils.Services.GetMappingPitch(tupleList[0].Item2);
                    // With a single distinct range, the second base octave repeats the first.
                    piano2Oct = tupleList.Count >= 2 ? Utils.Services.GetFirmwareOctaveIndex(tupleList[1].Item1) : piano1Oct;
                }

                streamWriter.WriteLine($"D_MID_2SP1_BaseOctave\tEQU\t{piano1Oct}");
                streamWriter.WriteLine($"D_MID_2SP2_BaseOctave\tEQU\t{piano2Oct}");
                streamWriter.WriteLine($"D_MID_2SP_BorderOctave\tEQU\t{borderOct}");
                streamWriter.WriteLine($"D_MID_2SP_BorderPitch\tEQU\t{borderPitch}");
            }

            streamWriter.Close();
        }
    }
}
