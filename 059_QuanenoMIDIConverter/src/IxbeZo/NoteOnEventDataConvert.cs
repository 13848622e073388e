/*
 * Converts a note-on into IxbeZo entries and checks that the chosen sample can play the note.
 * Percussion notes pick their patch by note number and register it through
 * PatchChangeEventDataConvert.PatchChangeConvertInternal. Melodic notes take the patch from the
 * channel's patch changes before the note and pick the sub-patch whose pitch range covers the
 * note. That sub-patch is then added to the matching PatchTable entry. Next the timeline is
 * advanced, a percussion patch change is emitted when the drum number changes, and a delta plus a
 * NoteOnEventData entry are appended. Playback-rate limits are checked for the note itself, for
 * the configured pitch shift and for upward pitch bends sounding during the note.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System.Collections.Generic;
using System.Linq;
using System;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class NoteOnEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        private readonly NoteOnEvent _noteOnEvent;

        internal NoteOnEventDataConvert(
            IxbeZoConvertMidiEventData convertMidiData,
            NoteOnEvent noteOn,
            IxbeZoQMidiConfig config)
            : base(convertMidiData, config)
        {
            this._noteOnEvent = noteOn;
        }

        /// <summary>
        /// Sixteen bend factors, indexed by the upward bend index from
        /// PitchWheelChangeEventDataConvert minus one; CheckPitchbendUsing multiplies the note's
        /// sample rate by the chosen factor.
        /// </summary>
        private readonly List<double> PitchBendFactorList = new List<double> {
            1.014545,
            1.029302,
            1.04427,
            1.059463,
            1.074873,
            1.090507,
            1.10637,
            1.122461,
            1.13879,
            1.155352,
            1.17216,
            1.189206,
            1.206504,
            1.224053,
            1.24186,
            1.25992
        };

        public override MidiConvertResultCode Execute()
        {
            // A note-on with velocity 0 is a note-off under MIDI convention, so it adds nothing
            // here and returns Success.
            if (_noteOnEvent.Velocity != 0)
            {
                IdbFileV2Patch usedPatch;

                bool isPercussionChannel = MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel);

                // Stays 0 unless the event carries a track number through INoteSerialNumber.
                int trackNumber = 0;
                if (_noteOnEvent is INoteSerialNumber noteSerialNumberEvent)
                {
                    trackNumber = noteSerialNumberEvent.TrackNumber;
                }

                if (isPercussionChannel)
                {
                    // Drum patches are chosen by note number, not by program number; the call
                    // below looks the same id up with FindPatchById and stops with Error when
                    // nothing is found.
                    usedPatch = Conversion.IdbFile.PercussionPatches.Find(x => x.Id == this._noteOnEvent.NoteNumber);

                    PatchChangeEvent patchChange = new PatchChangeEvent(
                        _noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber);
                    PatchChangeEventDataConvert patchChangeEvent = new PatchChangeEventDataConvert(Conversion, patchChange, Config, trackNumber);
                    // The temporary patch change only registers the drum patch in PatchTable;
                    // nothing is added to EventStates by this call.
                    if (patchChangeEvent.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }
                }
                else
                {
                    // Only Error stops the note; a Warning for an over-limit sample rate still
                    // sets both out values, and conversion continues.
                    MidiConvertResultCode ret = FindUsedPatchContent(this._noteOnEvent.NoteNumber, out IdbFileV2Patch inst, out SubPatchDataBase patchSet);
                    usedPatch = inst;
                    if (ret == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }

                    // First throws if PatchTable has no non-percussion entry with this id, so a
                    // patch change for this program must already have been converted and
                    // registered.
                    var instrumentPatch = Conversion.PatchTable.First(x => x.Id == usedPatch.Id && !x.IsPercussion);
                    // Each sub-patch is added once, and the list is re-sorted by MaxPitch after
                    // every insert.
                    if (!instrumentPatch.SubPatches.Contains(patchSet))
                    {
                        instrumentPatch.SubPatches.Add(patchSet);
                        instrumentPatch.SubPatches.Sort(SubPatchComparison);
                    }

                    // The returned code is not used, so a bend problem shows up only as the W0017
                    // message.
                    CheckPitchbendUsing(
                        this._noteOnEvent,
                        patchSet,
                        usedPatch.Id);
                }

                // Updated before the optional patch change, so that entry and the note share one
                // timeline position.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, this._noteOnEvent.AbsoluteTime);

                // Repeated hits on the same drum need no new patch change: notes 36, 36, 38 emit a
                // change before the first 36 and before 38 only.
                if (isPercussionChannel && this._noteOnEvent.NoteNumber != Conversion.LastPercussionNumber)
                {
                    Conversion.EventStates.Add(
                    new PatchChangeEventData(
                        new PatchChangeEvent(
                            this._noteOnEvent.AbsoluteTime,
                            this._noteOnEvent.Channel,
                            this._noteOnEvent.NoteNumber),
                        MidiEventConvertType.ChangeInstrument, trackNumber));

                    Conversion.LastPercussionNumber = this._noteOnEvent.NoteNumber;
                }

                // Any percussion patch change was added before this delta, so it sits ahead of the
                // delta in EventStates.
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                // The note's musical location is computed from the file's time signatures and
                // ticks per quarter note, counted from tick 0.
                Conversion.EventStates.Add(new NoteOnEventData(_noteOnEvent,
                    MidiEventConvertType.NoteOn,
                    MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, this._noteOnEvent.AbsoluteTime),
                    usedPatch));
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Every patch change on the note's channel at or before the note's time is visited in list
        /// order, and each one replaces usedPatch, so the last qualifying entry decides the result.
        /// </summary>
        private MidiConvertResultCode FindUsedPatchContent(int pitch, out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;

            bool hitContent = false;
            foreach (PatchChangeEvent patch in Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
                {
                    usedPatch = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);
                    if (usedPatch == null)
                    {
                        // A program with no instrument in the IDB file is an error, even if a
                        // later patch change would have been valid.
                        Message(MidiErrorCode.E0001, this._noteOnEvent, new object[] { "Instrument", patch.Patch });
                        return MidiConvertResultCode.Error;
                    }

                    // Reset for each patch change, so a covering range found for an earlier patch
                    // does not count for a later one.
                    hitContent = false;

                    foreach (SubPatchDataBase set in usedPatch.SubPatches)
                    {
                        // Ranges are inclusive at both ends: with ranges 0–59 and 60–127, pitch 60
                        // picks the second. If ranges overlap, the last covering sub-patch in the
                        // list wins.
                        if (pitch >= set.MinPitch && pitch <= set.MaxPitch)
                        {
                            hitContent = true;
                            patchContent = set;

                            if (!usedPatch.SubPatches.Contains(set))
                            {
                                usedPatch.SubPatches.Add(set);
                                usedPatch.SubPatches.Sort(SubPatchComparison);
                            }
                        }
                    }
                }
            }

            if (!hitContent)
            {
                // A null usedPatch means no patch change on this channel comes before the note
                // (E0003); otherwise the patch has no range covering the pitch (E0000).
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, this._noteOnEvent, new object[] { _noteOnEvent.Channel });
                    return MidiConvertResultCode.Error;
                }

                Message(MidiErrorCode.E0000, this._noteOnEvent, new object[] { usedPatch.Id, string.Empty });
                return MidiConvertResultCode.Error;
            }

            int resample = Services.GetResampleRate(patchContent, ChipFamily);

            // The unshifted pitch is checked first; going over the rate here returns Warning and
            // skips the pitch-shift check.
            if (TimerSourceCalculator.CalculateTimerSource(pitch, patchContent.BasePitch, resample, false, true).OverPlaySampleRate)
            {
                Message(MidiErrorCode.W0002, this._noteOnEvent, new object[] { usedPatch.Id, patchContent.SourceFileInfo.Name });
                return MidiConvertResultCode.Warning;
            }

            // With a shift of 2, the pitches 2 above and 2 below the note must both stay within
            // the playable rate, or the note is rejected with E0042.
            if (Config.PitchShift != 0)
            {
                if (TimerSourceCalculator.CalculateTimerSource(pitch + Config.PitchShift, patchContent.BasePitch, resample, false, true).OverPlaySampleRate ||
                    TimerSourceCalculator.CalculateTimerSource(pitch - Config.PitchShift, patchContent.BasePitch, resample, false, true).OverPlaySampleRate)
                {
                    Message(MidiErrorCode.E0042, this._noteOnEvent, new object[] { usedPatch.Id, $"(Pitch Shift ±{Config.PitchShift})" });
                    return MidiConvertResultCode.Error;
                }
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Warns when an upward pitch bend active during the note would push the sample's playback
        /// rate past 62500.0. It returns Success at once when the MIDI data has no pitch bends at
        /// all.
        /// </summary>
        private MidiConvertResultCode CheckPitchbendUsing(NoteOnEvent noteOnEvent, SubPatchDataBase subPatchData, int patchId)
        {
            // No pitch bend
            if (!Conversion.MidiEventsInfo.HasPitchBendEvent)
            {
                return MidiConvertResultCode.Success;
            }

            int pitch = noteOnEvent.NoteNumber;
            int resample = Services.GetResampleRate(subPatchData, ChipFamily);

            // The window runs from note start to start plus length, and the end tick is included.
            long maxTime = this._noteOnEvent.AbsoluteTime + this._noteOnEvent.NoteLength;

            PitchWheelChangeEvent beforePitchWheelChangeEvent = null;
            List<PitchWheelChangeEvent> pitchWheelEvents = new List<PitchWheelChangeEvent>();

            // Get pitch data
            foreach (PitchWheelChangeEvent wheelEvent in Conversion.MidiEventsInfo.PitchWheelEvents)
            {
                // Check channel
                if (wheelEvent.Channel == this._noteOnEvent.Channel)
                {
                    // After the end of the note
                    if (wheelEvent.AbsoluteTime > maxTime)
                    {
                        // Stops at the first same-channel event after the note ends, which relies
                        // on PitchWheelEvents being in time order.
                        break;
                    }

                    // Before start the note
                    if (wheelEvent.AbsoluteTime <= this._noteOnEvent.AbsoluteTime)
                    {
                        // This value keeps being overwritten, so it ends as the last bend at or
                        // before the note start, the one still in effect when the note begins.
                        beforePitchWheelChangeEvent = wheelEvent;
                    }

                    // Within the note
                    if (wheelEvent.AbsoluteTime > this._noteOnEvent.AbsoluteTime && wheelEvent.AbsoluteTime <= maxTime)
                    {
                        pitchWheelEvents.Add(wheelEvent);
                    }
                }
            }

            if (beforePitchWheelChangeEvent != null)
            {
                // Placed in front so the bend active at note start is checked along with the bends
                // inside the note.
                pitchWheelEvents.Insert(0, beforePitchWheelChangeEvent);
            }

            double baseSampleRate = Services.SampleRateConvert(pitch, subPatchData.BasePitch, resample);
            foreach (PitchWheelChangeEvent pitchWheelEvent in pitchWheelEvents)
            {
                // Only upward bends can raise the rate, so center (8192) and downward values are
                // skipped.
                if (pitchWheelEvent.Pitch > 8192)
                {
                    var result = PitchWheelChangeEventDataConvert.ConvertPitchWheelValueToIndex(pitchWheelEvent, Conversion.MidiEventsInfo.PitchWheelRangeSettings);

                    if (result.Item1)
                    {
                        // With a 2-semitone range, pitch 12288 gives index value 4, so factor slot
                        // 3 is used; values above 16 are capped at the last slot.
                        int index = (result.Item2 > 16 ? 16 : result.Item2) - 1;

                        double bendFactor;
                        // If the index falls outside the list, the catch uses a factor of 1, which
                        // checks the unbent rate.
                        try
                        {
                            bendFactor = PitchBendFactorList[index];
                        }
                        catch (Exception)
                        {
                            bendFactor = 1;
                        }

                        if (baseSampleRate * bendFactor > 62500.0)
                        {
                            Message(MidiErrorCode.W0017, this._noteOnEvent, new object[] { patchId, subPatchData.SourceFileInfo.Name });
                            // Returns at the first bend over the limit, so later bends are not
                            // checked.
                            return MidiConvertResultCode.Warning;
                        }
                    }
                }
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Orders sub-patches by ascending MaxPitch. Entries with equal MaxPitch compare as equal,
        /// so their relative order after List.Sort is not defined.
        /// </summary>
        private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
        {
            if (x.MaxPitch < y.MaxPitch)
            {
                return -1;
            }

            if (x.MaxPitch > y.MaxPitch)
            {
                return 1;
            }

            return 0;
        }
    }
}
