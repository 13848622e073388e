/*
 * Turns a MIDI tempo event into a two-word NY-7V2 tempo command: the first word holds only the
 * chip type value, the second the rounded tempo.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// Current Tempo Event Datas. ( Tm Tn ) 
    /// </summary>
    internal class CurrentTempoEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;

        internal CurrentTempoEventData(TempoEvent midiTempoEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _midiTempoEvent = midiTempoEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Rounding is away from zero, so 120.5 becomes 121 while 120.4 becomes 120.
            int tempo = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);

            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0} Tempo: {1}", MidiEventConvertType, tempo), newLine: true);

            codes[0] = (ushort)(type & 0xfff);
            // The low eight bits of the tempo move to bits 4 to 11, so 120 (0x78) gives 0x780;
            // higher bits drop, so 300 (0x12C) gives 0x2C0.
            codes[1] = (ushort)((tempo << 4) & 0xff0);

            writer.PrintCode(codes);
        }
    }
}
