/*
 * Encodes a MIDI control change as a two-word NY-7V2 channel volume command, printing a separator
 * and a readable comment before the packed words go to the writer.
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
    /// Channel Volume Event Datas ( Cn vv ) 
    /// </summary>
    internal class ChannelVolumeEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ChannelVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[2];




            int ch = IcChannelIndex(_controlChangeEvent.Channel);
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int velocity = _controlChangeEvent.ControllerValue;

            writer.PrintSeparator();
            writer.PrintComment(string.Format("CH: {0} Type: {1} Volume: {2}",
                ch, MidiEventConvertType, velocity), newLine: true);

            // & binds tighter than |, so only the low four bits of the channel index land in bits
            // 4 to 7; a channel index of 3 ORs 0x30 into the type value.
            codes[0] = (ushort)(type | (ch << 4) & 0xf0);
            // Only ControllerValue is read here, not the controller number; a value of 100 gives
            // 0x64 in this word.
            codes[1] = (ushort)(velocity & 0xff);

            writer.PrintCode(codes);
        }
    }
}
