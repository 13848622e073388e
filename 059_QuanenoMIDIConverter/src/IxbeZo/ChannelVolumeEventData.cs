/*
 * Encodes one MIDI volume controller event as a two-value chip command. ConvertToChip prints a
 * separator, a readable comment line and the values as 16-bit words, while ConvertToSPIChip prints
 * the same two values as bytes with no comment. Channel 10 keeps its own channel number for the
 * firmware index, and every other channel goes through its remapped channel first.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class ChannelVolumeEventData : IxbeZoMidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;
        
        internal ChannelVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var valueToWrite = new ushort[2];
            var actualChannel = _controlChangeEvent.Channel;
            var firmwareChannel = (actualChannel == 10) ? IcChannelIndex(actualChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var volume = _controlChangeEvent.ControllerValue;

            writer.PrintSeparator();
            writer.PrintComment($@"Type: {MidiEventConvertType} Firmware CH: {firmwareChannel} Volume: {volume} MIDI CH: {actualChannel}", true);

            // Shift binds tighter than &, so the channel lands in bits 4-6 and the event code in
            // bits 0-3. Channel 3 with code 0x5 gives 0x30 | 0x05 = 0x35, while channel 9 keeps
            // only 0x10.
            valueToWrite[0] = (ushort)((firmwareChannel << 4 & 0x70) | (eventValue & 0x0F));
            // The second value is the controller value cut to 7 bits, 0-127.
            valueToWrite[1] = (ushort)(volume & 0x7F);
            writer.PrintCode(valueToWrite);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var valueToWrite = new byte[2];
            var actualChannel = _controlChangeEvent.Channel;
            var firmwareChannel = (actualChannel == 10) ? IcChannelIndex(actualChannel) : IcChannelIndex(_controlChangeEvent.RemappingChannel);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var volume = _controlChangeEvent.ControllerValue;

            // Same layout as the word output; after masking, both values fit in a byte.
            valueToWrite[0] = (byte)((firmwareChannel << 4 & 0x70) | (eventValue & 0x0F));
            valueToWrite[1] = (byte)(volume & 0x7F);
            writer.PrintCode(valueToWrite);
        }
    }
}
