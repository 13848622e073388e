/*
 * Handles program changes for NY7V2. Execute moves the timeline to the event's tick. Only on a
 * non-percussion channel does it also append a delta and queue a ChangeInstrument record. In both
 * cases it then calls PatchChangeConvertInternal, which looks up the patch and adds it to the
 * shared PatchTable once. NoteOnEventDataConvert calls PatchChangeConvertInternal directly for
 * percussion notes. A null event returns Success with no effect.
 */
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class PatchChangeEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, PatchChangeEvent patchChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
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
                    Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    Conversion.EventStates.Add(new PatchChangeEventData(_patchChangeEvent, MidiEventConvertType.ChangeInstrument));
                }
                return PatchChangeConvertInternal();
            }
            return MidiConvertResultCode.Success;
        }

        internal MidiConvertResultCode PatchChangeConvertInternal()
        {
            int select = _patchChangeEvent.Patch;
            bool percussive = MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel);
            IdbFileV2Patch usedPatch, patch;

            // The channel picks the percussion or the instrument list. A missing id reports E0001
            // with the matching label and the patch number, and returns Error.
            if ((patch = (percussive ? Conversion.IdbFile.PercussionPatches : Conversion.IdbFile.InstrumentPatches).FindPatchById(select)) == null)
            {
                Message(MidiErrorCode.E0001, _patchChangeEvent, percussive ? "Percussion" : "Instrument", select);
                return MidiConvertResultCode.Error;
            }

            if (Conversion.PatchTable.TryGetPatch(patch.Id, patch.IsPercussion, out usedPatch))
            {
                Conversion.PatchTable.IndexOf(usedPatch);
            }
            else
            {
                // A percussion patch is added as the same object. An instrument gets a new entry
                // built from its id, name and flag only, and NoteOnEventDataConvert later adds the
                // sub-patches that notes actually use.
                usedPatch = patch.IsPercussion ? patch :
                        new IdbFileV2Patch(patch.Id, patch.Name, patch.IsPercussion);
                Conversion.PatchTable.Add(usedPatch);
                Conversion.PatchTable.IndexOf(usedPatch);
            }
            return MidiConvertResultCode.Success;
        }
    }
}
