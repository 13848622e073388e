/*
 * Represents a vibrato control change on the NX1 event list and writes it out: a separator, a
 * readable comment line, then the bytes built by an NX1 output formatter with the vibrato value as
 * the event's second data byte.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1;

internal class VibratoEventData : NX1MidiEventConvertDataBase
{
    private readonly ControlChangeEvent _controlChangeEvent;

    public VibratoEventData(MidiEventConvertType eventConvertType, int eventStartTime,
        ControlChangeEvent controlChangeEvent) : base(eventConvertType, eventStartTime)
    {
        _controlChangeEvent = controlChangeEvent;
    }

    internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments,
        List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
    {
        // The event code comes from the event's conversion kind and the NX1 family, and the
        // channel is mapped to the chip's channel index.
        var eventType = (byte)MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
        var channel = (byte)IcChannelIndex(_controlChangeEvent.Channel);
        // Masking keeps the low 8 bits, so MIDI controller values 0 to 127 pass unchanged.
        var vibratoValue = (byte)(_controlChangeEvent.ControllerValue & (0x100 - 1));

        var outputValue = new VibratoOutputFormatter()
        {
            EventStartTime = EventStartTime,
            EventType = eventType,
            Channel = channel,
            VibratoValue = vibratoValue
        };

        writer.PrintSeparator();
        writer.PrintComment(
            $"DeltaTime: {EventStartTime} CH: {channel} Type: {MidiEventConvertType} Vibrato: {vibratoValue}", true);
        writer.PrintCode(outputValue.ToArray());
    }

    private class VibratoOutputFormatter : NX1MidiEventOutputFormatter
    {
        /// <summary>
        /// Write-only: it only fills data2 of the event being built.
        /// </summary>
        internal byte VibratoValue
        {
            set => Event.data2 = value;
        }
    }
}
