/*
 * Wraps a modulation control change and writes it as one 16-bit word. The word holds the event
 * number, the channel in bits 4-7 and a vibrato level in the low nibble.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class VibratoEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal VibratoEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        /// <summary>
        /// The level rounds up in steps of 16: 0 gives 0, 1 and 16 both give 1, 17 gives 2, and 127
        /// gives 8. The level always fits in four bits.
        /// </summary>
        private int ConvertVibratoIndex => (int)Math.Ceiling(_controlChangeEvent.ControllerValue / 16.0);

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] data = new ushort[1];
            int index = IcChannelIndex(_controlChangeEvent.Channel);
            int eventNumber = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int vibrato = ConvertVibratoIndex;
            writer.PrintSeparator();
            writer.PrintComment(string.Format("CH: {0} Type: {1} Value: {2}", index, MidiEventConvertType, _controlChangeEvent.ControllerValue), true);
            // For example, channel index 3 and level 8 give 0x38, ORed onto the event number.
            data[0] = (ushort)(eventNumber | (((index << 4) & 0xF0)) | (vibrato & 0x0F));
            writer.PrintCode(data);
        }
    }
}
