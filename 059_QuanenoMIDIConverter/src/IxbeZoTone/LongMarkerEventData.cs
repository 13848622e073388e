/*
 * Encodes a repeat marker numbered above 15 as two code words, after a separator and a comment.
 * MetaEventDataConvert creates it only for numbers from 16 to 255.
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
    internal class LongMarkerEventData : IxbeZoToneEventConvertDataBase
    {
        readonly InsertMarker _insertMarker;

        internal LongMarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            int markerNumber = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {markerNumber}");

            // The first word holds only the six-bit tone event value in bits 4–9, with its low
            // bits left zero. The marker number fills the whole low byte of the second word, so 20
            // is written as 0x14.
            codes[0] = (ushort)(((toneEventValue << 4) & 0x3F0));
            codes[1] = (ushort)(markerNumber & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
