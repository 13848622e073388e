/*
 * Writes a MIDI program change as a three-word chip event. ConvertToChip translates the MIDI patch
 * number into a position within the instrument or percussion patch list passed to it. The words
 * are the 12-bit delta, the channel with the event type code, and that list position.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class PatchChangeEventData : NY7MidiEventConvertDataBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventData(int eventDeltaTime, PatchChangeEvent patchChangeEvent, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions,
            NY7QMidiConfig config)
        {
            var code = new ushort[3];
            var delta = (int)EventDeltaTime;
            var ch = IcChannelIndex(_patchChangeEvent.Channel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var instrumentId = _patchChangeEvent.Patch;
            // NAudio numbers channels 1–16, so channel 10 searches the percussion list and every
            // other channel searches the instrument list. For example, if patch 5 matches the
            // third instrument, the result is 2. If no patch has that Id, Find returns null and
            // IndexOf gives -1, which the mask below turns into 0xFF.
            var instrument = _patchChangeEvent.Channel == 10 ? percussions.IndexOf(percussions.Find(x => x.Id == instrumentId)) :
                instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));

            writer.PrintSeparator();
            // The readable comment shows the MIDI patch number, not the list position that is
            // actually written.
            writer.PrintComment($"DeltaTime: {delta} CH: {ch} Type: {MidiEventConvertType} instrument: {instrumentId}");
            code[0] = (ushort)(delta & 0x0fff);
            code[1] = (ushort)(((ch << 4) & 0x00f0) | (type & 0x000f));
            code[2] = (ushort)(instrument & 0x00ff);
            writer.PrintCode(code);
        }
        
    }
}
