/*
 * Encodes a channel volume control change as one output word using bits 0–9, after printing a
 * separator and a readable comment through the writer. The MIDI controller value 0–127 is scaled
 * down to 0–7, and the tone event type from MidiEventServices supplies the other fields.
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

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class ChannelVolumeEventData : IxbeZoToneEventConvertDataBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ChannelVolumeEventData(ControlChangeEvent controlChangeEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            this._controlChangeEvent = controlChangeEvent;
        }

        internal override void ConvertToChip(
            IPrintData writer,
            List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions,
            IxbeZoQMidiConfig config)
        {
            ushort[] data = new ushort[1];

            int midiChannel = this._controlChangeEvent.Channel;
            int firmwarePatchNumber = IcChannelIndex(this._controlChangeEvent.RemappingChannel);
            int type = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);

            // Divides by 16 and rounds up: 0 stays 0, 1 gives 1, 100 gives 7, and 127 gives 8,
            // which the clamp below lowers to 7.
            int channelVolume = (int)Math.Ceiling(this._controlChangeEvent.ControllerValue / 16.0);
            // Bits 1–4 of the type become the word's top field, and bit 0 becomes a single flag.
            byte volume = (byte)((type & 0b11110) >> 1);
            byte bit = (byte)(type & 0b1);

            if (channelVolume > 7)
            {
                channelVolume = 7;
            }

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Firmware CH: {firmwarePatchNumber} Volume: {this._controlChangeEvent.ControllerValue} MIDI CH: {midiChannel}", true);
            // Bits 6–9 hold the type field, bits 4–5 the low two bits of the channel index, bit 3
            // the type flag, and bits 0–2 the volume; the mask drops any higher channel bits.
            data[0] = (ushort)((volume << 6 & 0b1111000000) | (firmwarePatchNumber << 4 & 0b110000) | (bit << 3 & 0b1000) | (channelVolume & 0b111));

            writer.PrintCode(data);
        }
    }
}
