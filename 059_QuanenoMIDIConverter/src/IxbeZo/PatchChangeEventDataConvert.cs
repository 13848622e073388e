/*
 * Converts a MIDI program change and makes sure the referenced patch exists in the IDB file and
 * appears once in Conversion.PatchTable. Melodic channels get a delta plus a ChangeInstrument
 * entry at the change's time. Percussion channels only have their timeline moved, since
 * NoteOnEventDataConvert emits drum changes per note number. NoteOnEventDataConvert also calls
 * PatchChangeConvertInternal directly with a built patch change to register drum patches.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class PatchChangeEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;
        /// <summary>
        /// Passed into each ChangeInstrument entry that this converter emits.
        /// </summary>
        private int _trackNumber;

        internal PatchChangeEventDataConvert(
            IxbeZoConvertMidiEventData convertMidiEventData,
            PatchChangeEvent patchChange,
            IxbeZoQMidiConfig config,
            int trackNumber)
            : base(convertMidiEventData, config)
        {
            this._patchChangeEvent = patchChange;
            this._trackNumber = trackNumber;
        }

        public override MidiConvertResultCode Execute()
        {
            // A null event is ignored and counts as Success.
            if (this._patchChangeEvent != null)
            {
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, this._patchChangeEvent.AbsoluteTime);

                if (!MidiEventHelper.IsPercussionChannel(this._patchChangeEvent.Channel))
                {
                    Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                    Conversion.EventStates.Add(new PatchChangeEventData(this._patchChangeEvent, MidiEventConvertType.ChangeInstrument, _trackNumber));
                }

                // Runs after the entry is added, so an unknown patch still leaves its entry in
                // EventStates before Error is returned.
                return PatchChangeConvertInternal();
            }

            return MidiConvertResultCode.Success;
        }

        public MidiConvertResultCode PatchChangeConvertInternal()
        {
            bool isPercussion = MidiEventHelper.IsPercussionChannel(this._patchChangeEvent.Channel);

            // The channel decides which IDB table is searched, so a program number valid for
            // instruments may be missing from the percussion table, and the reverse.
            var patchTable = isPercussion ? Conversion.IdbFile.PercussionPatches : Conversion.IdbFile.InstrumentPatches;
            var patchData = patchTable.FindPatchById(_patchChangeEvent.Patch);
            if (patchData == null)
            {
                Message(MidiErrorCode.E0001, _patchChangeEvent, new object[] { isPercussion ? "Percussion" : "Instrument", _patchChangeEvent.Patch });
                return MidiConvertResultCode.Error;
            }

            // Each id and percussion flag is registered once; later changes to the same program
            // find the existing entry and add nothing.
            if (!Conversion.PatchTable.TryGetPatch(patchData.Id, patchData.IsPercussion, out var tmpPatchData))
            {
                // Percussion entries reuse the IDB patch itself. Instrument entries start as a new
                // patch built from only id, name and flag, and NoteOnEventDataConvert later adds
                // the sub-patches that notes actually use.
                tmpPatchData = patchData.IsPercussion ? patchData : new Quaneno.Audio.Idb2.IdbFileV2Patch(patchData.Id, patchData.Name, patchData.IsPercussion);
                Conversion.PatchTable.Add(tmpPatchData);
            }

            return MidiConvertResultCode.Success;
        }
    }
}
