/*
 * Queues an IxbeZoTone instrument-change event for a MIDI program change and makes sure the patch
 * table holds an entry for that instrument. Program changes on the percussion channel are dropped
 * with Success. Otherwise the timeline, delta-time event and ChangeInstrument event are written
 * before the instrument is checked, so an unknown patch number still leaves the event queued while
 * returning Error with E0001.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    class PatchChangeEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiEventData, PatchChangeEvent patchChange, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
            _patchChangeEvent = patchChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_patchChangeEvent != null)
            {
                if (MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
                {
                    return MidiConvertResultCode.Success;
                }

                this.Conversion.TimeLine = this.Conversion.UpdateTimeLine(this.Conversion.TimeLine, _patchChangeEvent.AbsoluteTime);
                this.Conversion.AppendDeltaTimeEvent((int)this.Conversion.TimeLine.DeltaTime);
                this.Conversion.EventStates.Add(new PatchChangeEventData(_patchChangeEvent, MidiEventConvertType.ChangeInstrument));
                return PatchChangeConvertInternal();
            }

            return MidiConvertResultCode.Success;
        }

        private MidiConvertResultCode PatchChangeConvertInternal()
        {
            if (MidiEventHelper.IsPercussionChannel(_patchChangeEvent.Channel))
            {
                return MidiConvertResultCode.Success;
            }

            var instrument = this.Conversion.IdbFile.InstrumentPatches.FindPatchById(_patchChangeEvent.Patch);
            if (instrument == null)
            {
                Message(MidiErrorCode.E0001, _patchChangeEvent, "Instrument", _patchChangeEvent.Patch);
                return MidiConvertResultCode.Error;
            }

            // When the table already has an entry for this id and percussion flag, nothing is
            // added.
            if (!this.Conversion.PatchTable.TryGetPatch(instrument.Id, instrument.IsPercussion, out var patch))
            {
                // Percussion instruments go in as the file's own object; melodic ones get a new
                // patch with the same id and name and no sub-patches, which note-on conversion
                // later fills with only the sub-patches notes use.
                patch = instrument.IsPercussion ? instrument : new IdbFileV2Patch(instrument.Id, instrument.Name, instrument.IsPercussion);
                this.Conversion.PatchTable.Add(patch);
            }

            return MidiConvertResultCode.Success;
        }
    }
}
