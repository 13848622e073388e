/*
 * Encodes a pitch-wheel change using an index computed before this object is built, so the raw
 * wheel value appears only in the printed comment. Both forms take the channel from IcChannelIndex
 * on the remapped channel, with no NY5-compatible branch. The chip form writes the bare opcode and
 * then a word with channel and index. The SPI form writes the channel and opcode nibble in one
 * byte and the index in the next.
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
    internal class PitchBendEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        /// <summary>
        /// Already-converted wheel index, of which only the low 8 bits are packed.
        /// </summary>
        private readonly int _convertPitchWheelIndex;

        internal PitchBendEventData(PitchWheelChangeEvent pitchWheelChangeEvent, int convertPitchWheelIndex, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            _convertPitchWheelIndex = convertPitchWheelIndex;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int channel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            int MidiChannel = _pitchWheelChangeEvent.Channel;
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _convertPitchWheelIndex;

            writer.PrintSeparator();
            // The MIDI wheel value 0-16383 is shown centred on 8192, so the rest position prints
            // as 0 and full down as -8192.
            writer.PrintComment($"Type: {MidiEventConvertType} Firmware CH: {channel} Value: {_pitchWheelChangeEvent.Pitch - 8192} MIDI CH: {MidiChannel}", true);

            codes[0] = (ushort)instruction;
            // The channel goes in bits 8-9 and the index in bits 0-7, so channel 2 with index 64
            // gives 0x240.
            codes[1] = (ushort)((channel << 8) & 0x300 | (pitch & 0xFF));

            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int channel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _convertPitchWheelIndex;

            // These are the same fields in byte form: channel in bits 4-6, opcode in bits 0-3,
            // then the index.
            codes[0] = (byte)(channel << 4 & 0x70 | instruction & 0xF);
            codes[1] = (byte)(pitch & 0xFF);

            writer.PrintCode(codes);
        }
    }
}
