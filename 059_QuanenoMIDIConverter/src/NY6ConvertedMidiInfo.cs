/*
 * Gathers totals across all converted MIDI files and the patches they use, for writing project
 * headers. The constructor sets defaults first, then builds one MidiParser per file, then takes
 * sums, OR-ed flags and maxima over the files, and finally sorts the used patch ids into drum and
 * instrument lists.
 */
using System;
using System.Collections.Generic;

using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.NY6;
using Quaneno.Util;

namespace Quaneno.MIDIConverter
{
	public class NY6ConvertedMidiInfo
	{
		public NY6ConvertedMidiInfo(IEnumerable<NY6MidiInfoProvider> midiFiles,
									ICollection<IdbFileV2Patch> usedPatches)
		{
			// Must run before the aggregation steps, which compare against the -1 starting values
			// set here.
			InitialPropertyValue();
			MidiParserInfo = new List<MidiParser>();

			// The files are enumerated here and again in GetTotalM6XInfo, so the sequence must be
			// one that can be iterated more than once.
			foreach (NY6MidiInfoProvider mp in midiFiles)
			{
				MidiParserInfo.Add(new MidiParser(mp));
			}

			GetTotalM6XInfo(midiFiles);
			GetTimbreInfo(usedPatches);
		}

		/// <summary>
		/// ファイル別の細かい情報群
		/// </summary>
		public List<MidiParser> MidiParserInfo { get; private set; }

		/// <summary>
		/// 結合されたMidiにおける音色使用数
		/// </summary>
		public int UsedPatchCount { get; private set; }

		/// <summary>
		/// 結合された音符の最高使用チャンネル数
		/// </summary>
		public int UsedChannelCount { get; private set; }

		/// <summary>
		/// マーカーの使用数
		/// </summary>
		public int UsedMarkerCount { get; private set; }

		/// <summary>
		/// ピッチベンドを使用するか否か
		/// </summary>
		public bool UsedPitchbend { get; private set; }

		/// <summary>
		/// ビブラートを使用するか否か
		/// </summary>
		public bool UsedVibrato { get; private set; }

		/// <summary>
		/// ピッチベンドの範囲(半音)
		/// </summary>
		public int PitchBendRange { get; private set; }

		/// <summary>
		/// 使用した最もチャンネルが高い音符データのチャンネル
		/// </summary>
		public int RealUsedMaxMIDIChannel { get; private set; }

		/// <summary>
		/// ドラムパートを使うか
		/// </summary>
		public bool UsedDrum { get; private set; }

		/// <summary>
		/// 使用する楽器リスト
		/// </summary>
		public List<int> InstrumentNumberList { get; private set; }

		/// <summary>
		/// 使用するパーカッションリスト
		/// </summary>
		public List<int> DrumNumberList { get; private set; }

		private void InitialPropertyValue()
		{
			UsedPitchbend = false;
			UsedVibrato = false;
			UsedDrum = false;
			// Starting at -1 lets any file's value, even 0, replace it; with no files the value
			// stays -1.
			UsedChannelCount = -1;
			UsedMarkerCount = 0;
			PitchBendRange = -1;
			RealUsedMaxMIDIChannel = -1;
			InstrumentNumberList = new List<int>();
			DrumNumberList = new List<int>();
		}

		private void GetTotalM6XInfo(IEnumerable<NY6MidiInfoProvider> midiFiles)
		{
			foreach (NY6MidiInfoProvider item in midiFiles)
			{
				// Marker counts are summed over files, the flags are true if any file sets them,
				// and the ranges and channel values take the largest.
				UsedMarkerCount += item.MarkerEvents.Count;

				if (item.HasPitchBendEvent) UsedPitchbend = true;

				if (item.IsDrumUse) UsedDrum = true;

				if (item.MaxUsedPitchBendSemitone > PitchBendRange)
				{
					PitchBendRange = item.MaxUsedPitchBendSemitone;
				}

				if (item.UsedMIDIMaxChannel > RealUsedMaxMIDIChannel)
				{
					RealUsedMaxMIDIChannel = item.UsedMIDIMaxChannel;
				}

				if (item.UsedChannelCount > UsedChannelCount)
				{
					UsedChannelCount = item.UsedChannelCount;
				}
			}
		}

		private void GetTimbreInfo(ICollection<IdbFileV2Patch> usedPatches)
		{
			// The patch count includes both drum and instrument patches.
			UsedPatchCount = usedPatches.Count;

			foreach (IdbFileV2Patch usedPatch in usedPatches)
			{
				if (usedPatch.IsPercussion) DrumNumberList.Add(usedPatch.Id);
				else InstrumentNumberList.Add(usedPatch.Id);
			}

			// Both lists end up in ascending id order.
			DrumNumberList.Sort((x, y) => x.CompareTo(y));
			InstrumentNumberList.Sort((x, y) => x.CompareTo(y));
		}
	}
}
