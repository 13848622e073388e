/*
 * Encodes a program change for the NY6 chip, as two 16-bit words with a comment header or as two
 * SPI bytes. The patch number from the MIDI event is turned into a position in the instrument
 * list, or in the percussion list when the MIDI channel is 10, and the chip receives that
 * position. Both forms put the channel in bits 4–6 and the event value in bits 0–3 of the first
 * unit.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class PatchChangeEventData : NY6MidiEventConvertDataBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventData(PatchChangeEvent patchChangeEvent, 
            MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var channel = IcChannelIndex(_patchChangeEvent.RemappingChannel);
            var midiChannel = _patchChangeEvent.Channel;
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var instrumentId = _patchChangeEvent.Patch;
            // The sound number is an index into the list passed in, not the patch id. When no
            // entry has that id, Find returns null, IndexOf gives -1 and the mask below turns it
            // into 127.
            var soundNumber = _patchChangeEvent.Channel == 10
                ? percussions.IndexOf(percussions.Find(x => x.Id == instrumentId))
                : instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));
            
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}" +
                                $" Firmware CH: {channel}" +
                                $" instrument: {instrumentId}" +
                                $" MIDI CH: {midiChannel}", true);
            code[0] = (ushort)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            // Seven bits allow sound numbers from 0 to 127.
            code[1] = (ushort)(soundNumber & 0b1111111);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var channel = IcChannelIndex(_patchChangeEvent.RemappingChannel);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var instrumentId = _patchChangeEvent.Patch;
            // This is the same lookup as in the word form, so both encodings agree on the number.
            var soundNumber = _patchChangeEvent.Channel == 10
                ? percussions.IndexOf(percussions.Find(x => x.Id == instrumentId))
                : instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));
            code[0] = (byte)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            code[1] = (byte)(soundNumber & 0b1111111);
            writer.PrintCode(code);
        }
    }
}
