/*
 * Writes an inserted marker as one NY-7V2 word combining the chip type value with the marker
 * number, after a comment showing that number.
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
    /// Marker Datas. ( Ms Mn )
    /// </summary>
    internal class MarkerMidiEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        internal MarkerMidiEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Number is the only field of the marker that is read.
            int marker = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0} Value: {1}", MidiEventConvertType, marker), newLine: true);

            // The marker number occupies the low eight bits; 0x1A3 keeps only 0xA3, so numbers
            // above 255 wrap and can match the word of a smaller number.
            codes[0] = (ushort)(type | (marker & 0xff));

            writer.PrintCode(codes);
        }
    }
}
