/*
 * Writes two assembler text files into the target folder from a conversion result.
 * MIDI_Project.dat holds an address table and one labelled include per converted MIDI.
 * MIDI_Project.h holds EQU constants taken from the aggregated info and the conversion settings.
 * Both use the same file order and count from MidiParserInfo.
 */
using System;
using System.Linq;
using System.IO;

namespace Quaneno.MIDIConverter
{
	/// <summary>
	/// MIDI_Project.datとMIDI_Project.hを書き生成するなどの静的クラス
	/// </summary>
	public static class NY6DefineMIDIProjectWriter
	{
		/// <summary>
		/// MIDI_Project.datを作成する
		/// </summary>
		public static void WriteMIDI_Project(IMd3FileConvertToM7XFileResult result, string targetFolder)
		{
			// The path is built with a backslash separator, and an existing file is overwritten.
			var writer = new StreamWriter(targetFolder + @"\MIDI_Project.dat");

			int midi_num = result.ConvertedM6XInfo.MidiParserInfo.Count();
			var midiMetaInfoList = result.ConvertedM6XInfo.MidiParserInfo;

			writer.WriteLine("T_MID_AddrByIdx: ");
			writer.WriteLine("IF (MID_PlayByIdx == ON)");
			// Emits three DW words (low, middle and high parts of the label address) per file, so
			// two files give six lines that point at L_MIDI_0 and L_MIDI_1.
			for (int i = 0; i < midi_num; i++)
			{
				string midi_name = "MIDI_" + i;
				writer.WriteLine("\tDW\t(Low L_{0})", midi_name);
				writer.WriteLine("\tDW\t(Mid L_{0})", midi_name);
				writer.WriteLine("\tDW\t(High L_{0})", midi_name);
			}
			writer.WriteLine("ENDIF");
			writer.WriteLine();

			int k = 0;
			// Labels are numbered in the same order as the table above, so table index i refers to
			// label L_MIDI_i.
			foreach (MidiParser item in midiMetaInfoList)
			{
				string fileName = AssemblerDefect.RegenFileName(Path.GetFileNameWithoutExtension(item.FilePath));

				writer.WriteLine("L_MIDI_" + k + ":");
				// The conversion settings decide the directive: #includata when encryption is on,
				// #include otherwise.
				if (ConversionSettings.IsEncrypt)
				{
					writer.WriteLine("\t#includata\t\"MIDI_lib\\" + fileName + ".m6x\"");
				}
				else
				{
					writer.WriteLine("\t#include\t\"MIDI_lib\\" + fileName + ".m6x\"");
				}
				writer.WriteLine("IF (MID_Repeat == ON)");
				writer.WriteLine("\tDW\tLow(L_MIDI_{0}), Mid(L_MIDI_{0}), High(L_MIDI_{0})", k);
				writer.WriteLine("ENDIF");

				k++;
			}
			writer.WriteLine();

			writer.WriteLine("L_Ins_table:");
			writer.WriteLine("#include\t\"instable.dat\"");

			writer.Close();
		}

		/// <summary>
		/// MIDI_Project.hを作成する
		/// </summary>
		public static void WriteMIDI_Define(IMd3FileConvertToM7XFileResult result, string targetFolder)
		{
			var writer = new StreamWriter(targetFolder + @"\MIDI_Project.h");

			int midi_num = result.ConvertedM6XInfo.MidiParserInfo.Count();
			NY6ConvertedMidiInfo convertedM6XInfo = result.ConvertedM6XInfo;

			// Writes 128 only when TimeBase is exactly 0.128 under double comparison; any other
			// value writes 256.
			writer.WriteLine("MID_BaseTime\tEQU\t{0}", (ConversionSettings.TimeBase == 0.128) ? 128 : 256);
			writer.WriteLine("MID_DrumUse\tEQU\t{0}", convertedM6XInfo.UsedDrum ? 1 : 0);
			// Written as a flag, 1 if any file had a marker, not as the count.
			writer.WriteLine("MID_Marker\tEQU\t{0}", (convertedM6XInfo.UsedMarkerCount == 0) ? 0 : 1);
			writer.WriteLine("MID_PitchBend\tEQU\t{0}", convertedM6XInfo.UsedPitchbend ? 1 : 0);
			writer.WriteLine("MID_ExtendPh\tEQU\t{0}", 0);
			writer.WriteLine("MID_ExtendPhNum\tEQU\t{0}", 0);
			// The highest channel used in any file, or -1 when there were no files.
			writer.WriteLine("D_MID_Channel\tEQU\t{0}", convertedM6XInfo.RealUsedMaxMIDIChannel);
			writer.WriteLine("D_MID_TabSize\tEQU\t{0}", 12);
			writer.WriteLine("D_MID_Num\tEQU\t{0}", midi_num);
			writer.WriteLine("D_MID_DeltaTime\tEQU\t{0}", 5120);
			writer.WriteLine("D_MID_EnvTime\tEQU\t{0}", 5120);
			writer.WriteLine("D_MID_InstNum\tEQU\t{0}", convertedM6XInfo.InstrumentNumberList.Count);
			writer.WriteLine("D_MID_DrumNum\tEQU\t{0}", convertedM6XInfo.DrumNumberList.Count);

			// The sixteen event-size constants are fixed and do not depend on the result.
			writer.WriteLine("D_MID_EvtSize0\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize1\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize2\tEQU\t{0}", 1);
			writer.WriteLine("D_MID_EvtSize3\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize4\tEQU\t{0}", 1);
			writer.WriteLine("D_MID_EvtSize5\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize6\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize7\tEQU\t{0}", 3);
			writer.WriteLine("D_MID_EvtSize8\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSize9\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeA\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeB\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeC\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeD\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeE\tEQU\t{0}", 2);
			writer.WriteLine("D_MID_EvtSizeF\tEQU\t{0}", 2);

			writer.Close();
		}
	}
}
