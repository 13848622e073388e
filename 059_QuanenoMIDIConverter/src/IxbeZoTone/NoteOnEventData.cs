/*
 * Wraps a MIDI note-on together with its score position and chosen patch, and encodes it as one
 * code word. UsedPatchContent picks the sub-patch that would sound the note. ConvertToChip chooses
 * NoteOn or NoteOnExt from the firmware channel, then packs channel, octave and note into bits.
 * Before the code it prints a separator, a measure/beat/tick comment and a detail comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class NoteOnEventData : IxbeZoToneEventConvertDataBase, INoteOnEventData
    {
        /// <summary>
        /// Used only in the printed position comment; it does not enter the code word.
        /// </summary>
        readonly MidiLocation _midiLocation;

        public NoteOnEvent NoteOnEvent { get; }
        public IdbFileV2Patch UsedPatch { get; }
        /// <summary>
        /// Null when no patch was chosen. A percussion patch uses its first sub-patch, and First
        /// throws if there is none. Otherwise it returns the first sub-patch whose inclusive
        /// MinPitch–MaxPitch range contains the note, or null if none does.
        /// </summary>
        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                int pitch = NoteOnEvent.NoteNumber;

                if (UsedPatch is null)
                {
                    return null;
                }

                if (UsedPatch.IsPercussion)
                {
                    return UsedPatch.SubPatches.First();
                }
                else
                {
                    return UsedPatch.SubPatches
                        .FirstOrDefault(patchContent => pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch);
                }
            }
        }

        internal NoteOnEventData(NoteOnEvent noteOnEvent, MidiEventConvertType midiEventConvertType, MidiLocation midiLocation, IdbFileV2Patch usedPatch)
            : base(midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int firmwareOctaveIndex = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            int midiChannel = NoteOnEvent.Channel;
            int firmwareNoteIndex = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            // Null when the event does not implement INoteSerialNumber; the serial numbers then
            // print as empty.
            var serialNumberOn = NoteOnEvent as INoteSerialNumber;
            int firmwareChannel = IcChannelIndex(NoteOnEvent.RemappingChannel);

            // Firmware channels 0 and 1 use NoteOn and channels 2 and 3 use NoteOnExt; any other
            // value keeps NoteOn.
            MidiEventConvertType noteOnType = MidiEventConvertType.NoteOn;
            if (firmwareChannel == 0 || firmwareChannel == 1)
            {
                noteOnType = MidiEventConvertType.NoteOn;
            }
            if (firmwareChannel == 2 || firmwareChannel == 3)
            {
                noteOnType = MidiEventConvertType.NoteOnExt;
            }

            int toneEventValue = MidiEventServices.GetToneEventValue(noteOnType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"M:{_midiLocation.Measure} " +
                $"B:{_midiLocation.Beat} " +
                $"T:{_midiLocation.Tick}");
            writer.PrintComment($"Type: {noteOnType} " +
                $"Pitch: {Services.GetPitchText(NoteOnEvent.NoteNumber) + (firmwareOctaveIndex + 1).ToString()}({NoteOnEvent.NoteNumber}) " +
                $"Firmware CH: {firmwareChannel} " +
                $"Velocity: {NoteOnEvent.Velocity} " +
                $"MIDI CH: {midiChannel} " +
                $"F/W SN: {serialNumberOn?.ConvertSerialNumber} ({serialNumberOn?.GlobalSerialNumber})");

            // Two tone bits go in bits 8–9, only the low bit of the firmware channel in bit 7,
            // three octave bits in 4–6 and the four-bit note index in 0–3. Channels 0 and 2 differ
            // only through the tone value; channel 3, for example, sets bit 7 and uses NoteOnExt's
            // value.
            codes[0] = (ushort)(((toneEventValue << 8) & 0x300) | ((firmwareChannel << 7) & 0x80) | ((firmwareOctaveIndex << 4) & 0x70) | (firmwareNoteIndex & 0xF));
            writer.PrintCode(codes);
        }
    }
}
