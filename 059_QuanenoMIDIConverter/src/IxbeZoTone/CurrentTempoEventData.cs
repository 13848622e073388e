/*
 * Encodes a tempo change as two output words: a header holding the tone event type, then the tempo
 * value. NAudio's TempoEvent.Tempo gives beats per minute as a double, which is rounded before
 * packing.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class CurrentTempoEventData : IxbeZoToneEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;

        internal CurrentTempoEventData(TempoEvent midiTempoEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            this._midiTempoEvent = midiTempoEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] data = new ushort[2];

            int type = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);

            // Midpoints round away from zero, so 120.5 becomes 121 rather than the even 120.
            int tempo = (int)System.Math.Round(this._midiTempoEvent.Tempo, System.MidpointRounding.AwayFromZero);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Tempo: {tempo}", true);

            // The low six bits of the type fill bits 4–9, and bits 0–3 stay zero.
            data[0] = (ushort)((type << 4) & 0b1111110000);

            // Only the low 8 bits are kept, so a tempo of 300 is written as 44.
            data[1] = (ushort)(tempo & 0b11111111);

            writer.PrintCode(data);
        }
    }
}
