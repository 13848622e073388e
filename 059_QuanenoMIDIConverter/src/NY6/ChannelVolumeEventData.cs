/*
 * Encodes a MIDI channel-volume control change as a two-unit NY6 command. The first unit packs the
 * firmware channel index with the event type and the second holds the volume. ConvertToChip prints
 * a separator and a readable comment before writing 16-bit words. ConvertToSPIChip writes the same
 * two values as bytes with no annotation.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class ChannelVolumeEventData : NY6MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ChannelVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var origChannel = _controlChangeEvent.Channel;
            // MIDI channel 10 keeps its original number. Every other channel is turned into a
            // firmware index from the event's RemappingChannel instead.
            var channel = origChannel == 10 ? IcChannelIndex(origChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var volume = _controlChangeEvent.ControllerValue;
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Firmware CH: {channel} Volume: {volume} MIDI CH: {origChannel}", true);
            // Mask 112 keeps three channel bits at positions 4 to 6, and mask 15 keeps the type
            // nibble, so only channel indexes 0 to 7 fit. Channel 3 with type 5 gives 48 | 5 = 53,
            // and the volume keeps its 7 bits (0 to 127).
            code[0] = (ushort)(((channel << 4) & 112) | (type & 15));
            code[1] = (ushort)(volume & 127);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var origChannel = _controlChangeEvent.Channel;
            var channel = origChannel == 10 ? IcChannelIndex(origChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var volume = _controlChangeEvent.ControllerValue;
            // The layout matches ConvertToChip, and both values fit in a byte because every mask
            // stops at bit 6.
            code[0] = (byte)(((channel << 4) & 112) | (type & 15));
            code[1] = (byte)(volume & 127);
            writer.PrintCode(code);
        }
    }
}
