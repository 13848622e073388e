/*
 * Loads a MIDI file and collects what a converter needs from it: patch changes, tempo, markers,
 * time signatures, pitch-bend ranges and polyphony. The constructor loads the file and runs the
 * patch, pitch-wheel and time-signature scans. Derived classes fill ConvertedMidiEvents and then
 * call the protected helpers to cap polyphony, lengthen percussion notes and trim trailing events.
 * The same lists are shared between the scans and the derived classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter
{
	public class MidiInfoProvider
	{
		/// <summary>
		/// Loaded with strict checking off; a format 0 file is re-laid out as format 1 before any
		/// scan reads it.
		/// </summary>
		protected MidiFile ConvertMidiFile;
		protected List<TempoEvent> TempoEventList;
		/// <summary>
		/// Latest note-off tick seen by RemoveEventAfterMaxNoteOff; it only ever grows, so repeated
		/// calls keep the earlier maximum.
		/// </summary>
		private long _maxNoteOffTime;

		protected MidiInfoProvider(string midiFile)
		{
			// Must run first, because it creates every list and loads the file that the scans
			// read.
			InitialPropertyValue(midiFile);

			GetInstrumentsPatchEvent();
			GetPitchWheelRange();
			VisitTimeSignatrue();
		}

		public string Name
		{
			get { return Path.GetFileNameWithoutExtension(MidiFilePath); }
		}

		public string MidiFilePath { get; private set; }
		public List<TempoEvent> TempoEvents
		{
			get
			{
				// When the file has no tempo event, 500000 microseconds per quarter note (the MIDI
				// default) is added to the stored list on the first read, and it stays there.
				if (TempoEventList.Count == 0)
				{
					TempoEventList.Add(new TempoEvent(500000, 0));
				}
				return TempoEventList;
			}
		}
		public List<TextEvent> MarkerEvents { get; private set; }
		public List<PatchChangeEvent> PatchChangeEvents { get; private set; }
		public List<int> PercussionPatchList { get; private set; }
		public List<MidiEvent> ConvertedMidiEvents { get; private set; }
		public Dictionary<long, NoteEvent> OverMaxChannelNote { get; private set; }
		public TimeSignatureCollection TimeSignatures { get; private set; }
		public List<PitchWheelRangeSetting> PitchWheelRangeSettings { get; private set; }
		public long MaxEndTrackTime { get; protected set; }
		public long LastMidiEventTime { get; protected set; }
		public int DeltaTicksPerQuarterNote
		{
			get { return ConvertMidiFile.DeltaTicksPerQuarterNote; }
		}

		public bool HasPitchBendEvent { get; set; }
		public int MaxUsedPitchBendSemitone { get; private set; }
		public int UsedChannelCount { get; private set; }
		public long MaxChannelCountLocation { get; private set; }
		public long MaxNoteOffTime
		{
			get { return _maxNoteOffTime; }
		}

		public bool IsDrumUse { get; set; }

		/// <summary>
		/// Rebuilt on every read. For each non-percussion patch change, it scans all converted
		/// NoteOnEventSets with the same patch outside the percussion channel. An entry is kept
		/// only if at least one such note exists, and the first patch change for a patch number
		/// wins. Entries are then reinserted in ascending patch order.
		/// </summary>
		public Dictionary<int, MidiUsedPitch> InstrumentPatchList
		{
			get
			{
				Dictionary<int, MidiUsedPitch> usedPitchList = new Dictionary<int, MidiUsedPitch>();
				foreach (PatchChangeEvent e in PatchChangeEvents)
				{
					bool valueFound = false;
					int usedPitchMax = Constants.NY7MaxPitch;
					int usedPitchMin = Constants.NY7MinPitch;

					foreach (MidiEvent t in ConvertedMidiEvents)
					{
						if (t is NoteOnEventSet)
						{
							NoteOnEventSet noteOnEventSet = t as NoteOnEventSet;
							if (noteOnEventSet.PatchChangeEvent.Patch == e.Patch && noteOnEventSet.Channel != Constants.PercussionChannel)
							{
								if (noteOnEventSet.NoteOnEvent.NoteNumber < usedPitchMax)
								{
									usedPitchMax = noteOnEventSet.NoteOnEvent.NoteNumber;
								}

								if (noteOnEventSet.NoteOnEvent.NoteNumber > usedPitchMin)
								{
									usedPitchMin = noteOnEventSet.NoteOnEvent.NoteNumber;
								}

								valueFound = true;
							}
						}
					}
					if (valueFound)
					{
						MidiUsedPitch p = new MidiUsedPitch(usedPitchMax, usedPitchMin);
						if (!usedPitchList.ContainsKey(e.Patch))
						{
							usedPitchList.Add(e.Patch, p);
						}
					}
				}

				usedPitchList =
					usedPitchList.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

				return usedPitchList;
			}
		}

		private void InitialPropertyValue(string midiFile)
		{
			// -1 lets the first polyphony count from OverMaxChannelList replace it, even a count
			// of zero.
			UsedChannelCount = -1;
			MaxEndTrackTime = -1;
			IsDrumUse = false;
			TempoEventList = new List<TempoEvent>();
			MarkerEvents = new List<TextEvent>();
			PatchChangeEvents = new List<PatchChangeEvent>();
			PitchWheelRangeSettings = new List<PitchWheelRangeSetting>();
			TimeSignatures = new TimeSignatureCollection();
			OverMaxChannelNote = new Dictionary<long, NoteEvent>();
			ConvertedMidiEvents = new List<MidiEvent>();
			PercussionPatchList = new List<int>();

			MidiFilePath = midiFile;
			ConvertMidiFile = new MidiFile(midiFile, false);
			if (ConvertMidiFile.FileFormat == 0)
			{
				ConvertMidiFile.Events.MidiFileType = 1;
				ConvertMidiFile.Events.PrepareForExport();
			}
		}

		private void GetInstrumentsPatchEvent()
		{
			// Patch changes come from every track, sorted by tick, with channels that
			// MidiEventHelper.IsPercussionChannel accepts left out.
			int trackCount = ConvertMidiFile.Events.Tracks;
			for (int n = 0; n < trackCount; n++)
			{
				foreach (MidiEvent t in ConvertMidiFile.Events.GetTrackEvents(n))
				{
					MidiCommandCode commandCode = t.CommandCode;
					if (commandCode == MidiCommandCode.PatchChange)
					{
						PatchChangeEvent p = t as PatchChangeEvent;
						if (!MidiEventHelper.IsPercussionChannel(p.Channel))
						{
							PatchChangeEvents.Add(p);
						}
					}
				}
			}
			PatchChangeEvents.Sort(PatchChangeEventComparison);
		}

		private void GetPitchWheelRange()
		{
			int trackCount = ConvertMidiFile.Events.Tracks;
			for (int n = 0; n < trackCount; n++)
			{
				// State is reset per track. int.MaxValue makes the first pitch event on a new tick
				// always count, because its difference from the previous value is huge.
				int prePitchBendValue = int.MaxValue;
				long preAbsoluteTime = -1;
				long maxPitchValue = 4096;
				bool start = false;
				foreach (MidiEvent t in ConvertMidiFile.Events.GetTrackEvents(n))
				{
					MidiCommandCode commandCode = t.CommandCode;
					switch (commandCode)
					{
						case MidiCommandCode.ControlChange:
							ControlChangeEvent ctrl = t as ControlChangeEvent;
							// Either RPN controller arms the next DataEntryCoarse as a semitone
							// range, and that range is clamped to 1..12. The clamped value is
							// written back into the event itself, and it also sets how large a
							// bend step must be to count.
							if ((ctrl.Controller == MidiController.RegisteredParameterNumberFine) || (ctrl.Controller == MidiController.RegisteredParameterNumberCoarse))
							{
								start = true;
							}
							if ((ctrl.Controller == MidiController.DataEntryCoarse) && start)
							{
								if (ctrl.ControllerValue == 0)
								{
									ctrl.ControllerValue = 1;
								}

								if (ctrl.ControllerValue > 12)
								{
									ctrl.ControllerValue = 12;
								}
								PitchWheelRangeSettings.Add(new PitchWheelRangeSetting(ctrl.Channel, ctrl.AbsoluteTime, ctrl.ControllerValue));
								maxPitchValue = ConversionSettings.PitchWheelZeroValue / ctrl.ControllerValue;
								start = false;
							}
							break;
						case MidiCommandCode.PitchWheelChange:
							PitchWheelChangeEvent pitch = t as PitchWheelChangeEvent;
							// A bend counts when it moves at least maxPitchValue/SemitoneScale
							// from the last counted value, or follows a centred value, on a
							// different tick than the last counted one. A bend that returns to
							// centre always counts.
							if (((Math.Abs(pitch.Pitch - prePitchBendValue) >=
							     maxPitchValue/ConversionSettings.SemitoneScale || prePitchBendValue == ConversionSettings.PitchWheelZeroValue) &&
								pitch.AbsoluteTime != preAbsoluteTime) || pitch.Pitch == ConversionSettings.PitchWheelZeroValue)
							{
								prePitchBendValue = pitch.Pitch;
								preAbsoluteTime = pitch.AbsoluteTime;
								HasPitchBendEvent = true;
							}
							break;
					}
				}
			}

			FindMaxUsedPitchBendSemitone();
		}

		protected void FindMaxUsedPitchBendSemitone()
		{
			if (HasPitchBendEvent)
			{
				// With bends present but no range setting, the GM default of 2 semitones is
				// assumed; otherwise the widest range from any channel is used.
				MaxUsedPitchBendSemitone = PitchWheelRangeSettings.Count == 0 ? 
					2 : PitchWheelRangeSettings.Max(x => x.SemitoneNumber);
			}
			else
			{
				MaxUsedPitchBendSemitone = 0;
			}
		}

		private List<IdbFileV2Patch> GetUsedPatch(IdbFileV2Format idbFile)
		{
			List<IdbFileV2Patch> usedPatchList = new List<IdbFileV2Patch>();
			int trackCount = ConvertMidiFile.Tracks;
			// Track 0 is skipped. On percussion channels the patch is the note number of a note-on
			// that has an off event on channel 10. Other events leave patch at -1 before the
			// lookup. A patch is added once per id and percussion flag. When nothing is found,
			// general patch 0 is used.
			for (int n = 1; n < trackCount; n++)
			{
				foreach (MidiEvent midiEvent in ConvertMidiFile.Events.GetTrackEvents(n))
				{
					MidiEvent x = midiEvent;
					bool isPercussion = MidiEventHelper.IsPercussionChannel(x.Channel);
					Instruments instrumentPatch = isPercussion ? idbFile.PercussionPatches : idbFile.GeneralPatches;
					int patch = -1;
					MidiCommandCode commandCode = x.CommandCode;
					switch (commandCode)
					{
						case MidiCommandCode.NoteOn:
							NoteOnEvent note = x as NoteOnEvent;
							if (note.OffEvent != null && note.Channel == 10)
							{
								patch = note.NoteNumber;
							}
							break;
						case MidiCommandCode.PatchChange:
							patch = (x as PatchChangeEvent).Patch;
							if (isPercussion)
							{
								continue;
							}
							break;
					}

					var idbPatch = instrumentPatch.FindPatchById(patch);
					if (idbPatch != null)
					{
						if (!usedPatchList.Any(
							usedPatch =>
							{
								return (usedPatch.Id == idbPatch.Id) && (usedPatch.IsPercussion == isPercussion);
							}))
						{
							usedPatchList.Add(idbPatch);
						}
					}
				}
			}

			if (usedPatchList.Count == 0)
			{
				Instruments instrument = idbFile.GeneralPatches;
				usedPatchList.Add(instrument.FindPatchById(0));
			}

			return usedPatchList;
		}

		protected void PercussionNoteTickProcess(NoteOnEvent noteOn)
		{
			// Percussion notes shorter than 15 ticks are stretched to 15.
			if (noteOn.NoteLength < 15)
			{
				noteOn.NoteLength = 15;
			}
		}

		/// <summary>
		/// Counts notes in tracks 1 onward that sound at currentNote's start tick, including
		/// currentNote itself if it is in the file. Example: notes at 0 and 240, each 480 long,
		/// give 2 at tick 240. The peak count and its tick are recorded. A note whose count exceeds
		/// limitedMaxChannel is stored by tick, and only the first note at a given tick is kept.
		/// </summary>
		protected void OverMaxChannelList(NoteOnEvent currentNote, int limitedMaxChannel)
		{
			int maxVoices = 0;
			int trackCount = ConvertMidiFile.Tracks;
			for (int n = 1; n < trackCount; n++)
			{
				foreach (MidiEvent t in ConvertMidiFile.Events.GetTrackEvents(n))
				{
					MidiCommandCode commandCode = t.CommandCode;
					if (commandCode == MidiCommandCode.NoteOn)
					{
						NoteOnEvent e = t as NoteOnEvent;
						if (e.OffEvent != null &&
						    Contains(currentNote.AbsoluteTime, e.AbsoluteTime, e.NoteLength))
						{
							maxVoices++;
						}
					}
				}
			}

			if (maxVoices > UsedChannelCount)
			{
				UsedChannelCount = maxVoices;
				MaxChannelCountLocation = currentNote.AbsoluteTime;
			}

			if (maxVoices > limitedMaxChannel)
			{
				if (!OverMaxChannelNote.ContainsKey(currentNote.AbsoluteTime))
				{
					OverMaxChannelNote.Add(currentNote.AbsoluteTime, currentNote);
				}
			}
		}

		private static bool Contains(long newStartTime, long noteStartTime, long noteDuration)
		{
			// Half-open interval: a note at 240 lasting 480 covers ticks 240 to 719, so a note
			// starting at 720 does not overlap it.
			return (newStartTime >= noteStartTime && newStartTime < noteStartTime + noteDuration);
		}

		private void VisitTimeSignatrue()
		{
			// Clears first, so a repeated call does not duplicate entries; signatures are added in
			// track order, not sorted by tick.
			TimeSignatures.Clear();
			foreach (IList<MidiEvent> me in ConvertMidiFile.Events)
			{
				foreach (MidiEvent midiEvent in me)
				{
					if ((midiEvent.CommandCode == MidiCommandCode.MetaEvent) &&
					    (((MetaEvent) (midiEvent)).MetaEventType == MetaEventType.TimeSignature))
					{
						TimeSignatureEvent m = midiEvent as TimeSignatureEvent;
						TimeSignatures.Add(new TimeSignature(m));
					}
				}
			}
		}

		protected void RemoveEventAfterMaxNoteOff()
		{
			// Only NoteOnEventSets with non-zero velocity set the end; their OffEvent is read
			// directly.
			foreach (MidiEvent t in ConvertedMidiEvents)
			{
				if (t is NoteOnEventSet)
				{
					NoteOnEventSet newNoteOn = t as NoteOnEventSet;
					if (newNoteOn.Velocity != 0)
					{
						if (newNoteOn.OffEvent.AbsoluteTime > _maxNoteOffTime)
						{
							_maxNoteOffTime = newNoteOn.OffEvent.AbsoluteTime;
						}
					}
				}
			}

			List<MidiEvent> removeEventList = new List<MidiEvent>();
			foreach (MidiEvent t in ConvertedMidiEvents)
			{
				if (t.AbsoluteTime > _maxNoteOffTime)
				{
					// Marker meta events are kept even after the last note-off; everything else
					// later than it is dropped. Removal happens in a second pass so that the list
					// is not changed while it is being enumerated.
					if (!(t is MetaEvent) || ((t as MetaEvent).MetaEventType != MetaEventType.Marker))
					{
						removeEventList.Add(t);
					}
				}
			}

			foreach (MidiEvent e in removeEventList)
			{
				ConvertedMidiEvents.Remove(e);
			}

			ConvertedMidiEvents.Sort(MidiEventComparison);
			// Last() needs at least one remaining event. The result is the later of the final
			// sorted event and the last note-off.
			LastMidiEventTime = ConvertedMidiEvents.Last().AbsoluteTime > _maxNoteOffTime ? ConvertedMidiEvents.Last().AbsoluteTime : _maxNoteOffTime;
		}

		/// <summary>
		/// Sorts by tick. At the same tick, higher command codes go first, so meta, patch and
		/// control events come before notes. Among note events, NoteOffEventSet goes before
		/// NoteOnEventSet, so a note ending and one starting on the same tick are released first.
		/// Lower channels go first after that.
		/// </summary>
		protected static int MidiEventComparison(MidiEvent x, MidiEvent y)
		{
			if (x.AbsoluteTime < y.AbsoluteTime)
			{
				return -1;
			}

			if (x.AbsoluteTime > y.AbsoluteTime)
			{
				return 1;
			}

			if (x.CommandCode > y.CommandCode)
			{
				return -1;
			}

			if (x.CommandCode < y.CommandCode)
			{
				return 1;
			}

			if ((x is NoteOffEventSet) && (y is NoteOnEventSet))
			{
				return -1;
			}

			if ((x is NoteOnEventSet) && (y is NoteOffEventSet))
			{
				return 1;
			}

			if (x.Channel < y.Channel)
			{
				return -1;
			}

			if (x.Channel > y.Channel)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Compares ticks only; List.Sort is not stable, so patch changes on the same tick may end
		/// up in any order.
		/// </summary>
		private static int PatchChangeEventComparison(PatchChangeEvent x, PatchChangeEvent y)
		{
			if (x.AbsoluteTime < y.AbsoluteTime)
			{
				return -1;
			}

			if (x.AbsoluteTime > y.AbsoluteTime)
			{
				return 1;
			}
			return 0;
		}

	}

}
