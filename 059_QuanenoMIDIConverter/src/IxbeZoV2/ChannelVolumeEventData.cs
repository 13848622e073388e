/*
 * Converts a MIDI volume control change into a two-value chip record, in one of two layouts.
 * ConvertToChip writes a separator, a readable comment and two 16-bit words: the event number,
 * then the channel and volume packed together. ConvertToSPIChip writes only two bytes: the channel
 * and event number packed into the first, the volume in the second. Both layouts pick the chip
 * channel the same way. MIDI channel 10 keeps its own number, and every other channel is first
 * mapped through RemappingChannel.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    /// <summary>
    /// Channel volume for IxbeZoV2 chips, emitted either as 16-bit words or as SPI bytes.
    /// </summary>
    internal class ChannelVolumeEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ChannelVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] data = new ushort[2];
            int midiChannel = _controlChangeEvent.Channel;
            int index = midiChannel == 10 ? IcChannelIndex(midiChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            // The word layout takes its event number from the IxbeZoV2-specific lookup, while the
            // SPI layout below uses GetMidiEventValue.
            int eventNumber = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int velocity = _controlChangeEvent.ControllerValue;
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0} Firmware CH: {1} Volume: {2} MIDI CH: {3}", MidiEventConvertType, index, velocity, midiChannel), true);
            data[0] = (ushort)(eventNumber);
            // The channel goes in bits 7-9 and the volume in bits 0-6, because & binds tighter
            // than |. For example, index 2 and volume 100 give 0x100 | 0x64 = 0x164.
            data[1] = (ushort)((index << 7) & 0x380 | velocity & 0x7F);
            writer.PrintCode(data);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] data = new byte[2];
            int midiChannel = _controlChangeEvent.Channel;
            int index = midiChannel == 10 ? IcChannelIndex(midiChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            int eventNumber = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int velocity = _controlChangeEvent.ControllerValue;
            // The channel goes in bits 4-6 and the event number in the low nibble. For example,
            // index 3 and event 5 give 0x35. An index of 8 or more loses its high bits.
            data[0] = (byte)((index << 4) & 0x70 | eventNumber & 0x0F);
            data[1] = (byte)(velocity & 0x7F);
            writer.PrintCode(data);
        }
    }
}
