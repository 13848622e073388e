/*
 * Converts the notes of a loaded MIDI file into firmware timing and patch data, checked against an
 * instrument database. Subclasses implement Convert, InsertInitialEvent and AppendEndCodeEvent,
 * and they share the state kept here: the current MidiEventsInfo, the TimeLine, the per-channel
 * dictionaries, ErrorHandler and PatchTable. Tick distances become firmware time units through
 * CalculateRealTimeForTimeBase, SeparateTempoChange splits an interval at each tempo change, and
 * UpdateTimeLine carries the fractional part forward. MidiEventsInfo must be set before any timing
 * or end-code method runs, because they all read it. Idb2Verify returns database errors and
 * warnings, and it can raise Config.VibratoSemitone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractConvertMidiEventData<T> where T : AbstractQMidiConfig
    {
        protected readonly List<AbstractQuanenoMidiFile> MidiFiles = new List<AbstractQuanenoMidiFile>();
        internal Dictionary<int, double> PitchBendFactor = new Dictionary<int, double>();
        internal Dictionary<int, int> CurrentVelocity = new Dictionary<int, int>();

        protected internal ErrorHandler ErrorHandler { get; } = new ErrorHandler();

        internal PatchTableCollection PatchTable { get; private set; } = new PatchTableCollection();

        protected AbstractConvertMidiEventData(IEnumerable<AbstractQuanenoMidiFile> midiFiles, InstrumentDatabaseFileFormat idbFile, T config)
        {
            MidiFiles.AddRange(midiFiles);
            IdbFile = idbFile;
            Config = config;
        }

        internal InstrumentDatabaseFileFormat IdbFile { get; }

        /// <summary>
        /// Convert to midi event.
        /// </summary>
        public abstract MessageMidiConvertFullResult Convert(IProgressHandler handler);

        /// <summary>
        /// Insert initialization event code.
        /// </summary>
        protected abstract void InsertInitialEvent();

        /// <summary>
        /// Add code for terminating conversion.
        /// </summary>
        /// <param name="lastEventTime">Last event time(tick).</param>
        protected abstract void AppendEndCodeEvent(long lastEventTime);

        /// <summary>
        /// Calculate Int2-05 real time.
        /// </summary>
        internal double CalculateRealTimeForTimeBase(long tick, double tempo)
        {
            // 60/tempo gives seconds per quarter note. Dividing by ticks per quarter and
            // multiplying by tick and 1000 gives milliseconds, and dividing by FirmwareTimeBase
            // gives firmware units. For example, tempo 120 with 480 ticks per quarter and tick 480
            // gives 0.5 s, which is 500 ms and 97.65625 units. MidiEventsInfo must be a MidiFile,
            // or the cast throws.
            return 60d / tempo / ((MidiFile)MidiEventsInfo).DeltaTicksPerQuarterNote * (double)tick * 1000d / FirmwareTimeBase;
        }

        /// <summary>
        /// The length of one firmware time unit in milliseconds. It is also the threshold for the
        /// W0014/W0015 sustain checks and the divisor for the end-code release time.
        /// </summary>
        protected virtual double FirmwareTimeBase { get { return 5.12; } }
        internal AbstractQuanenoMidiFile MidiEventsInfo;
        internal TimeLine TimeLine;
        internal int LastPercussionNumber;

        protected T Config { get; }

        /// <summary>
        /// Returns the fractional part by truncating toward zero, for example 3.75 gives 0.75.
        /// </summary>
        private static double GetRemainTime(double time)
        {
            return time - (int)time;
        }

        /// <summary>
        /// Returns the last tempo event in list order whose time is at or before the given tick. If
        /// none qualifies it falls back to the first tempo event, and First() throws when the file
        /// has no tempo events.
        /// </summary>
        private TempoEvent FindTempoEvent(long eventAbsoluteTime)
        {
            TempoEvent tempoEvent = null;
            foreach (var tempo in ((AbstractQuanenoToneFile)MidiEventsInfo).TempoEvents)
            {
                if (eventAbsoluteTime >= tempo.AbsoluteTime)
                {
                    tempoEvent = tempo;
                }
            }

            return tempoEvent ?? ((AbstractQuanenoToneFile)MidiEventsInfo).TempoEvents.First();
        }

        /// <summary>
        /// Sums the real time of an interval piece by piece, each piece at the tempo in force at
        /// its start. For example, with 480 ticks per quarter, an interval from 0 to 960, and a
        /// change from 120 to 60 BPM at 480, the points are 0@120, 480@60 and 960@60. That gives
        /// 97.65625 + 195.3125 = 292.96875 units.
        /// </summary>
        internal double SeparateTempoChange(long previousStartTime, long currentStartTime)
        {
            List<TempoEvent> tempoEvents = new List<TempoEvent>();
            TempoEvent eventPlaceholder = new TempoEvent(FindTempoEvent(previousStartTime).MicrosecondsPerQuarterNote, previousStartTime);
            tempoEvents.Add(eventPlaceholder);
            foreach (TempoEvent tempoEvent in ((AbstractQuanenoToneFile)MidiEventsInfo).TempoEvents)
            {
                var time = tempoEvent.AbsoluteTime;
                if (time > previousStartTime && time < currentStartTime)
                {
                    tempoEvents.Add(tempoEvent);
                }
            }
            // The closing point only marks the end tick. The loop stops at Count-1, so its tempo
            // is never used.
            var eventPlaceholder2 = new TempoEvent(FindTempoEvent(currentStartTime).MicrosecondsPerQuarterNote, currentStartTime);
            tempoEvents.Add(eventPlaceholder2);
            double delta = 0;
            for (int i = 0; i < tempoEvents.Count - 1; i++)
            {
                var tick = tempoEvents[i + 1].AbsoluteTime - tempoEvents[i].AbsoluteTime;
                delta += CalculateRealTimeForTimeBase(tick, tempoEvents[i].Tempo);
            }
            return delta;
        }

        /// <summary>
        /// Takes the notes whose note-off falls at MaxNoteOffTime and looks up the sub-patch each
        /// one plays. It measures the length of the release segment as the difference of two node
        /// times, keeps the longest, and converts it to firmware units. For example, a 512 ms
        /// release gives 100. When no release is found, or every release has zero length,
        /// defaultReleaseTime is returned unchanged.
        /// </summary>
        protected int AdditionalEndCodeTime(int defaultReleaseTime)
        {
            List<NoteOnEvent> maxNoteOffTimeEvent = new List<NoteOnEvent>();
            foreach (var e in MidiEventsInfo.ConvertedMidiEvents)
            {
                if (e.CommandCode == MidiCommandCode.NoteOn)
                {
                    NoteOnEvent noteOn = e as NoteOnEvent;
                    // Every NoteOn in ConvertedMidiEvents needs a non-null OffEvent here.
                    if (noteOn.OffEvent.AbsoluteTime == MidiEventsInfo.MaxNoteOffTime)
                    {
                        maxNoteOffTimeEvent.Add(noteOn);
                    }
                }
            }

            int maxMS = 0;
            foreach (NoteOnEvent noteOn in maxNoteOffTimeEvent)
            {
                // Only NoteOnEventInfo carries a PatchId, so plain NoteOn events add nothing to
                // the maximum.
                if (noteOn is NoteOnEventInfo noteOnEx)
                {
                    SubPatchDataBase patch = FindUsedPatch(noteOnEx.PatchId, noteOnEx, IdbFile);

                    if (patch?.ADSR.Release != null)
                    {
                        double baseTime = patch.SynthesizeNodes[patch.ADSR.Release.StartIndex].Time;
                        int time = (int)(patch.SynthesizeNodes[patch.ADSR.Release.EndIndex].Time - baseTime);

                        if (time > maxMS)
                        {
                            maxMS = time;
                        }
                    }
                }
            }

            if (maxMS == 0)
            {
                return defaultReleaseTime;
            }

            return (int)((double)maxMS / FirmwareTimeBase);
        }

        /// <summary>
        /// On channel 10 the note number is matched against percussion patch ids and the first
        /// sub-patch is taken. On other channels the first sub-patch of patch patchId whose
        /// MinPitch..MaxPitch contains the note is taken. The result is null when nothing matches.
        /// </summary>
        private static SubPatchDataBase FindUsedPatch(int patchId, NoteOnEvent noteOn, InstrumentDatabaseFileFormat idbPatches)
        {
            if (noteOn.Channel != 10)
            {
                return idbPatches.InstrumentPatches
                    .Where(patch => patchId == patch?.Id)
                    .SelectMany(patch => patch.SubPatches)
                    .FirstOrDefault(subPatch => subPatch.MinPitch <= noteOn.NoteNumber && noteOn.NoteNumber <= subPatch.MaxPitch);
            }

            return idbPatches.PercussionPatches
                .Where(patch => noteOn.NoteNumber == patch?.Id)
                .Select(patch => patch.SubPatches.FirstOrDefault())
                .FirstOrDefault();
        }

        /// <summary>
        /// DeltaTime is the real time since LastEventTime plus the fraction carried from the
        /// previous call. Its own fraction is stored for the next call, so fractions add up instead
        /// of being lost. For example, two steps of 2.6 give 2.6 (carry 0.6) and then 3.2 (carry
        /// 0.2). The passed instance is changed and returned.
        /// </summary>
        internal TimeLine UpdateTimeLine(TimeLine timeLine, long eventAbsoluteTime)
        {
            timeLine.DeltaTime = SeparateTempoChange(timeLine.LastEventTime, eventAbsoluteTime) + timeLine.RemainTime;
            timeLine.RemainTime = GetRemainTime(timeLine.DeltaTime);
            timeLine.LastEventTime = eventAbsoluteTime;
            return timeLine;
        }

        /// <summary>
        /// Instrument sub-patches without a release that are not one-shot give E0004, and
        /// percussion ones give E0020, both flagged false. A sustain spanning exactly two adjacent
        /// nodes that is shorter than FirmwareTimeBase gives W0014 or W0015, flagged true.
        /// Percussion patches are checked only on their first sub-patch and are skipped when they
        /// have none.
        /// </summary>
        protected List<MidiConverterError> Idb2Verify(InstrumentDatabaseFileFormat instrumentDatabase)
        {
            List<MidiConverterError> ret = new List<MidiConverterError>();
            foreach (var patch in instrumentDatabase.InstrumentPatches)
            {
                foreach (var subPatch in patch.SubPatches)
                {
                    // E0004
                    if (subPatch.ADSR.Release == null && subPatch.UsedWaveMode != SourceWaveMode.OneShot)
                    {
                        ret.Add(new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.E0004, patch.Id, subPatch.SourceFileInfo.Name), false));
                    }
                    // Check VibratoDepth.
                    if (subPatch.Vibrato.IsEnabled)
                    {
                        // Converts vibrato depth to whole semitones, rounded up. For example,
                        // depth 10 gives 20/8 = 2.5, which becomes 3. The config value is only
                        // ever raised, never lowered.
                        int vibSemitone = (int)Math.Ceiling((double)subPatch.Vibrato.Depth * 2 / 8);
                        if (vibSemitone > Config.VibratoSemitone)
                        {
                            Config.VibratoSemitone = vibSemitone;
                        }
                    }
                    // W0014
                    if (subPatch.ADSR.Sustain?.EndIndex - subPatch.ADSR.Sustain?.StartIndex == 1)
                    {
                        var beginTime = subPatch.SynthesizeNodes[subPatch.ADSR.Sustain.StartIndex].Time;
                        if ((subPatch.SynthesizeNodes[subPatch.ADSR.Sustain.EndIndex].Time - beginTime) < FirmwareTimeBase)
                        {
                            ret.Add(new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.W0014, FirmwareTimeBase, patch.Id, subPatch.SourceFileInfo.Name), true));
                        }
                    }
                }
            }
            foreach (var patch in instrumentDatabase.PercussionPatches)
            {
                if (patch.SubPatches.Count != 0)
                {
                    SubPatchDataBase subPatch = patch.SubPatches.First();
                    if (subPatch.ADSR.Release == null && subPatch.UsedWaveMode != SourceWaveMode.OneShot)
                    {
                        ret.Add(new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.E0020, patch.Id), false));
                    }
                    if (subPatch.ADSR.Sustain?.EndIndex - subPatch.ADSR.Sustain?.StartIndex == 1)
                    {
                        var beginTime = subPatch.SynthesizeNodes[subPatch.ADSR.Sustain.StartIndex].Time;
                        if ((subPatch.SynthesizeNodes[subPatch.ADSR.Sustain.EndIndex].Time - beginTime) < FirmwareTimeBase)
                        {
                            ret.Add(new MidiConverterError(MessageServices.GetMaessage(MidiErrorCode.W0015, FirmwareTimeBase, patch.Id), true));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Adds one W0004 per entry of MidiEventsInfo.OverMaxChannelNote. The name and the measure
        /// location come from abstractMidiFile, while the entries come from MidiEventsInfo.
        /// </summary>
        protected void AddWarningOutOfMaxMidiChannel(AbstractQuanenoMidiFile abstractMidiFile, int limitedChannelCount)
        {
            foreach (var kvp in MidiEventsInfo.OverMaxChannelNote)
            {
                ErrorHandler.AddError(MidiErrorCode.W0004, abstractMidiFile.Name + ".mid", MidiEventHelper.CalculateMidiLocation(abstractMidiFile.TimeSignatures, abstractMidiFile.DeltaTicksPerQuarterNote, kvp.Value.Channel, kvp.Value.AbsoluteTime), kvp.Value.NoteNumber, abstractMidiFile.Name + ".mid",limitedChannelCount);
            }
        }
    }

    /// <summary>
    /// The running timing state used by UpdateTimeLine. DeltaTime is in firmware units including
    /// the carried fraction, RemainTime is that fraction, and LastEventTime is the tick of the
    /// previous event.
    /// </summary>
    internal class TimeLine
    {
        public double DeltaTime;
        public double RemainTime;
        public long LastEventTime;
    }
}
