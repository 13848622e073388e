/*
 * Holds one MIDI main-volume control change with its delta time and writes it to the chip output
 * as three 16-bit words. The first word is the delta time, the second packs the channel index with
 * the event type code looked up for the chip family, and the third is the volume. A separator and
 * a readable comment line are printed ahead of the code.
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
    internal class ChannelVolumeEventData : NY7MidiEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ChannelVolumeEventData(int eventDeltaTime, ControlChangeEvent controlChangeEvent,
              MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            this._controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments,
                                             List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[3];
            var delta = (int)EventDeltaTime;
            var ch = IcChannelIndex(_controlChangeEvent.Channel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var volume = _controlChangeEvent.ControllerValue;

            writer.PrintSeparator();
            writer.PrintComment($"DeltaTime: {delta} CH: {ch} Type: {MidiEventConvertType} Volume: {volume}");
            // Only the low 12 bits of the delta are kept, so 4100 (0x1004) is written as 4. Bits
            // 12–15 are what LongDeltaTimeEventData keeps.
            code[0] = (ushort)(delta & 0x0fff);
            // The channel goes to bits 4–7 and the type to bits 0–3; for example, channel 2 with
            // type 5 gives 0x25.
            code[1] = (ushort)(((ch << 4) & 0x00f0) | (type & 0x000f));
            // MIDI controller values run 0–127, so this mask leaves them unchanged.
            code[2] = (ushort)(volume & 0x00ff);
            writer.PrintCode(code);
        }
    }
}
