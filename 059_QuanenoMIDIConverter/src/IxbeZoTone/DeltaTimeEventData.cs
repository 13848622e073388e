/*
 * Encodes the tick gap before the next event as one output word, printed after a separator and a
 * readable comment.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Core;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class DeltaTimeEventData : IxbeZoToneEventConvertDataBase
    {
        private readonly int _deltaTime;

        internal DeltaTimeEventData(int deltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            this._deltaTime = deltaTime;
        }

        internal override void ConvertToChip(IPrintData writer,
            List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions,
            IxbeZoQMidiConfig config)
        {
            ushort[] data = new ushort[1];

            int deltaTime = this._deltaTime;
            int type = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Delta Time: {deltaTime}", true);

            // The type's low two bits go to bits 8–9 and the delta's low 8 bits to bits 0–7. A
            // delta of 255 or less is kept whole, but a delta of 300 is written as 44.
            data[0] = (ushort)((type << 8 & 0b1100000000) | (deltaTime & 0b11111111));

            writer.PrintCode(data);
        }
    }
}
