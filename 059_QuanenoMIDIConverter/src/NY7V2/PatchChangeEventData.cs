/*
 * Converts a MIDI program change into a two-word NY-7V2 instrument command whose second word is
 * the patch's position in the instrument or percussion list, not its program number.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// PatchChange Event Datas ( tr CH in )
    /// </summary>
    internal class PatchChangeEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventData(PatchChangeEvent patchChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int ch = IcChannelIndex(_patchChangeEvent.Channel);
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int instrumentId = _patchChangeEvent.Patch;
            // Channel 10 is looked up in the percussion list and every other channel in the
            // instrument list, matching Id against the program number; with no match Find gives
            // null and IndexOf then yields -1 unless the list holds a null.
            int ins = _patchChangeEvent.Channel == 10 ? percussions.IndexOf(percussions.Find(x => { return x.Id == instrumentId; })) : instruments.IndexOf(instruments.Find(x => { return x.Id == instrumentId; }));
            
            writer.PrintSeparator();
            writer.PrintComment(string.Format("CH: {0} Type: {1} instrument: {2}",
                ch, MidiEventConvertType, instrumentId), newLine: true);

            codes[0] = (ushort)(type | ((ch << 4) & 0xf0));
            // -1 masked with 0xff becomes 0xFF; indexes above 255 keep only their low eight bits.
            codes[1] = (ushort)(ins & 0xff);

            writer.PrintCode(codes);
        }
    }
}
