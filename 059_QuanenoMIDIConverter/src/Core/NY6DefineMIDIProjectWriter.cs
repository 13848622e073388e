/*
 * Generates the two NY6 project files, MIDI_Project.dat and MIDI_Project.h, from a conversion
 * result and config. Song-dependent content is written only when the result is an M6XFileResult.
 * Other result types still get the instrument-table include in the .dat file and the fixed
 * event-size equates in the .h file. Each method opens, fills and closes its own stream, so the
 * two can be called in either order.
 */
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
  internal class NY6DefineMIDIProjectWriter : IMIDIProjectWriter<NY6QMidiConfig>
  {
    /// <summary>
    /// The label MIDI_n built in the first loop must match the label L_MIDI_n written in the second
    /// loop. Both use the position in MidiFileInfo, so the address table and the song blocks stay
    /// in step.
    /// </summary>
    public void WriteMIDI_Project(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, NY6QMidiConfig config)
    {
      M6XFileResult m6XfileResult = result as M6XFileResult;
      StreamWriter streamWriter = new StreamWriter(otputStreamProvider.Open("MIDI_Project.dat"));
      if (m6XfileResult != null)
      {
        int count = m6XfileResult.ConvertedMidiInfo.MidiFileInfo.Count;
        IList<IMidiInfoResult> midiFileInfo = m6XfileResult.ConvertedMidiInfo.MidiFileInfo;
        streamWriter.WriteLine("T_MID_AddrByIdx: ");
        streamWriter.WriteLine("IF (MID_PlayByIdx == ON)");
        // Each song gets three DW entries (low, mid and high part of its label address), so song
        // n's entry starts at offset 3n in T_MID_AddrByIdx.
        for (int index = 0; index < count; ++index)
        {
          string midiLabel = string.Format("MIDI_{0}", (object) index);
          streamWriter.WriteLine("\tDW\t(Low L_" + midiLabel + ")");
          streamWriter.WriteLine("\tDW\t(Mid L_" + midiLabel + ")");
          streamWriter.WriteLine("\tDW\t(High L_" + midiLabel + ")");
        }
        streamWriter.WriteLine("ENDIF");
        streamWriter.WriteLine();
        int songIndex = 0;
        foreach (IMidiInfoResult midiInfoResult in (IEnumerable<IMidiInfoResult>) midiFileInfo)
        {
          string filenanme = Services.RegenFileName(Path.GetFileNameWithoutExtension(midiInfoResult.FilePath));
          streamWriter.WriteLine(string.Format("L_MIDI_{0}:", (object) songIndex));
          // With encryption on, the song binary is pulled in with #includata, otherwise with
          // #include; both paths sit under MIDI_lib and use the name rebuilt by
          // Services.RegenFileName with the binary file extension.
          streamWriter.WriteLine(config.IsEncrypt ? "\t#includata\t\"MIDI_lib\\" + IOUtils.CombineExtension(filenanme, FileType.BinaryFile) + "\"" : "\t#include\t\"MIDI_lib\\" + IOUtils.CombineExtension(filenanme, FileType.BinaryFile) + "\"");
          streamWriter.WriteLine("IF (MID_Repeat == ON)");
          streamWriter.WriteLine("\tDW\tLow(L_MIDI_{0}), Mid(L_MIDI_{0}), High(L_MIDI_{0})", (object) songIndex);
          streamWriter.WriteLine("ENDIF");
          ++songIndex;
        }
      }
      streamWriter.WriteLine();
      // Written whether or not the result was an M6XFileResult.
      streamWriter.WriteLine("L_Ins_table:");
      streamWriter.WriteLine("#include\t\"instable.dat\"");
      streamWriter.Close();
    }

    /// <summary>
    /// Writes assembler EQU constants; the feature flags are 0/1 values derived from what the
    /// converted songs actually used.
    /// </summary>
    public void WriteMIDI_Define(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, NY6QMidiConfig config)
    {
      M6XFileResult m6XfileResult = result as M6XFileResult;
      StreamWriter streamWriter = new StreamWriter(otputStreamProvider.Open("MIDI_Project.h"));
      if (m6XfileResult != null)
      {
        int count = m6XfileResult.ConvertedMidiInfo.MidiFileInfo.Count;
        IConvertedMidiInfo convertedMidiInfo = m6XfileResult.ConvertedMidiInfo;
        // Only a TimeBase of exactly 0.128 maps to 128; any other value, such as 0.256 or 0.1,
        // emits 256.
        streamWriter.WriteLine(string.Format("MID_BaseTime\tEQU\t{0}", (object) (config.TimeBase == 0.128 ? 128 : 256)));
        streamWriter.WriteLine(string.Format("MID_DrumUse\tEQU\t{0}", convertedMidiInfo.UsedDrum ? (object) 1 : (object) 0));
        streamWriter.WriteLine(string.Format("MID_Marker\tEQU\t{0}", convertedMidiInfo.UsedMarkerCount != 0 ? (object) 1 : (object) 0));
        streamWriter.WriteLine(string.Format("MID_PitchBend\tEQU\t{0}", convertedMidiInfo.UsedPitchbend ? (object) 1 : (object) 0));
        // Extended pitch-bend support is turned on whenever the bend range is non-zero, and the
        // range itself follows on the next line.
        streamWriter.WriteLine(string.Format("MID_ExtendPh\tEQU\t{0}", convertedMidiInfo.PitchBendRange == 0 ? (object) 0 : (object) 1));
        streamWriter.WriteLine(string.Format("MID_ExtendPhNum\tEQU\t{0}", (object) convertedMidiInfo.PitchBendRange));
        streamWriter.WriteLine(string.Format("MID_DynAlloc\tEQU\t{0}", config.DynamicAllocation ? (object) 1 : (object) 0));
        streamWriter.WriteLine(string.Format("D_MID_Channel\tEQU\t{0}", (object) convertedMidiInfo.RealUsedMaxMidiChannel));
        streamWriter.WriteLine(string.Format("D_MID_TabSize\tEQU\t{0}", (object) 12));
        streamWriter.WriteLine(string.Format("D_MID_Num\tEQU\t{0}", (object) count));
        streamWriter.WriteLine(string.Format("D_MID_DeltaTime\tEQU\t{0}", (object) 5120));
        streamWriter.WriteLine(string.Format("D_MID_EnvTime\tEQU\t{0}", (object) 5120));
        streamWriter.WriteLine(string.Format("D_MID_InstNum\tEQU\t{0}", (object) convertedMidiInfo.InstrumentDict.Count));
        streamWriter.WriteLine(string.Format("D_MID_DrumNum\tEQU\t{0}", (object) convertedMidiInfo.DrumNumberList.Count));
        // The overlap mask is printed as a 10-digit binary literal, so 5 gives b'0000000101'.
        // PadLeft never truncates, so a value needing more than 10 bits prints all its digits.
        string overlapBits = Convert.ToString(convertedMidiInfo.NoteSnOverlapDefine, 2).PadLeft(10, '0');
        streamWriter.WriteLine("D_MID_SNumOverlapCH\tEQU\tb'" + overlapBits + "'");
      }
      // The event-size table depends on the target. SPI flash uses sizes 3 and 4 for events 0 and
      // 7, against 2 and 3 otherwise. With code-size optimization and no SPI flash, the version is
      // 201 and event 1 shrinks to 1. Events 9 to F are 2 in every case.
      int eventSize9;
      if (config.IsSPIFlash)
      {
        streamWriter.WriteLine(string.Format("D_MID_Version\tEQU\t{0}", (object) 100));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize0\tEQU\t{0}", (object) 3));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize1\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize2\tEQU\t{0}", (object) 1));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize3\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize4\tEQU\t{0}", (object) 1));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize5\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize6\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize7\tEQU\t{0}", (object) 4));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize8\tEQU\t{0}", (object) 2));
        eventSize9 = 2;
      }
      else
      {
        streamWriter.WriteLine(config.CodeSizeOptimization ? string.Format("D_MID_Version\tEQU\t{0}", (object) 201) : string.Format("D_MID_Version\tEQU\t{0}", (object) 100));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize0\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(config.CodeSizeOptimization ? string.Format("D_MID_EvtSize1\tEQU\t{0}", (object) 1) : string.Format("D_MID_EvtSize1\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize2\tEQU\t{0}", (object) 1));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize3\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize4\tEQU\t{0}", (object) 1));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize5\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize6\tEQU\t{0}", (object) 2));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize7\tEQU\t{0}", (object) 3));
        streamWriter.WriteLine(string.Format("D_MID_EvtSize8\tEQU\t{0}", (object) 2));
        eventSize9 = 2;
      }
      streamWriter.WriteLine(string.Format("D_MID_EvtSize9\tEQU\t{0}", (object) eventSize9));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeA\tEQU\t{0}", (object) 2));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeB\tEQU\t{0}", (object) 2));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeC\tEQU\t{0}", (object) 2));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeD\tEQU\t{0}", (object) 2));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeE\tEQU\t{0}", (object) 2));
      streamWriter.WriteLine(string.Format("D_MID_EvtSizeF\tEQU\t{0}", (object) 2));
      streamWriter.Close();
    }
  }
}
