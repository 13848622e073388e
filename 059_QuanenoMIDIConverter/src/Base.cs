/*
 * Base class for converters that turn MIDI event data and an IDB instrument file into firmware
 * event streams, with time measured in 5.12 ms firmware frames. Subclasses supply Convert, the
 * initial-event insertion and the end-code step. The base supplies the timing math, which reads
 * tempo events from GetMidiEventsInfo, so that field must be assigned before any timing call.
 * UpdateTimeLine calls SeparateTempoChange once per event and carries the fractional frame
 * remainder in a shared TimeLine between calls. Idb2Verify and AdditionalEndCodeTime inspect the
 * IDB patches, and ConvertHelp does the patch lookup and the bar/beat positions for warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Util;

namespace Quaneno.MIDIConverter
{
	internal abstract class absConvertMidiEventData
	{
		#region field
		//ファームウェアの時間分解能　5.12ms
		protected const double FirmwareTimeBase = 5.12;

		protected IdbFileV2Format IDBFile;
		/// <summary>
		/// Holds its own copy of the providers passed to the constructor, so later changes to the
		/// caller's sequence do not reach it.
		/// </summary>
		protected readonly List<MidiInfoProvider> Md3MidiFiles = new List<MidiInfoProvider>();

		/// <summary>
		/// Supplies the tempo events, tick resolution, converted events and over-limit notes that
		/// the timing and end-code methods read; it is null until a subclass assigns it, so those
		/// methods must not run before then.
		/// </summary>
		internal MidiInfoProvider GetMidiEventsInfo;
		internal TimeLine TimeLine;
		internal int LastPercussionNumber;
		#endregion


		#region constructor
		protected absConvertMidiEventData(IEnumerable<MidiInfoProvider> midiFiles,
										  IdbFileV2Format idbFile)
		{
			PatchTable = new PatchTableCollection();
			ErrorHandler = new ErrorHandler();

			// AddRange enumerates the sequence once and throws if it is null.
			Md3MidiFiles.AddRange(midiFiles);
			IDBFile = idbFile;
		}
		#endregion


		#region Property
		/// <summary>
		/// エラーハンドリングするリストを取得する
		/// </summary>
		protected internal ErrorHandler ErrorHandler { get; private set; }

		/// <summary>
		/// IDBファイルを取得する
		/// </summary>
		internal IdbFileV2Format IdbFile
		{
			get { return IDBFile; }
		}

		/// <summary>
		/// MIDIのパッチチェンジで読み込んだIDBファイルをパッチ番号などで情報を保存したテーブルを取得する
		/// </summary>
		internal PatchTableCollection PatchTable { get; private set; }
		#endregion


		#region method
		/// <summary>
		/// パッチを変換する
		/// </summary>
		/// <returns>MID時点でデータを変換し、M7Xファイルの内容を保持したDataOutputStreamにして返却する</returns>
		public abstract Md3FileConvertToM7XFileResult Convert();

		/// <summary>
		/// 音色切り替え等の初期化イベントを挿入する
		/// </summary>
		protected abstract void InsertInitialEvent();

		/// <summary>
		/// 終端コードを挿入する
		/// </summary>
		protected abstract void AppendEndCodeEvent(long lastEventTime);

		/// <summary>
		/// Converts ticks to firmware frames: seconds per quarter note (60 / BPM) divided by ticks
		/// per quarter gives seconds per tick, then ×1000 gives ms and ÷5.12 gives frames; for
		/// example 24 ticks at 120 BPM with 96 ticks per quarter is 125 ms, about 24.41 frames.
		/// </summary>
		private double CalculateRealTimeForTimeBase(long tick, double tempo)
		{
			return 60 / tempo / GetMidiEventsInfo.DeltaTicksPerQuarterNote * tick * 1000 / FirmwareTimeBase;
		}

		/// <summary>
		/// Returns the fractional part by truncating toward zero, e.g. 24.41 gives 0.41.
		/// </summary>
		private static double GetRemainTime(double time)
		{
			return time - (int)time;
		}

		//イベント時間以前の最終テンポイベントを返却する
		private TempoEvent FindTempoEvent(long eventAbsoluteTime)
		{
			TempoEvent foundTempoEvent = null;
			foreach (TempoEvent t in GetMidiEventsInfo.TempoEvents)
			{
				// Keeps the last event at or before the time, so this assumes TempoEvents is in
				// ascending time order; of two events on the same tick, the later one in the list
				// wins.
				if (eventAbsoluteTime >= t.AbsoluteTime) foundTempoEvent = t;
			}
			// A time before the first tempo event falls back to the first one; an empty tempo list
			// makes First throw.
			return foundTempoEvent ?? GetMidiEventsInfo.TempoEvents.First();
		}

		/// <summary>
		/// 開始から現在のイベントまでのテンポを確定するため分割する
		/// </summary>
		/// <returns>リアルタイムでのイベント遅延（ms）</returns>
		internal double SeparateTempoChange(long previousStartTime, long currentStartTime)
		{
			var separateTempos = new List<TempoEvent>();
			//前回イベントまでのテンポ
			var firstSeparate = new TempoEvent(FindTempoEvent(previousStartTime).MicrosecondsPerQuarterNote, previousStartTime);
			separateTempos.Add(firstSeparate);

			//前回から現在までのテンポセパレート
			foreach (TempoEvent t in GetMidiEventsInfo.TempoEvents)
			{
				long ticks = t.AbsoluteTime;
				// The bounds are strict because a change exactly at previousStartTime is already
				// picked up by FindTempoEvent, and a change at currentStartTime only affects later
				// spans.
				if (ticks > previousStartTime &&
					ticks < currentStartTime)
				{
					separateTempos.Add(t);
				}
			}

			//現在までのテンポ
			var lastSeparate = new TempoEvent(FindTempoEvent(currentStartTime).MicrosecondsPerQuarterNote, currentStartTime);
			separateTempos.Add(lastSeparate);

			double realTime = 0;
			// The final boundary only closes the last piece and its tempo is never used; equal
			// start and end times give 0.
			for (int i = 0; i < separateTempos.Count - 1; i++)
			{
				long durationTick = separateTempos[i + 1].AbsoluteTime - separateTempos[i].AbsoluteTime;
				realTime += CalculateRealTimeForTimeBase(durationTick, separateTempos[i].Tempo);
			}

			return realTime;
		}

		protected int AdditionalEndCodeTime()
		{
			var lastNoteOffEvents = new List<NoteOnEvent>();
			foreach (MidiEvent t in GetMidiEventsInfo.ConvertedMidiEvents)
			{
				if (t.CommandCode == MidiCommandCode.NoteOn)
				{
					var noteOn = t as NoteOnEvent;
					// Only the notes that end at the song's latest note-off can ring past the end,
					// so only their releases count.
					if (noteOn.OffEvent.AbsoluteTime == GetMidiEventsInfo.MaxNoteOffTime)
					{
						lastNoteOffEvents.Add(noteOn);
					}
				}
			}

			int additionalTime = 0;
			foreach (NoteOnEvent t in lastNoteOffEvents)
			{
				// Only a NoteOnEventSet carries the patch change needed to find the instrument;
				// plain note-ons are skipped.
				var noteSet = t as NoteOnEventSet;
				if (noteSet != null)
				{
					PatchContent patch = ConvertHelp.FindUsedPatch(noteSet.PatchChangeEvent.Patch,
																   noteSet,
																   IDBFile);
					if (patch != null)
					{
						if (patch.PatchBase.ReleaseSectionRange != null)
						{
							double releaseStartTime = patch.PatchBase.SynthesizedAmplitudePoints[patch.PatchBase.ReleaseSectionRange.StartIndex].Time;
							double releaseEndTime = patch.PatchBase.SynthesizedAmplitudePoints[patch.PatchBase.ReleaseSectionRange.EndIndex].Time;
							// Release length is the time between the amplitude points at the
							// release range's start and end indexes, truncated to whole ms; the
							// longest one wins.
							int releaseDur = (int)(releaseEndTime - releaseStartTime);

							if (releaseDur > additionalTime)
							{
								additionalTime = releaseDur;
							}
						}
					}
				}
			}

			//リリースタイム(ms)からフレーム数に変換
			if (additionalTime != 0)
			{
				// Converts ms to frames with truncation, e.g. a 300 ms release gives 300 / 5.12 =
				// 58.59, so 58 frames.
				return (int)(additionalTime / FirmwareTimeBase);
			}

			//未使用パッチのみの場合のデフォルト
			return 97;
		}

		internal TimeLine UpdateTimeLine(TimeLine timeLine, long eventAbsoluteTime)
		{
			// Adds the fraction carried from the previous event before taking the new fraction, so
			// sub-frame remainders add up across events instead of being lost; e.g. 24.41 carries
			// 0.41, and a following 10.30 becomes 10.71. DeltaTime still includes the fraction.
			timeLine.DeltaTime = SeparateTempoChange(timeLine.LastEventTime, eventAbsoluteTime) + timeLine.RemainTime;
			timeLine.RemainTime = GetRemainTime(timeLine.DeltaTime);
			// The timeline is changed in place, and the same instance is returned.
			timeLine.LastEventTime = eventAbsoluteTime;

			return timeLine;
		}

		/// <summary>
		/// 必要なリリースのデータがIDBファイル内に存在しているかなどのバリデーションを行なう
		/// </summary>
		protected bool Idb2Verify(IdbFileV2Format idb2,
								  ref Md3FileConvertToM7XFileResult errorMessage)
		{
			bool isOk = true;
			// Checks every patch instead of stopping at the first failure, so every missing
			// release section is reported in one pass.
			foreach (IdbFileV2Patch pc in idb2.GeneralPatches)
			{
				foreach (PatchContent pb in pc.SubPatches)
				{
					// Head/tail wave mode is the one case that may lack a release section.
					if ((pb.PatchBase.ReleaseSectionRange == null) &&
						(pb.PatchBase.UsedWaveMode != PatchBase.SourceWaveMode.HeadTail))
					{
						var error = new Md3ConverterError("The release section of instrument have to be set in advance : Patch_" + pc.Id + " : " + pb.PatchBase.WaveSourceFileName, false);
						errorMessage.Errors.Add(error);
						isOk = false;
					}

					if (pb.PatchBase.HasVibrato)
					{
						// Vibrato depth in semitones is rounded up, e.g. a VibratoRange of 70 with
						// a SemitoneScale of 64 gives ceil(140 / 64) = 3.
						int vibratoSemitone = (int)Math.Ceiling((double)(pb.PatchBase.VibratoRange * 2) / ConversionSettings.SemitoneScale);
						if (vibratoSemitone > ConversionSettings.VibratoSemitone)
						{
							// Changes a shared static setting that only ever grows, so the largest
							// depth from any patch verified so far stays in effect for later
							// conversions.
							ConversionSettings.VibratoSemitone = vibratoSemitone;
						}
					}
				}
			}

			foreach (IdbFileV2Patch percussionPatch in idb2.PercussionPatches)
			{
				if ((percussionPatch.Content.PatchBase.ReleaseSectionRange == null) &&
					(percussionPatch.Content.PatchBase.UsedWaveMode != PatchBase.SourceWaveMode.HeadTail))
				{
					var error = new Md3ConverterError("The release section of pecussion have to be set in advance : " + "Patch_" + percussionPatch.Id, false);
					errorMessage.Errors.Add(error);
					isOk = false;
				}
			}

			return isOk;
		}

		protected void AddWarningOutOfMaxMidiChannel(MidiInfoProvider midiFile, int limitedChannelCount)
		{
			// Adds one warning, number 4, for each note recorded on a channel above the limit,
			// located by channel, bar, beat and clock in the given file.
			foreach (KeyValuePair<long, NoteEvent> item in GetMidiEventsInfo.OverMaxChannelNote)
			{

				ErrorHandler.AddError(4,
									   midiFile.Name + ".mid",
									   string.Format(MidiWarningMessageEnum.Warning004.GetDescription(),
													 limitedChannelCount),
									   true,
									   ConvertHelp.CalculateMidiLocation(midiFile.TimeSignatures,
																		 midiFile.DeltaTicksPerQuarterNote,
																		 item.Value.Channel,
																		 item.Value.AbsoluteTime));
			}
		}
		#endregion
	}

	internal class TimeLine
	{
		/// <summary>
		/// Frames since the previous event, fraction included.
		/// </summary>
		public double DeltaTime;
		/// <summary>
		/// Fractional frame carried into the next event's delta.
		/// </summary>
		public double RemainTime;
		/// <summary>
		/// Absolute MIDI tick of the previous event, where the next tempo-split span starts.
		/// </summary>
		public long LastEventTime;
	}
}
