/*
 * Encodes a program change as the position of the requested patch in the instrument or percussion
 * list supplied by the caller. MIDI channel 10 selects the percussions list and any other channel
 * the instruments list; each is searched by patch Id against the event's program number. The chip
 * form prints a separator and comment, then writes the bare opcode and a second word with channel
 * and index. The SPI form packs the same data into two bytes. The track number is used only to
 * choose the channel in NY5-compatible chip output.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class PatchChangeEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private int _trackNumber;
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventData(PatchChangeEvent patchChangeEvent, MidiEventConvertType eventConvertType, int trackNumber) : base(eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
            _trackNumber = trackNumber;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int MidiChannel = _patchChangeEvent.Channel;
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int instrumentId = _patchChangeEvent.Patch;
            // In NY5-compatible output the percussion test uses the remapped channel, while the
            // list choice on the next line uses the original MIDI channel.
            int channel = config.NY5Compatible ? SpeicalPercussionChannelIndex(_patchChangeEvent.RemappingChannel == 10, _trackNumber) : IcChannelIndex(_patchChangeEvent.RemappingChannel);
            // When no patch has a matching Id, Find returns null and IndexOf gives -1, which the
            // 7-bit mask below writes as 0x7F.
            int instrumentIndex = _patchChangeEvent.Channel == 10 ? percussions.IndexOf(percussions.Find((IdbFileV2Patch x) => x.Id == instrumentId)) : instruments.IndexOf(instruments.Find((IdbFileV2Patch x) => x.Id == instrumentId));

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} " + $"Firmware CH: {channel} " + $"instrument: {instrumentId} " + $"MIDI CH: {MidiChannel}", true);

            codes[0] = (ushort)instruction;
            // The channel goes in bits 8-9 and the index in bits 0-6, so channel 1 with index 5
            // gives 0x105.
            codes[1] = (ushort)((channel << 8) & 0x300 | (instrumentIndex & 0x7F));

            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int channel = IcChannelIndex(_patchChangeEvent.RemappingChannel);
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int instrumentId = _patchChangeEvent.Patch;
            int instrumentIndex = _patchChangeEvent.Channel == 10 ? percussions.IndexOf(percussions.Find((IdbFileV2Patch x) => x.Id == instrumentId)) : instruments.IndexOf(instruments.Find((IdbFileV2Patch x) => x.Id == instrumentId));

            // The channel sits in bits 4-6 beside the opcode's low nibble, and the index fills the
            // second byte.
            codes[0] = (byte)(channel << 4 & 0x70 | instruction & 0xF);
            codes[1] = (byte)(instrumentIndex & 0x7F);

            writer.PrintCode(codes);
        }
    }
}
