/*
 * Updates the shared conversion state in a fixed order for each note-on. It resolves the patch and
 * registers the patch and sub-patch in PatchTable, then advances the timeline. It then queues any
 * percussion switch and the note itself, and finally calls AppendLongDeltaTimeEvent with the same
 * delta. FindUsedPatchContent scans the recorded patch changes to choose the instrument and the
 * sub-patch covering the pitch, then warns when CalculatePhValue exceeds its limits.
 * SubPatchComparison keeps every sub-patch list ordered by MaxPitch.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Linq;
using PhValueCalculator = Quaneno.MIDIConverter.Core.PhValueCalculator;

namespace Quaneno.MIDIConverter.VALRATRA
{
    /// <summary>
    /// Turns one MIDI note-on into a PlayNote entry for the VALRATRA family, making sure the patch and
    /// sub-patch it needs are registered in the patch table first.
    /// </summary>
    internal class NoteOnEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        private readonly NoteOnEvent _noteOnEvent;

        internal NoteOnEventDataConvert(NY7ConvertMidiEventData convertMidiData, NoteOnEvent noteOn, NY7QMidiConfig config) : base(convertMidiData, config)
        {
            _noteOnEvent = noteOn;
        }

        public override MidiConvertResultCode Execute()
        {
            //リストに格納
            if (_noteOnEvent.Velocity != 0)
            {
                IdbFileV2Patch usedPatch;
                var isPercussion = MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel);
                if (isPercussion)
                {
                    usedPatch = Conversion.IdbFile.PercussionPatches.Find(x => x.Id == _noteOnEvent.NoteNumber);
                    // A synthetic patch change carrying the note number is run only through
                    // PatchChangeConvertInternal. That registers the drum patch in PatchTable, or
                    // reports E0001, without queuing an event or moving the timeline.
                    var patch = new PatchChangeEvent(_noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber);
                    var patchChange = new PatchChangeEventDataConvert(Conversion, patch, Config);
                    if (patchChange.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }
                }
                else
                {
                    // Only Error stops the note. A Warning from the CalculatePhValue checks still
                    // leaves usedPatch and patchContent set, so the note is queued anyway.
                    if (FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out var patchContent) == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }

                    // First throws unless PatchChangeEventDataConvert already put this instrument
                    // in PatchTable, so a patch change must be converted before the notes that use
                    // it.
                    var patchTable = Conversion.PatchTable.First(x => x.Id == usedPatch.Id && !x.IsPercussion);
                    if (!patchTable.SubPatches.Contains(patchContent))
                    {
                        patchTable.SubPatches.Add(patchContent);
                        patchTable.SubPatches.Sort(SubPatchComparison);
                    }
                }

                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOnEvent.AbsoluteTime);
                // A switch with delta 0 is queued only when the drum differs from
                // LastPercussionNumber, and the note itself carries the delta. Repeated hits on
                // the same drum therefore emit no switch.
                if (isPercussion && _noteOnEvent.NoteNumber != Conversion.LastPercussionNumber)
                {
                    Conversion.EventStates.Add(new PatchChangeEventData(0, new PatchChangeEvent(_noteOnEvent.AbsoluteTime, _noteOnEvent.Channel, _noteOnEvent.NoteNumber), MidiEventConvertType.ChangeInstrument));
                    Conversion.LastPercussionNumber = _noteOnEvent.NoteNumber;
                }

                // The location comes from the time signatures and ticks per quarter note. The
                // duration is SeparateTempoChange over AbsoluteTime to AbsoluteTime + NoteLength.
                Conversion.EventStates.Add(new NoteOnEventData((int) Conversion.TimeLine.DeltaTime, _noteOnEvent,
                    MidiEventConvertType.PlayNote,
                    MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, _noteOnEvent.AbsoluteTime),
                    usedPatch, (int) Conversion.SeparateTempoChange(_noteOnEvent.AbsoluteTime, _noteOnEvent.AbsoluteTime + _noteOnEvent.NoteLength)));

                Conversion.AppendLongDeltaTimeEvent((int) Conversion.TimeLine.DeltaTime);
            }

            return MidiConvertResultCode.Success;
        }

        private MidiConvertResultCode FindUsedPatchContent(int pitch, out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;
            var matchedPitch = false;
            // Every patch change on the note's channel at or before the note is visited in list
            // order, and each one overwrites usedPatch, so the last such entry wins. An unknown
            // patch id aborts at once with E0001.
            foreach (var patch in Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                if (_noteOnEvent.Channel != patch.Channel || _noteOnEvent.AbsoluteTime < patch.AbsoluteTime)
                {
                    continue;
                }

                usedPatch = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0001, _noteOnEvent, "Instrument", patch.Patch);
                    return MidiConvertResultCode.Error;
                }

                // The flag is reset for each patch, so only the finally chosen patch's sub-patches
                // decide the match. Among those, the last one whose range holds the pitch is kept.
                matchedPitch = false;
                foreach (var patchContentCandidate in usedPatch.SubPatches)
                {
                    if (pitch < patchContentCandidate.MinPitch || pitch > patchContentCandidate.MaxPitch)
                    {
                        continue;
                    }

                    matchedPitch = true;
                    patchContent = patchContentCandidate;
                    if (!usedPatch.SubPatches.Contains(patchContentCandidate))
                    {
                        usedPatch.SubPatches.Add(patchContentCandidate);
                        usedPatch.SubPatches.Sort(SubPatchComparison);
                    }
                }
                    
            }

            // No qualifying patch change gives E0003 with the channel. A patch whose sub-patches
            // all miss the pitch gives E0000.
            if (!matchedPitch)
            {
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, _noteOnEvent, _noteOnEvent.Channel);
                    return MidiConvertResultCode.Error;
                }
                Message(MidiErrorCode.E0000, _noteOnEvent, usedPatch.Id, string.Empty);
                return MidiConvertResultCode.Error;
            }

            // The 16383 check runs first, so a result of 20000 reports W0002 and 5000 reports
            // W0003 with the pitch name from CalculatePhValueRange. Results up to 4096 succeed.
            if (PhValueCalculator.CalculatePhValue(pitch, patchContent.BasePitch, patchContent.SourceFileInfo.SampleRate, 8, 4000000, true) > 16383)
            {
                Message(MidiErrorCode.W0002, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name);
                return MidiConvertResultCode.Warning;
            }

            if (PhValueCalculator.CalculatePhValue(pitch, patchContent.BasePitch, patchContent.SourceFileInfo.SampleRate, 8, 4000000, true) > 4096)
            {
                var range = PhValueCalculator.CalculatePhValueRange(patchContent.BasePitch, Config.SystemClock, patchContent.SourceFileInfo.SampleRate, 8);
                Message(MidiErrorCode.W0003, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name, Services.GetPitchName(range));
                return MidiConvertResultCode.Warning;
            }
            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Entries are ordered by MaxPitch only, and equal values compare as 0. List.Sort is
        /// unstable, so such entries may end in either order.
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
