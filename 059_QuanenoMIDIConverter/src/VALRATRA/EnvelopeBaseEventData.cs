/*
 * Carries an envelope count given by its creator and writes it as a two-word chip event. The first
 * word is the 12-bit delta time; the second holds the count in bits 4–11 and the event type code
 * in bits 0–3.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class EnvelopeBaseEventData : NY7MidiEventConvertDataBase
    {
        private readonly int _envelopeCount;

        internal EnvelopeBaseEventData(int eventDeltaTime, int envelopeCount, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            _envelopeCount = envelopeCount;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var envelope = _envelopeCount;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            // The readable comment line leaves out the envelope count itself.
            writer.PrintComment($"DeltaTime: {delta} Type: {MidiEventConvertType}");
            code[0] = (ushort)(delta & 0x0fff);
            // Counts above 255 keep only their low eight bits; for example, count 3 with type 7
            // gives 0x037.
            code[1] = (ushort)(((envelope << 4) & 0x0ff0) | (type & 0x000f));
            writer.PrintCode(code);

        }
    }
}
