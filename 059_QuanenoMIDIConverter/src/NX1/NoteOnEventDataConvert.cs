/*
 * Converts a MIDI note-on into an NX1 note event by first resolving the patch that sounds it. On
 * the percussion channel the note number names the percussion patch. Elsewhere the latest patch
 * change on the channel is searched, and a sub-patch covering the pitch is picked. Used patches
 * and sub-patches are registered in the converter's patch table, and then the note is added to the
 * event list with its location, start time and clamped length.
 */
using System;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.NX1;

internal class NoteOnEventDataConvert : NX1MidiEventConvertFunctionBase
{
    private readonly NoteOnEvent _noteOnEvent;

    public NoteOnEventDataConvert(NX1ConvertMidiEventData convertMidiEventData, NoteOnEvent noteOn,
        NX1QMidiConfig config)
        : base(convertMidiEventData, config)
    {
        _noteOnEvent = noteOn;
    }

    public override MidiConvertResultCode Execute()
    {
        // velocity=0すなわちnoteoffイベント
        if (_noteOnEvent.Velocity != 0)
        {
            IdbFileV2Patch? usedPatch;
            // A percussion note gets a synthetic patch change whose patch is the note number, so
            // the percussion patch enters the patch table the way a real patch change would add
            // it.
            if (MidiEventHelper.IsPercussionChannel(_noteOnEvent.Channel))
            {
                usedPatch = Conversion.IdbFile.PercussionPatches
                    .Find(x => x.Id == _noteOnEvent.NoteNumber);

                var patchChangeEvent = new PatchChangeEvent(_noteOnEvent.AbsoluteTime,
                    _noteOnEvent.Channel, _noteOnEvent.NoteNumber);
                var convertData =
                    new PatchChangeEventDataConvert(Conversion, patchChangeEvent, Config);

                if (convertData.PatchChangeConvertInternal() == MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }
            }
            else
            {
                // Only Error stops the note; a Warning for an out-of-range pitch still lets the
                // note through.
                if (FindUsedPatchContent(_noteOnEvent.NoteNumber, out usedPatch, out var patchContent) ==
                    MidiConvertResultCode.Error)
                {
                    return MidiConvertResultCode.Error;
                }

                // This is the table's own copy made by PatchChangeConvertInternal, so the
                // sub-patches hit by notes collect there, sorted by MaxPitch. First throws if no
                // such entry exists.
                var instrumentPatch = Conversion.PatchTable
                    .First(x => x.Id == usedPatch.Id && !x.IsPercussion);

                if (!instrumentPatch.SubPatches.Contains(patchContent))
                {
                    instrumentPatch.SubPatches.Add(patchContent);
                    instrumentPatch.SubPatches.Sort(SubPatchComparison);
                }
            }

            var location = MidiEventHelper.CalculateMidiLocation(
                Conversion.MidiEventsInfo.TimeSignatures,
                Conversion.MidiEventsInfo.DeltaTicksPerQuarterNote,
                0, _noteOnEvent.AbsoluteTime);

            var noteLength = (int)Conversion.CalculateRealTimeForTimeBase(_noteOnEvent.NoteLength,
                Conversion.FirstTempoEvent.Tempo);

            // Lengths are capped at 0xfff, the largest 12-bit value: a converted length of 5000
            // becomes 4095.
            if (noteLength > 0xfff)
            {
                noteLength = 0xfff;
            }

            var realTime =
                (int)Conversion.CalculateRealTimeForTimeBase(_noteOnEvent.AbsoluteTime,
                    Conversion.FirstTempoEvent.Tempo);

            var noteOnEventData =
                new NoteOnEventData(
                    MidiEventConvertType.NoteOn,
                    realTime, _noteOnEvent, location, usedPatch,
                    noteLength);

            Conversion.EventStates.Add(noteOnEventData);
        }

        return MidiConvertResultCode.Success;
    }

    /// <summary>
    /// Finds the patch and sub-patch for pitch from the patch changes on the note's channel at or
    /// before the note. It returns Error with E0001 for a patch missing from the IDB file, E0003
    /// when no patch change applies, or E0000 when no sub-patch covers the pitch. It returns
    /// Warning with W0006 when the pitch lies too far from the sub-patch's base pitch, and Success
    /// otherwise.
    /// </summary>
    private MidiConvertResultCode FindUsedPatchContent(
        int pitch, out IdbFileV2Patch? result, out SubPatchDataBase patchContent)
    {
        result = null;
        patchContent = null;
        var warning = false;

        // イベントに対応したチャンネルがMidiファイルに存在するかチェックする
        foreach (var patch in Conversion.MidiEventsInfo.PatchChangeEvents)
        {
            // 割り当てられたPatchChangeを後から辿る
            if (_noteOnEvent.Channel == patch.Channel && _noteOnEvent.AbsoluteTime >= patch.AbsoluteTime)
            {
                result = Conversion.IdbFile.InstrumentPatches.Find(x => x.Id == patch.Patch);
                if (result == null)
                {
                    Message(MidiErrorCode.E0001, _noteOnEvent, "Instrument", patch.Patch);
                    return MidiConvertResultCode.Error;
                }

                // warning is reset for each matching change, so it ends true only if the last
                // matching patch has a sub-patch covering the pitch; the last covering sub-patch
                // is kept.
                warning = false;

                foreach (var subPatchContent in result.SubPatches)
                {
                    if (pitch >= subPatchContent.MinPitch && pitch <= subPatchContent.MaxPitch)
                    {
                        warning = true;
                        patchContent = subPatchContent;

                        if (!result.SubPatches.Contains(subPatchContent))
                        {
                            result.SubPatches.Add(subPatchContent);
                            result.SubPatches.Sort(SubPatchComparison);
                        }
                    }
                }
            }
        }

        if (!warning)
        {
            if (result == null)
            {
                Message(MidiErrorCode.E0003, _noteOnEvent, _noteOnEvent.Channel);

                return MidiConvertResultCode.Error;
            }

            if (Conversion.PitchShiftEnable)
            {
                Message(MidiErrorCode.E0000, _noteOnEvent, result.Id, "(Pitch Shift)");
                return MidiConvertResultCode.Error;
            }

            Message(MidiErrorCode.E0000, _noteOnEvent, result.Id, string.Empty);
            return MidiConvertResultCode.Error;
        }

        var usePitch = _noteOnEvent.NoteNumber;

        var basePitch = patchContent.BasePitch;

        // The allowed range is two octaves either side of the base pitch, clamped to 12..119. A
        // base of 60 gives 36..84, so note 90 warns; a base of 20 gives -4, which is raised to 12.
        var minPitch = basePitch - 24;
        var maxPitch = basePitch + 24;

        // Limit range for NEXT1
        if (minPitch < 12)
        {
            minPitch = 12;
        }

        if (maxPitch > 119)
        {
            maxPitch = 119;
        }

        if (usePitch > maxPitch || usePitch < minPitch)
        {
            var baseKeyName = Services.GetPitchName(basePitch);
            Message(MidiErrorCode.W0006, _noteOnEvent, result.Id, patchContent.SourceFileInfo.Name, baseKeyName);

            return MidiConvertResultCode.Warning;
        }

        return MidiConvertResultCode.Success;
    }

    /// <summary>
    /// Orders sub-patches by ascending MaxPitch. List.Sort is unstable, so sub-patches with equal
    /// MaxPitch keep no fixed order.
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
