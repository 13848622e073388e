/*
 * Two NY7 output helpers. RawDataWriter collects printed code as a byte list, can return it packed
 * into 16-bit words, and ignores comments and text. NY7DefineMIDIProjectWriter writes
 * MIDI_Project.dat, an assembly file that indexes and includes each converted MIDI file and the
 * instrument table, and MIDI_Project.h, a header of EQU constants describing the conversion.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    internal class RawDataWriter : IPrintData, IDisposable
    {
        /// <summary>
        /// Built anew on each read from the bytes gathered so far. Pairs of bytes are copied into
        /// words in machine byte order, and an odd last byte fills a word whose other byte is 0.
        /// Example: bytes 01 02 03 give two words, which on a little-endian machine are 0x0201 and
        /// 0x0003.
        /// </summary>
        internal List<ushort> DataListInWord
        {
            get
            {
                byte[] bytes = DataListInByte.ToArray();
                // Ceiling rounds an odd count up: 3 bytes need 1.5 words, so 2 are allocated.
                ushort[] ushortBytes = new ushort[Convert.ToInt32(Math.Ceiling(bytes.Length / 2.0))];
                Buffer.BlockCopy(bytes, 0, ushortBytes, 0, bytes.Length);
                return ushortBytes.ToList();           
            }
        }

        internal List<byte> DataListInByte
        {
            get;
            private set;
        }

        internal RawDataWriter()
        {
            DataListInByte = new List<byte>();
        }

        /// <summary>
        /// Bytes are appended in the order given.
        /// </summary>
        public void PrintCode(params byte[] codes)
        => codes.ToList().ForEach(x => DataListInByte.Add(x));

        /// <summary>
        /// Each word becomes two bytes in machine byte order, the reverse of DataListInWord, so
        /// words written here read back unchanged.
        /// </summary>
        public void PrintCode(params ushort[] codes)
        {
            byte[] bytes = new byte[codes.Length * 2];
            Buffer.BlockCopy(codes, 0, bytes, 0, bytes.Length);
            DataListInByte.AddRange(bytes);
        }

        /// <summary>
        /// Only code data is kept; comment, separator and text calls leave the byte list as it is.
        /// </summary>
        public void PrintComment(string comment, bool newLine)
        {
            // Do Nothing
        }

        public void PrintSeparator()
        {
            // Do Nothing
        }

        public void PrintText(string comment)
        {
            // Do Nothing
        }

        public void Dispose()
        {
            // Do Nothing
        }
    }

    internal class NY7DefineMIDIProjectWriter : IMIDIProjectWriter<NY7QMidiConfig>
    {
        public void WriteMIDI_Project(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, NY7QMidiConfig config)
        {
            // When result is not an M7XFileResult, the file still gets the instrument-table
            // include but no MIDI entries.
            M7XFileResult midiResult = result as M7XFileResult;
            System.IO.StreamWriter writer = new System.IO.StreamWriter(otputStreamProvider.Open("MIDI_Project.dat"));
            if (midiResult != null)
            {
                System.Collections.Generic.List<Quaneno.Audio.Midi.IMidiInfoResult> midiFileInfoList = midiResult.ConvertedMidiInfo.MidiFileInfo;
                writer.WriteLine("T_MID_AddrByIdx: ");
                writer.WriteLine("IF (MID_PlayByIdx == ON)");
                // Each MIDI file gets two DW words built from parts of its label address, guarded
                // by MID_PlayByIdx.
                for (int i = 0; i < midiResult.ConvertedMidiInfo.MidiFileInfo.Count; i++)
                {
                    string name = string.Format("MIDI_{0}", i);
                    writer.WriteLine("\tDW\t(Mid0 L_{0} << 8) | (Low L_{0})", name);
                    writer.WriteLine("\tDW\t(High L_{0} << 4) | (Mid1 L_{0})", name);
                }
				writer.WriteLine("ENDIF");

                writer.WriteLine();


                // Counting from 0 over the same list keeps each L_MIDI_n label matched to the
                // MIDI_n entry in the address table above.
                int midiCount = 0;
                foreach (Quaneno.Audio.Midi.IMidiInfoResult item in midiFileInfoList)
                {
                    // The include path uses the regenerated name of the MIDI source file with the
                    // NY7Data extension, under MIDI_lib.
                    string fileName = Utils.Services.RegenFileName(System.IO.Path.GetFileNameWithoutExtension(item.FilePath));
                    writer.WriteLine(string.Format("L_MIDI_{0}:", midiCount++));
                    // Encrypted output uses #includata instead of #include.
                    writer.WriteLine(config.IsEncrypt ? "\t#includata\t\"MIDI_lib\\" + fileName.CombineExtension(Quaneno.Core.FileType.NY7Data) + "\"" : "\t#include\t\"MIDI_lib\\" + fileName.CombineExtension(Quaneno.Core.FileType.NY7Data) + "\"");
                }
            }

            writer.WriteLine();
            writer.WriteLine("L_Ins_table:");
            writer.WriteLine("#include\t\"instable.dat\"");
            writer.Close();
        }

        public void WriteMIDI_Define(IMidiConvertFullResult result, IOutputStreamProvider otputStreamProvider, NY7QMidiConfig config)
        {
            M7XFileResult midiResult = result as M7XFileResult;
            // Without an M7XFileResult, no header file is opened at all.
            if (midiResult == null)
            {
                return;
            }

            System.IO.StreamWriter writer = new System.IO.StreamWriter(otputStreamProvider.Open("MIDI_Project.h"));
            System.Collections.Generic.List<Quaneno.Audio.Midi.IMidiInfoResult> midiFileInfoList = midiResult.ConvertedMidiInfo.MidiFileInfo;
            IConvertedMidiInfo convertedMidiInfo = midiResult.ConvertedMidiInfo;

            writer.WriteLine(string.Format("MID_DynAlloc\tEQU\t{0}", config.DynamicAllocation ? 1 : 0));
            // Only an exact TimeBase of 0.128 gives 128; any other value gives 256.
            writer.WriteLine(string.Format("MID_BaseTime\tEQU\t{0}", config.TimeBase == 0.128 ? 128 : 256));
            writer.WriteLine(string.Format("MID_DrumUse\tEQU\t{0}", convertedMidiInfo.UsedDrum ? 1 : 0));
            // Any marker at all makes MID_Event 1.
            writer.WriteLine(string.Format("MID_Event\tEQU\t{0}", convertedMidiInfo.UsedMarkerCount == 0 ? 0 : 1));
            writer.WriteLine(string.Format("MID_PitchBend\tEQU\t{0}", convertedMidiInfo.UsedPitchbend ? 1 : 0));
            writer.WriteLine(string.Format("MID_Vibrato\tEQU\t{0}", config.VibratoSemitone == 0 ? 0 : 1));

            writer.WriteLine(string.Format("D_MID_PitchBendRg\tEQU\t{0}", convertedMidiInfo.PitchBendRange));
            writer.WriteLine(string.Format("D_MID_VibratoRg\tEQU\t{0}", config.VibratoSemitone));
            writer.WriteLine(string.Format("D_MID_VibratoSize\tEQU\t{0}", 2));
            writer.WriteLine(string.Format("D_MID_DecCh\tEQU\t{0}", convertedMidiInfo.RealUsedMaxMidiChannel));
            writer.WriteLine(string.Format("D_MID_TabSize\tEQU\t{0}", 12));
            writer.WriteLine(string.Format("D_MID_Num\tEQU\t{0}", midiResult.ConvertedMidiInfo.MidiFileInfo.Count));
            // The envelope service time is scaled by 1000, so 0.5 becomes 500.
            writer.WriteLine(string.Format("D_MID_EnvTime\tEQU\t{0}", config.EnvelopeServiceTime * 1000));
            writer.WriteLine(string.Format("D_MID_InstNum\tEQU\t{0}", convertedMidiInfo.InstrumentDict.Count));
            writer.WriteLine(string.Format("D_MID_DrumNum\tEQU\t{0}", convertedMidiInfo.DrumNumberList.Count));

            writer.WriteLine(string.Format("MIDI_MaxCh\tEQU\t{0}", convertedMidiInfo.UsedChannelCount));
            int loopCount = 0;
            foreach (Quaneno.Audio.Midi.IMidiInfoResult item in midiFileInfoList)
            {
                int channelCount = item.UsedChannelCount;
                // Each file's channel count is capped at 8: 10 used channels are written as 8, and
                // 5 as 5.
                writer.WriteLine(string.Format("MIDI{0}_MaxCh\tEQU\t{1}", loopCount++, channelCount > 8 ? 8 : channelCount));
            }

            // Format V1 adds the event size table and V2 the default velocity and version
            // constants; any other version gets neither.
            if (config.MidiFormatVersion == MidiFormatVersion.V1)
            {
                writer.WriteLine(string.Format("D_MID_EvtSize0\tEQU\t{0}", 4));
                writer.WriteLine(string.Format("D_MID_EvtSize1\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSize2\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSize3\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSize4\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSize5\tEQU\t{0}", 3));
                writer.WriteLine(string.Format("D_MID_EvtSize6\tEQU\t{0}", 3));
                writer.WriteLine(string.Format("D_MID_EvtSize7\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSize8\tEQU\t{0}", 3));
                writer.WriteLine(string.Format("D_MID_EvtSize9\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeA\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeB\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeC\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeD\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeE\tEQU\t{0}", 2));
                writer.WriteLine(string.Format("D_MID_EvtSizeF\tEQU\t{0}", 2));
            }
            if (config.MidiFormatVersion == MidiFormatVersion.V2)
            {
                writer.WriteLine(string.Format("MID_DefVelocity\tEQU\t{0}", 0));
                writer.WriteLine(string.Format("D_MID_DefVelocity\tEQU\t{0}", 127));
                writer.WriteLine(string.Format("D_MID_Version\tEQU\t{0}", 200));
            }

            writer.Close();
        }
    }
}
