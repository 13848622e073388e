/*
 * Encodes a tempo meta event as a two-unit NY6 command: the first unit carries only the event type
 * and the second the rounded tempo. ConvertToChip annotates the output with a separator and a
 * comment, while ConvertToSPIChip writes the same values as bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class CurrentTempoEventData : NY6MidiEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;

        internal CurrentTempoEventData(TempoEvent midiTempoEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _midiTempoEvent = midiTempoEvent;
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Rounding away from zero turns a tempo of 120.5 into 121, where banker's rounding
            // would give 120.
            var tempo = (int) System.Math.Round(_midiTempoEvent.Tempo, System.MidpointRounding.AwayFromZero);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Tempo: {tempo}", true);
            code[0] = (ushort)((type & 15));
            // Only the low eight bits reach the code, so a rounded tempo of 300 is stored as 44
            // while the printed comment still shows 300.
            code[1] = (ushort)(tempo & 0xFF);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var tempo = (int) System.Math.Round(_midiTempoEvent.Tempo, System.MidpointRounding.AwayFromZero);
            // The upper nibble of the first unit stays zero in both forms.
            code[0] = (byte)((type & 15));
            code[1] = (byte)(tempo & 0xFF);
            writer.PrintCode(code);
        }
    }
}
