/*
 * Holds a modulation control change and writes it as two words: the 12-bit delta time, then one
 * word that packs a vibrato index, the channel and the event type code.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class VibratoEventData : NY7MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal VibratoEventData(int eventDeltaTime, ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType)
            : base(eventDeltaTime, eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        /// <summary>
        /// Maps controller values 0–127 to 0–8 by rounding value/16 up. So 0 gives 0, 1–16 give 1,
        /// 17 gives 2, and 127 gives 8.
        /// </summary>
        private int ConvertVibratoIndex =>
            (int)Math.Ceiling(_controlChangeEvent.ControllerValue / 16.0);

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var ch = IcChannelIndex(_controlChangeEvent.Channel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var vibratoIndex = ConvertVibratoIndex;

            writer.PrintSeparator();
            writer.PrintComment(
                $"DeltaTime: {delta} CH: {ch} Type: {MidiEventConvertType} Value: {_controlChangeEvent.ControllerValue}");
            code[0] = (ushort)(delta & 0x0fff);
            // Bits 8–11 hold the index, bits 4–7 the channel and bits 0–3 the type. For example,
            // index 3, channel 1 and type 6 give 0x316, and an index in 0–8 always fits its four
            // bits.
            code[1] = (ushort)(((vibratoIndex << 8) & 0x0f00) | ((ch << 4) & 0x00f0) | (type & 0x000f));
            writer.PrintCode(code);

        }
    }
}
