/*
 * Encodes a volume change created for MIDI channel 10 by ControlChangeEventDataConvert as one code
 * word holding a three-bit volume. The original controller value is printed in the comment.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class VoiceMelodyVolumeEventData : IxbeZoToneEventConvertDataBase
    {
        readonly ControlChangeEvent _controlChangeEvent;

        internal VoiceMelodyVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            // Scales the 0–127 controller value to 0–7 by dividing by 16, rounding up, then
            // clamping. So 64 gives 4, 100 gives 7 (6.25 rounded up), 127 gives 8 clamped to 7,
            // and 0 stays 0.
            int volume = (int)Math.Ceiling(_controlChangeEvent.ControllerValue / 16.0);
            if (volume > 7) { volume = 7; }

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Volume: {_controlChangeEvent.ControllerValue}");

            // Four tone bits occupy bits 6–9 and the volume occupies bits 0–2.
            codes[0] = (ushort)(((toneEventValue << 6) & 0x3C0) | (volume & 0x7));
            writer.PrintCode(codes);
        }
    }
}
