/*
 * Holds a tempo count and writes it as two 16-bit words: the event number cut to 12 bits, then the
 * count shifted into bits 4-11.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class TempoCountEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly int _tempoCount;

        internal TempoCountEventData(int tempoCount, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _tempoCount = tempoCount;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] data = new ushort[2];
            int tempo = _tempoCount;
            int eventNumber = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0}", MidiEventConvertType), true);
            data[0] = (ushort)(eventNumber & 0xFFF & 0xFFF);
            // For example, a count of 20 gives 20 << 4 = 0x140. Counts above 255 lose their high
            // bits to the 0xFF0 mask.
            data[1] = (ushort)(((tempo) << 4) & 0xFF0);
            writer.PrintCode(data);
        }
    }
}
