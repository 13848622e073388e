/*
 * Converts a note-on into a queued NY7V2 event, after making sure the patch it needs is registered
 * in the shared PatchTable. On a percussion channel, the note number picks the patch, and a
 * synthetic patch change registers it. On other channels, FindUsedPatchContent finds the active
 * instrument and the sub-patch covering the pitch, and that sub-patch is added to the PatchTable
 * entry. Only then do the timeline and delta update. The event type is NoteOn or
 * NoteOnWithoutVelocity, depending on whether the channel's velocity changed.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System.Linq;
using PhValueCalculator = Quaneno.MIDIConverter.Core.PhValueCalculator;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class NoteOnEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly NoteOnEvent _noteOnEvent;
        internal NoteOnEventDataConvert(NY7V2ConvertMidiEventData convertMidiData, NoteOnEvent noteOn, NY7QMidiConfig config) : base(convertMidiData, config)
        {
            _noteOnEvent = noteOn;
        }

        public override MidiConvertResultCode Execute()
        {
            // A velocity-0 note-on is ignored entirely: no timeline move, no delta and no event.
            if (_noteOnEvent.Velocity == 0)
            {
                return MidiConvertResultCode.Success;
            }

            IdbFileV2Patch usedPatch;
            int channel = _noteOnEvent.Channel;
            // The raw velocity is stored and compared, since the emitted value depends on the velocity mode.
            int velocity = _noteOnEvent.Velocity;
            MidiEventConvertType type;

            if (MidiEventHelper.IsPercussionChannel(channel))
            {
                usedPatch = Conversion.IdbFile.PercussionPatches.Find(x => x.Id == _noteOnEvent.NoteNumber);
                // The note number is also used as the patch number, so PatchChangeConvertInternal
                // registers the percussion patch in PatchTable without queuing a ChangeInstrument
                // event.
                var patchChange = new PatchChangeEvent(_noteOnEvent.AbsoluteTime, channel, _noteOnEvent.NoteNumber);
                PatchChangeEventDataConvert patchChangeDataConvert = new PatchChangeEventDataConvert(Conversion, patchChange, Config);
                // An Error here stops the note before the timeline is touched.
                if (patchChangeDataConvert.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }
            }
            else
            {
                // Only Error aborts. A Warning about the pitch value still lets the note convert.
                if (FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out SubPatchDataBase patchContent) == MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }

                // First throws InvalidOperationException when no matching non-percussion entry
                // exists, so the instrument must already have been added by a patch change.
                var patch = Conversion.PatchTable.First(x => (x.Id == usedPatch.Id) && (!x.IsPercussion));

                // Each sub-patch is added once, and the list stays sorted by MaxPitch ascending.
                if (!patch.SubPatches.Contains(patchContent))
                {
                    patch.SubPatches.Add(patchContent);
                    patch.SubPatches.Sort(SubPatchComparison);
                }
            }


            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOnEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);

            type = MidiEventConvertType.NoteOn;
            // The velocity is tracked per channel. For example, with 100 then 100 then 80 on one
            // channel, the first note stores 100 as NoteOn, the second becomes
            // NoteOnWithoutVelocity, and the third is NoteOn and stores 80.
            if (!Conversion.CurrentVelocity.ContainsKey(channel))
            {
                Conversion.CurrentVelocity.Add(channel, velocity);
            }
            else if (Conversion.CurrentVelocity[channel] != velocity)
            {
                type = MidiEventConvertType.NoteOn;
                Conversion.CurrentVelocity[channel] = velocity;
            }
            else
            {
                type = MidiEventConvertType.NoteOnWithoutVelocity;
            }

            // The record carries the note's bar location, worked out from the time signatures and
            // ticks per quarter note. It also carries the patch and the span from the note's start
            // to its end tick, as returned by SeparateTempoChange and cast to int.
            Conversion.EventStates.Add(new NoteOnEventData(_noteOnEvent, type, MidiEventHelper.CalculateMidiLocation(Conversion.MidiEventsInfo.TimeSignatures, Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote, 0, _noteOnEvent.AbsoluteTime), usedPatch, (int)Conversion.SeparateTempoChange(_noteOnEvent.AbsoluteTime, _noteOnEvent.AbsoluteTime + _noteOnEvent.NoteLength)));

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Every patch change on the note's channel at or before its tick replaces usedPatch, so
        /// the last match in list order wins. Within that patch, each sub-patch whose range holds
        /// the pitch overwrites patchContent. Errors: E0001 when the patch id is not an instrument,
        /// E0003 when no patch change applies, and E0000 when no sub-patch covers the pitch.
        /// </summary>
        private MidiConvertResultCode FindUsedPatchContent(int pitch,out IdbFileV2Patch usedPatch, out SubPatchDataBase patchContent)
        {
            usedPatch = null;
            patchContent = null;
            bool subPatchFound = false;

            foreach (PatchChangeEvent patch in Conversion.MidiEventsInfo.PatchChangeEvents)
            {
                if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
                {
                    usedPatch = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);

                    if (usedPatch == null)
                    {
                        Message(MidiErrorCode.E0001, _noteOnEvent, "Instrument", patch.Patch);
                        return MidiConvertResultCode.Error;
                    }

                    // The flag is reset for each matching patch change, so it reflects only the
                    // final patch.
                    subPatchFound = false;
                    foreach (SubPatchDataBase sub in usedPatch.SubPatches)
                    {
                        if (pitch >= sub.MinPitch && pitch <= sub.MaxPitch)
                        {
                            subPatchFound = true;
                            patchContent = sub;

                            if (!usedPatch.SubPatches.Contains(sub))
                            {
                                usedPatch.SubPatches.Add(sub);
                                usedPatch.SubPatches.Sort(SubPatchComparison);
                            }
                        }
                    }

                }

            }

            if (!subPatchFound)
            {
                if (usedPatch == null)
                {
                    Message(MidiErrorCode.E0003, _noteOnEvent, _noteOnEvent.Channel);
                    return MidiConvertResultCode.Error;
                }
                else
                {
                    Message(MidiErrorCode.E0000, _noteOnEvent, usedPatch.Id, string.Empty);
                    return MidiConvertResultCode.Error;
                }
            }

            // The value is computed with 8 and 4000000 fixed. Above 16383 it gives W0002. From
            // 4097 to 16383 it gives W0003, which names the base pitch computed with
            // Config.SystemClock.
            if (PhValueCalculator.CalculatePhValue(pitch, patchContent.BasePitch, patchContent.SourceFileInfo.SampleRate, 8, 4000000, true) > 16383)
            {
                Message(MidiErrorCode.W0002, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name);
                return MidiConvertResultCode.Warning;
            }
            else if (PhValueCalculator.CalculatePhValue(pitch, patchContent.BasePitch, patchContent.SourceFileInfo.SampleRate, 8, 4000000, true) > 4096)
            {
                int basePh = PhValueCalculator.CalculatePhValueRange(patchContent.BasePitch, Config.SystemClock, patchContent.SourceFileInfo.SampleRate, 8);
                Message(MidiErrorCode.W0003, _noteOnEvent, usedPatch.Id, patchContent.SourceFileInfo.Name, Utils.Services.GetPitchName(basePh));
                return MidiConvertResultCode.Warning;
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Sorts ascending by the top of each range: ranges ending at 72 and 60 are ordered 60 then
        /// 72.
        /// </summary>
        private static int SubPatchComparison(SubPatchDataBase x, SubPatchDataBase y)
        {
            return x.MaxPitch.CompareTo(y.MaxPitch);
        }
    }
}
