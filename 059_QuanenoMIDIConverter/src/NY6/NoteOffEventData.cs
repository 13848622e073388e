/*
 * Encodes a note-off into NY6 command data, either as 16-bit words with a readable comment header
 * or as SPI bytes without one. The channel comes from the remapped channel through IcChannelIndex,
 * and the octave and pitch come from the note number. The low four bits of every first word or
 * byte hold the event value. With code-size optimization the word form shrinks to a single word
 * that carries the note's serial number instead of its octave and pitch.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class NoteOffEventData : NY6MidiEventConvertDataBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventData(
            NoteOffEventSet noteOffEvent, 
            MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _noteOffEvent = noteOffEvent;
        }

        internal override void ConvertToChip(
            IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions,
            NY6QMidiConfig config)
        {
            var channel = IcChannelIndex(_noteOffEvent.RemappingChannel);
            var midiChannel = _noteOffEvent.Channel;
            var octave = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            var pitch = Services.GetMappingPitch(_noteOffEvent.NoteNumber);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var serialNumber = _noteOffEvent.ConvertSerialNumber;

            writer.PrintSeparator();
            // The printed pitch name uses octave + 1, so a firmware octave index of 3 shows as
            // octave 4.
            writer.PrintComment(
                "Type: " + $"{MidiEventConvertType} " +
                $"Pitch: {Services.GetPitchText(_noteOffEvent.NoteNumber) + (octave + 1)}" +
                $"({_noteOffEvent.NoteNumber}) " +
                $"Firmware CH: {channel} " +
                $"MIDI CH: {midiChannel}", true);
            ushort[] code;

            if (config.CodeSizeOptimization)
            {
                writer.PrintComment( 
                    $" F/W SN: {_noteOffEvent.ConvertSerialNumber}" +
                    $" ({_noteOffEvent.GlobalSerialNumber})", false);
                // Bits 7–9 hold the serial number, bits 4–6 the channel and bits 0–3 the event
                // value. Serial 2, channel 3 and value 5 give 256 + 48 + 5 = 309, and any serial
                // bits above the third are lost.
                code = new ushort[]
                {
                    (ushort)(((serialNumber << 7) & 0b1110000000) | ((channel << 4) & 0b1110000) | (eventValue & 0b1111))
                };
            }
            else
            {
                // Without optimization the octave takes bits 7–9 in place of the serial number,
                // and the pitch goes into the low four bits of a second word.
                code = new ushort[]
                {
                    (ushort)(((octave << 7) & 0b1110000000) | ((channel << 4) & 0b1110000) | (eventValue & 0b1111)),
                    (ushort)(pitch & 0b1111)
                };
            }
            
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(
            IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions,
            NY6QMidiConfig config)
        {
            var code = new byte[2];
            var channel = IcChannelIndex(_noteOffEvent.RemappingChannel);
            var octave = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            var pitch = Services.GetMappingPitch(_noteOffEvent.NoteNumber);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            // Only channel indices 0–7 fit bits 4–6; an index of 9 would be written as 1.
            code[0] = (byte)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            // The pitch fills the high nibble and the octave the low three bits, so pitch 9 with
            // octave 4 gives 0x94.
            code[1] = (byte)(((pitch << 4) & 0b11110000) | (octave & 0b111));
            
            writer.PrintCode(code);
        }
    }
}
