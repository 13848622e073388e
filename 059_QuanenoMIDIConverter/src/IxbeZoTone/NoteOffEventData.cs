/*
 * Encodes a note-off as one code word built from the firmware channel, the conversion serial
 * number and bit fields of the tone event value. The word is printed after a separator and a
 * comment giving the pitch, channels and serial numbers.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class NoteOffEventData : IxbeZoToneEventConvertDataBase
    {
        readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventData(NoteOffEventSet noteOffEvent, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _noteOffEvent = noteOffEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int firmwareChannel = IcChannelIndex(_noteOffEvent.RemappingChannel);
            int midiChannel = _noteOffEvent.Channel;
            int firmwareOctaveIndex = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            int firmwareNoteIndex = Services.GetMappingPitch(_noteOffEvent.NoteNumber);
            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            int serial = _noteOffEvent.ConvertSerialNumber;

            // Splits the tone event value: its bits 1–4 become a four-bit field and bit 0 a
            // one-bit flag, which are placed apart in the code word.
            byte octaveIndex = (byte)((toneEventValue & 0x1E) >> 1);
            byte toneEvent = (byte)((toneEventValue & 0x01));

            writer.PrintSeparator();
            // The octave index appears only in this text, shown plus one next to the pitch name.
            writer.PrintComment($"Type: {MidiEventConvertType} " +
                $"Pitch: {Services.GetPitchText(_noteOffEvent.NoteNumber) + (firmwareOctaveIndex + 1).ToString()}({_noteOffEvent.NoteNumber}) " +
                $"Firmware CH: {firmwareChannel} " +
                $"MIDI CH: {midiChannel} " +
                $"F/W SN: {_noteOffEvent.ConvertSerialNumber} ({_noteOffEvent.GlobalSerialNumber})");

            // Layout: tone bits in 6–9, firmware channel in 4–5, flag in bit 3 and serial number
            // in bits 0–2. Only the serial modulo 8 survives, so serial 9 is written as 1.
            codes[0] = (ushort)((octaveIndex << 6 & 0x3C0) | (firmwareChannel << 4 & 0x30) | (toneEvent << 3 & 0x8) | (serial & 0x7));
            writer.PrintCode(codes);
        }
    }
}
