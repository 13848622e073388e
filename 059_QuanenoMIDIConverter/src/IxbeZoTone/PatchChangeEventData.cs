/*
 * Encodes a program change as two code words naming the firmware channel and the instrument's
 * position in the instruments list. They are printed after a separator and a comment with the
 * channels and program number.
 */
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
    internal class PatchChangeEventData : IxbeZoToneEventConvertDataBase
    {
        readonly PatchChangeEvent _patchChangeEvent;

        internal PatchChangeEventData(PatchChangeEvent patchChangeEvent, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _patchChangeEvent = patchChangeEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int midiChannel = _patchChangeEvent.Channel;
            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);
            int instrumentId = _patchChangeEvent.Patch;
            int firmwareChannel = IcChannelIndex(_patchChangeEvent.RemappingChannel);
            // Finds the first patch whose Id equals the MIDI program number and takes its position
            // in the list, not the program number itself. If none matches, Find returns null, and
            // IndexOf yields -1 unless the list holds a null entry.
            int instrumentIndex = instruments.IndexOf(instruments.Find(x => x.Id == instrumentId));

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} " +
                $"Firmware CH: {firmwareChannel} " +
                $"instrument: {instrumentId} " +
                $"MIDI CH: {midiChannel}");

            codes[0] = (ushort)((toneEventValue << 4) & 0x3F0);
            // The first word carries only the six-bit tone value in bits 4–9. The second puts two
            // firmware-channel bits in 8–9 and the index's low byte in 0–7, so index 3 on channel
            // 1 gives 0x103.
            codes[1] = (ushort)(((firmwareChannel << 8) & 0x300) | (instrumentIndex & 0xFF));
            writer.PrintCode(codes);
        }
    }
}
