/*
 * Holds a MIDI tempo event and writes it as an NX1 chip event. ConvertToChip marks in the
 * start-time word whether this is the initial tempo, rounds the tempo to a whole number and splits
 * it over the two data bytes, high byte first. It then prints a separator, a comment and the code
 * bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class TempoEventData : NX1MidiEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;
        private readonly bool _isInitailTempo;

        internal TempoEventData(MidiEventConvertType eventConvertType, int eventStartTime, TempoEvent midiTempoEvent, bool isInitailTempo)
            : base(eventConvertType, eventStartTime)
        {
            _midiTempoEvent = midiTempoEvent;
            _isInitailTempo = isInitailTempo;
        }

        class TempoOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            internal int Tempo
            {
                set
                {
                    this.Event.data1 = (byte)((value & 0xFF00) >> 8);
                    this.Event.data2 = (byte)(value & 0xFF);
                }
            }
        }

        /// <summary>
        /// The initial-tempo flag is shifted to bit 20 and ORed with the start time, so an initial
        /// tempo at start 0 gives 0x00100000 and a later one at 0x60 gives 0x00000060.
        /// </summary>
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            // NX1 BMP 発音コード作成.
            uint itemData0 = (uint)((_isInitailTempo ? 1 : 0) << 20 & 0xFFF00000 | EventStartTime);


            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);
            // NAudio's TempoEvent.Tempo is beats per minute as a double; rounding away from zero
            // turns 120.5 into 121, then the setter keeps its low 16 bits.
            int tempo = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);

            TempoOutputFormatter outputFormatter = new TempoOutputFormatter
            {
                EventStartTime = itemData0,
                EventType = eventCode,
                Tempo = tempo,
            };

            writer.PrintSeparator();
            // The comment prints the tempo event's own Channel field, not a channel mapped through
            // IcChannelIndex.
            writer.PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Tempo: {3}", base.EventStartTime, _midiTempoEvent.Channel, base.MidiEventConvertType, tempo), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
