/*
 * Converts one MIDI note-on into a queued IxbeZoTone event and keeps the conversion's patch table
 * in step with the samples the note needs. Execute splits on the channel. Percussion notes are
 * looked up by note number and become a voice marker. Melodic notes go through
 * FindUsedPatchContent, which picks the instrument from earlier patch-change events and the
 * sub-patch whose pitch range holds the note. PatchChangeEventDataConvert adds an empty melodic
 * entry to the patch table, which this class fetches with First and fills with the sub-patches
 * notes use, sorted by MaxPitch; each queued event is preceded by a delta-time event.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Linq;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    /// <summary>
    /// Turns one MIDI note-on into a queued event for the IxbeZoTone chip, choosing a percussion
    /// sample or an instrument sub-patch and recording it in the patch table.
    /// </summary>
    class NoteOnEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        private readonly NoteOnEvent _noteOnEvent;

        internal NoteOnEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiData, NoteOnEvent noteOn, IxbeZoQMidiConfig config) : base(convertMidiData, config)
        {
            _noteOnEvent = noteOn;
        }

        public override MidiConvertResultCode Execute()
        {
            // By MIDI convention a velocity of 0 acts as a note-off, so nothing is queued and the
            // call still returns Success.
            if (_noteOnEvent.Velocity != 0)
            {
                bool isPercussion = MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel);
                IxbeZoToneEventConvertDataBase noteOnEventData = null;
                IdbFileV2Patch usedPatch;
                if (isPercussion)
                {
                    // Percussion patches are keyed by the note number itself, so note 36 on the
                    // percussion channel looks up patch id 36; a missing patch stops with E0001.
                    usedPatch = this.Conversion.IdbFile.PercussionPatches.FindPatchById(_noteOnEvent.NoteNumber);
                    if (usedPatch == null)
                    {
                        Message(MidiErrorCode.E0001, _noteOnEvent, "Percussion", _noteOnEvent.NoteNumber);
                        return MidiConvertResultCode.Error;
                    }
                    // The marker carries this index into UsedPercusstionList rather than the patch
                    // id, so that list's order fixes the number written for each percussion sound.
                    int usedPercussionNumber = this.Conversion.UsedPercusstionList.IndexOf(usedPatch.Id);
                    if (!this.Conversion.PatchTable.TryGetPatch(usedPatch.Id, true, out var realPatch))
                    {
                        this.Conversion.PatchTable.Add(usedPatch);
                    }
                    // The sample rate comes from the first sub-patch, so a percussion patch with
                    // no sub-patches makes First throw.
                    noteOnEventData = new VoiceMarkerEventData(usedPercussionNumber, usedPatch.SubPatches.First().SourceFileInfo.SampleRate, MidiEventConvertType.VoiceMelody);
                }
                else
                {
                    // Only Error aborts; a Warning from the resample check still lets the note be
                    // queued.
                    var convertResult = FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out var usedPatchContent);
                    if (convertResult == MidiConvertResultCode.Error)
                    {
                        return MidiConvertResultCode.Error;
                    }

                    // First throws when the table has no melodic entry with this id, so a
                    // patch-change conversion for this instrument has to have run before this
                    // note.
                    var patch = this.Conversion.PatchTable.First(x => x.Id == usedPatch.Id && !x.IsPercussion);
                    // The entry gathers only sub-patches that notes use; re-sorting after each add
                    // keeps them in ascending MaxPitch order, so ranges ending at 48, 72, 60 end
                    // up 48, 60, 72.
                    if (!patch.SubPatches.Contains(usedPatchContent))
                    {
                        patch.SubPatches.Add(usedPatchContent);
                        patch.SubPatches.Sort(SubPatchComparison);
                    }

                    var location = MidiEventHelper.CalculateMidiLocation(this.Conversion.MidiEventsInfo.TimeSignatures, this.Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, _noteOnEvent.AbsoluteTime);
                    noteOnEventData = new NoteOnEventData(_noteOnEvent, MidiEventConvertType.NoteOn, location, usedPatch);
                }



                if (noteOnEventData != null)
                {
                    // The timeline is advanced to the note's time first so the delta-time event
                    // appended next carries the gap since the previous event and sits ahead of the
                    // note in the event list.
                    this.Conversion.TimeLine = this.Conversion.UpdateTimeLine(this.Conversion.TimeLine, _noteOnEvent.AbsoluteTime);
                    this.Conversion.AppendDeltaTimeEvent((int)this.Conversion.TimeLine.DeltaTime);
                    this.Conversion.EventStates.Add(noteOnEventData);
                }
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Every patch change on the note's channel at or before its time overwrites usedPatch and
        /// resets findResult, so the last one in list order wins: with changes to 5 at tick 0 and 7
        /// at tick 480 in that order, a note at 960 uses 7. Within that instrument the last
        /// sub-patch whose MinPitch..MaxPitch holds the pitch is chosen. Errors: E0001 unknown
        /// instrument, E0003 no applicable patch change, E0000 pitch in no range.
        /// </summary>
        private MidiConvertResultCode FindUsedPatchContent(int pitch, out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;
            bool findResult = false;
            foreach (PatchChangeEvent patch in this.Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
                {
                    usedPatch = this.Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);
                    if (usedPatch == null)
                    {
                        Message(MidiErrorCode.E0001, _noteOnEvent, "Instrument", patch.Patch);
                        return MidiConvertResultCode.Error;
                    }

                    findResult = false;
                    foreach (SubPatchDataBase patchData in usedPatch.SubPatches)
                    {
                        if (pitch >= patchData.MinPitch && pitch <= patchData.MaxPitch)
                        {
                            findResult = true;
                            patchContent = patchData;
                            if (!usedPatch.SubPatches.Contains(patchData))
                            {
                                usedPatch.SubPatches.Add(patchData);
                                usedPatch.SubPatches.Sort(SubPatchComparison);
                            }
                        }
                    }
                }
            }

            if (!findResult)
            {
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, _noteOnEvent, _noteOnEvent.Channel);
                    return MidiConvertResultCode.Error;
                }

                Message(MidiErrorCode.E0000, _noteOnEvent, usedPatch.Id, string.Empty);
                return MidiConvertResultCode.Error;
            }

            //Resample High Error check.
            int resampleRate = Services.GetResampleRate(patchContent, base.ChipFamily);
            // When playing this pitch from the sub-patch's base pitch at the chip's resample rate
            // would exceed the playable sample rate, W0002 names the sample file.
            var resultData = TimerSourceCalculator.CalculateTimerSource(pitch, patchContent.BasePitch, resampleRate, false, true);
            if (resultData.OverPlaySampleRate)
            {
                Message(MidiErrorCode.W0002, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name);
                return MidiConvertResultCode.Warning;
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Orders by ascending MaxPitch only; equal MaxPitch values compare equal, and List.Sort is
        /// not stable, so their order may change.
        /// </summary>
        private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
        {
            if (x.MaxPitch < y.MaxPitch) { return -1; }
            else if (x.MaxPitch > y.MaxPitch) { return 1; }
            else { return 0; }
        }
    }
}
