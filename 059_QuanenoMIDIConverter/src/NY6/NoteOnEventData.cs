/*
 * Holds one note-on together with its score position and chosen patch, and encodes it for the NY6
 * chip as two 16-bit words with comment lines or as three SPI bytes. UsedPatchContent picks which
 * sub-patch of that patch serves the note. Both encoders take the octave and pitch from the note
 * number, the channel from the remapped channel, and a six-bit velocity made by halving the MIDI
 * velocity. In the word form, code-size optimization only adds a serial-number comment and leaves
 * the words unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class NoteOnEventData : NY6MidiEventConvertDataBase, INoteOnEventData
    {
        internal NoteOnEventData(
            NoteOnEvent noteOnEvent, 
            MidiEventConvertType midiEventConvertType,
            MidiLocation midiLocation,
            IdbFileV2Patch usedPatch, int noteDuration)
            : base(midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
        }

        public NoteOnEvent NoteOnEvent { get; }
        private readonly MidiLocation _midiLocation;
        public IdbFileV2Patch UsedPatch { get; }
        /// <summary>
        /// Returns null when there is no patch and the first sub-patch for a percussion patch.
        /// Otherwise it returns the first sub-patch whose inclusive MinPitch–MaxPitch range
        /// contains the note, or null when none does.
        /// </summary>
        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                var pitch = NoteOnEvent.NoteNumber;

                if (UsedPatch == null)
                    return null;

                if (UsedPatch.IsPercussion)
                    return UsedPatch.SubPatches.First();
                
                return UsedPatch.SubPatches.FirstOrDefault(patchContent => pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch);
            }
        }

        internal override void ConvertToChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var octave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            var channel = IcChannelIndex(NoteOnEvent.RemappingChannel);
            var midiChannel = NoteOnEvent.Channel;
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Halving maps MIDI velocity 0–127 onto 0–63, so 100 becomes 50.
            var velocity = NoteOnEvent.Velocity >> 1;
            var pitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            // This is null when the event does not implement INoteSerialNumber, and the
            // optimization comment below then prints empty values.
            var serialNumber = NoteOnEvent as INoteSerialNumber;
            writer.PrintSeparator();
            writer.PrintComment($"M:{_midiLocation.Measure} B:{_midiLocation.Beat} T:{_midiLocation.Tick}", true);
            writer.PrintComment(
                "Type: " + $"{MidiEventConvertType} " +
                $"Pitch: {Services.GetPitchText(NoteOnEvent.NoteNumber) + (octave + 1)}" +
                $"({NoteOnEvent.NoteNumber}) " +
                $"Firmware CH: {channel} " +
                $"Velocity: {NoteOnEvent.Velocity} " +
                $"MIDI CH: {midiChannel}", true);
            
            if (config.CodeSizeOptimization)
                writer.PrintComment( 
                    $" F/W SN: {serialNumber?.ConvertSerialNumber}" +
                    $" ({serialNumber?.GlobalSerialNumber})", false);
            
            // Word one holds the octave in bits 7–9, the channel in bits 4–6 and the event value
            // in bits 0–3. Word two holds the velocity in bits 4–9 and the pitch in bits 0–3, so
            // velocity 50 with pitch 3 gives 800 + 3 = 803.
            code = new ushort[]
            {
                (ushort)(((octave << 7) & 0b1110000000) | ((channel << 4) & 0b1110000) | (eventValue & 0b1111)),
                (ushort)(((velocity << 4) & 0b1111110000) | (pitch & 0b1111))
            };
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[3];
            var octave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            var channel = IcChannelIndex(NoteOnEvent.RemappingChannel);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var velocity = NoteOnEvent.Velocity >> 1;
            var pitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            code[0] = (byte)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            code[1] = (byte)(((pitch << 4) & 0b11110000) | (octave & 0b111));
            // The velocity byte keeps only six bits, which matches the halved 0–63 range.
            code[2] = (byte)(velocity & 0b111111);
            writer.PrintCode(code);
        }
    }
}
