/*
 * Encodes a voice marker as two code words: the tone value with a four-bit voice index, and a byte
 * derived from the sample rate, printed after a separator and a comment.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class VoiceMarkerEventData : IxbeZoToneEventConvertDataBase
    {
        int _voiceIndex;
        int _sampleRate;

        internal VoiceMarkerEventData(int voiceIndex, int sampleRate, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _voiceIndex = voiceIndex;
            _sampleRate = sampleRate;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            // One million divided by the sample rate, minus one, using integer division, so 8000
            // gives 124. A zero sample rate throws DivideByZeroException here.
            int loopPoint = 1000000 / _sampleRate - 1;

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Index: {_voiceIndex} SR: {_sampleRate}");

            // The voice index keeps only its low four bits, and the derived value only its low
            // byte.
            codes[0] = (ushort)(((toneEventValue << 4) & 0x3F0) | (_voiceIndex & 0xF));
            codes[1] = (ushort)(loopPoint & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
