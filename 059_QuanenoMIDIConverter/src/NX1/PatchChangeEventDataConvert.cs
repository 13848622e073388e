/*
 * Converts a MIDI patch change. On a melodic channel it adds a change-instrument event, and on any
 * channel it makes sure the named patch is in the converter's patch table. NoteOnEventDataConvert
 * also calls PatchChangeConvertInternal directly for percussion notes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NX1;

internal class PatchChangeEventDataConvert : NX1MidiEventConvertFunctionBase
{
    private readonly PatchChangeEvent? _patchChangeEvent;

    public PatchChangeEventDataConvert(NX1ConvertMidiEventData convertMidiEventData,
        PatchChangeEvent? patchChange, NX1QMidiConfig config) : base(convertMidiEventData, config)
    {
        _patchChangeEvent = patchChange;
    }

    public override MidiConvertResultCode Execute()
    {
        // A null event adds nothing and reports Success.
        if (_patchChangeEvent != null)
        {
            // Percussion channels get no instrument event, because there the patch is chosen per
            // note.
            if (!MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
            {
                var realTime =
                    (int)Conversion.CalculateRealTimeForTimeBase(_patchChangeEvent.AbsoluteTime,
                        Conversion.FirstTempoEvent.Tempo);
                var patchChangeEventData =
                    new PatchChangeEventData(
                        MidiEventConvertType.ChangeInstrument,
                        realTime, _patchChangeEvent.Channel, _patchChangeEvent.Patch);

                Conversion.EventStates.Add(patchChangeEventData);
            }

            return PatchChangeConvertInternal();
        }

        return MidiConvertResultCode.Success;
    }

    /// <summary>
    /// Looks the patch up among the percussion or instrument patches, chosen by channel, and
    /// reports E0001 and Error when it is missing. It expects a non-null event: Execute checks
    /// first, and the note-on path passes a new one.
    /// </summary>
    internal MidiConvertResultCode PatchChangeConvertInternal()
    {
        var patch = _patchChangeEvent.Patch;
        var isPercussion = MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel);

        var targetPatch = (isPercussion ? Conversion.IdbFile.PercussionPatches : Conversion.IdbFile.InstrumentPatches)
            .FindPatchById(patch);
        if (targetPatch == null)
        {
            Message(MidiErrorCode.E0001, _patchChangeEvent, isPercussion ? "Percussion" : "Instrument", patch);
            return MidiConvertResultCode.Error;
        }

        // Each patch id and percussion flag enters the table once. Percussion patches go in as
        // they are. An instrument gets a new patch holding only its id, name and flag, and note
        // conversion fills in its sub-patches.
        if (Conversion.PatchTable.TryGetPatch(targetPatch.Id, targetPatch.IsPercussion, out var usedPatch))
        {
            Conversion.PatchTable.IndexOf(usedPatch);
        }
        else
        {
            usedPatch = targetPatch.IsPercussion
                ? targetPatch
                : new IdbFileV2Patch(targetPatch.Id, targetPatch.Name, targetPatch.IsPercussion);

            Conversion.PatchTable.Add(usedPatch);
            Conversion.PatchTable.IndexOf(usedPatch);
        }

        return MidiConvertResultCode.Success;
    }
}
