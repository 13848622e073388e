/*
 * Converts a program change. Execute advances the timeline and, for instrument channels only,
 * queues a ChangeInstrument event followed by AppendLongDeltaTimeEvent with the same delta. It
 * then registers the patch through PatchChangeConvertInternal. Drum switches are queued by
 * NoteOnEventDataConvert, which also calls PatchChangeConvertInternal directly.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class PatchChangeEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventDataConvert(NY7ConvertMidiEventData convertMidiEventData, PatchChangeEvent patchChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _patchChangeEvent = patchChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_patchChangeEvent != null)
            {
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _patchChangeEvent.AbsoluteTime);

                if (!MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
                {
                    Conversion.EventStates.Add(new PatchChangeEventData((int) Conversion.TimeLine.DeltaTime, _patchChangeEvent, MidiEventConvertType.ChangeInstrument));
                    Conversion.AppendLongDeltaTimeEvent((int) Conversion.TimeLine.DeltaTime);
                }

                return PatchChangeConvertInternal();
            }

            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Only Execute checks for null, so callers must pass a non-null event. The id is looked up
        /// in the percussion or instrument list according to the channel, and a missing id fails
        /// with E0001. A PatchTable entry is added only when none exists with the same id and
        /// percussion flag.
        /// </summary>
        internal MidiConvertResultCode PatchChangeConvertInternal()
        {
            var id = _patchChangeEvent.Patch;
            var type = MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel);
            var usedPatch = (type ? Conversion.IdbFile.PercussionPatches : Conversion.IdbFile.InstrumentPatches).FindPatchById(id);
            if (usedPatch == null)
            {
                Message(MidiErrorCode.E0001, _patchChangeEvent, type ? "Percussion" : "Instrument", id);
                return MidiConvertResultCode.Error;
            }

            IdbFileV2Patch newPatch;
            if (Conversion.PatchTable.TryGetPatch(usedPatch.Id, usedPatch.IsPercussion, out newPatch))
            {
                Conversion.PatchTable.IndexOf(newPatch);
            }
            else
            {
                // A drum patch is shared as is, sub-patches included. An instrument gets a new
                // patch built from its id, name and flag, whose sub-patches NoteOnEventDataConvert
                // adds as notes use them.
                newPatch = usedPatch.IsPercussion ? usedPatch : new IdbFileV2Patch(usedPatch.Id, usedPatch.Name, usedPatch.IsPercussion);
                Conversion.PatchTable.Add(newPatch);
                Conversion.PatchTable.IndexOf(newPatch);
            }

            return MidiConvertResultCode.Success;
        }
    }
}
