/*
 * Handles program changes and records which patches the conversion needs. Execute moves the shared
 * timeline for every patch change, but only non-percussion channels get a delta-time event and a
 * queued PatchChangeEventData tagged with the track number. PatchChangeConvertInternal then
 * registers the patch. NoteOnEventDataConvert also calls PatchChangeConvertInternal directly for
 * percussion notes, so that method expects a non-null event.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class PatchChangeEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;
        private int _trackNumber;

        internal PatchChangeEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiEventData, PatchChangeEvent patchChange, IxbeZoQMidiConfig config, int trackNumber)
            : base(convertMidiEventData, config)
        {
            _patchChangeEvent = patchChange;
            _trackNumber = trackNumber;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_patchChangeEvent != null)
            {
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _patchChangeEvent.AbsoluteTime);

                // On a percussion channel the program change produces no chip data, but the
                // timeline is still advanced.
                if (!MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
                {
                    Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
                    Conversion.EventStates.Add(new PatchChangeEventData(_patchChangeEvent, MidiEventConvertType.ChangeInstrument, _trackNumber));
                }

                return PatchChangeConvertInternal();
            }
            else
            {
                return MidiConvertResultCode.Success;
            }
        }

        public MidiConvertResultCode PatchChangeConvertInternal()
        {
            var isPercussion = MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel);
            // The channel picks which IDB table is searched, and an Id missing there is error
            // E0001.
            var idbTableToUse = isPercussion ? Conversion.IdbFile.PercussionPatches : Conversion.IdbFile.InstrumentPatches;
            var patchInfo = idbTableToUse.FindPatchById(_patchChangeEvent.Patch);

            if (patchInfo == null)
            {
                Message(MidiErrorCode.E0001, _patchChangeEvent, isPercussion ? "Percussion" : "Instrument", _patchChangeEvent.Patch);
                return MidiConvertResultCode.Error;
            }

            if (!Conversion.PatchTable.TryGetPatch(patchInfo.Id, patchInfo.IsPercussion, out var tmpPatchTable))
            {
                // On first use a percussion patch is stored as its IDB entry, while an instrument
                // gets a new entry with the same Id and name, to which NoteOnEventDataConvert adds
                // the key zones that notes actually use.
                tmpPatchTable = patchInfo.IsPercussion ? patchInfo : new IdbFileV2Patch(patchInfo.Id, patchInfo.Name, patchInfo.IsPercussion);
                Conversion.PatchTable.Add(tmpPatchTable);
            }
            return MidiConvertResultCode.Success;
        }
    }
}
