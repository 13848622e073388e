/*
 * Encodes a note-off as a reference to the serial number given when the note was converted, not by
 * its pitch. The chip form writes one 16-bit word of opcode and serial, and its printed comment
 * shows pitch, firmware channel, MIDI channel and both serial numbers for reading the output. The
 * SPI form writes two bytes and adds the firmware channel. Channel indices come from base-class
 * helpers; NY5-compatible output picks the channel from the percussion flag and the track number
 * instead of the remapped channel.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class NoteOffEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventData(NoteOffEventSet noteOffEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _noteOffEvent = noteOffEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];
            // MIDI channel 10 is the percussion channel in NAudio's 1-based numbering. In this
            // method the channel feeds only the printed comment, since the chip code has no
            // channel field.
            int channel = config.NY5Compatible ? SpeicalPercussionChannelIndex(_noteOffEvent.Channel == 10, _noteOffEvent.TrackNumber) : IcChannelIndex(_noteOffEvent.RemappingChannel);
            int MidiChannel = _noteOffEvent.Channel;
            int octave = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            int notePitch = Services.GetMappingPitch(_noteOffEvent.NoteNumber);
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int serial = _noteOffEvent.ConvertSerialNumber;

            writer.PrintSeparator();
            // The octave is shown 1-based, so firmware octave index 3 prints as 4 after the pitch
            // name.
            writer.PrintComment($"Type: {MidiEventConvertType} " + $"Pitch: {Services.GetPitchText(_noteOffEvent.NoteNumber) + (octave + 1).ToString()}({_noteOffEvent.NoteNumber}) " + $"Firmware CH: {channel} " + $"MIDI CH: {MidiChannel} " + $"F/W SN: {_noteOffEvent.ConvertSerialNumber} ({_noteOffEvent.GlobalSerialNumber})", true);

            // & binds before |, so the serial's low 4 bits are ORed onto the opcode, and serial 18
            // is written as 2.
            codes[0] = (ushort)(instruction | serial & 0xF);

            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int channel = IcChannelIndex(_noteOffEvent.RemappingChannel);
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int serial = _noteOffEvent.ConvertSerialNumber;

            // The channel goes in bits 4-6 and the opcode in bits 0-3. The second byte keeps only
            // the serial's low 3 bits, so serial 10 is written as 2.
            codes[0] = (byte)(((channel << 4) & 0x70) | instruction & 0xF);
            codes[1] = (byte)(serial & 0x7);

            writer.PrintCode(codes);
        }
    }
}
