/*
 * Encodes a note-off as a single NY-7V2 word made of the chip type value and the event's convert
 * serial number; channel, octave and pitch name appear only in the printed comment.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// Wait Time until the Next Note Off Event.
    /// ( Wn ) or ( Wnn ) or ( Wnnn ) or ( Wnnnn ) or ( Wnnnnn )
    /// Note Off Event Data. (ch CH) 
    /// </summary>
    internal class NoteOffEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventData(NoteOffEventSet noteOffEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _noteOffEvent = noteOffEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[1];
            int ch = IcChannelIndex(_noteOffEvent.Channel);
            int ot = Services.GetFirmwareOctaveIndex(_noteOffEvent.NoteNumber);
            int pitch = Services.GetMappingPitch(_noteOffEvent.NoteNumber);            
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int number = _noteOffEvent.ConvertSerialNumber;

            writer.PrintSeparator();
            // The octave shown is the firmware octave index plus one, followed by the raw note
            // number; the serial numbers are printed as the convert number and, in brackets, the
            // global number.
            writer.PrintComment(
                string.Format("Type: {0} ", MidiEventConvertType) +
                string.Format("Pitch: {0}({1}) ", Services.GetPitchText(_noteOffEvent.NoteNumber) + (ot + 1).ToString(), _noteOffEvent.NoteNumber) +
                string.Format("CH: {0} ", ch) +
                string.Format("F/W SN: {0} ({1})", _noteOffEvent.ConvertSerialNumber, _noteOffEvent.GlobalSerialNumber),
                newLine: true);

            // & binds before |, so the serial number's low four bits go to bits 4 to 7: serial 18
            // (0x12) contributes 0x20, the same as serial 2.
            codes[0] = (ushort)(type | (number << 4) & 0xf0);

            writer.PrintCode(codes);
        }
    }
}
