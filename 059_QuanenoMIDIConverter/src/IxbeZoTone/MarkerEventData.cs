/*
 * Encodes a repeat marker numbered 15 or less as a single code word, printed after a separator and
 * a comment. MetaEventDataConvert sends larger numbers to LongMarkerEventData.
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
    internal class MarkerEventData : IxbeZoToneEventConvertDataBase
    {
        readonly InsertMarker _insertMarker;

        internal MarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            int markerNumber = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {markerNumber}");

            // The tone event value fills bits 4–9 and the marker number only the low nibble, which
            // is why numbers above 15 need the two-word form. Marker 5 with tone value v yields (v
            // << 4) | 5.
            codes[0] = (ushort)(((toneEventValue << 4) & 0x3F0) | (markerNumber & 0xf));
            writer.PrintCode(codes);
        }
    }
}
