/*
 * Encodes a note-on and exposes, through INoteOnEventData, the patch the note plays and the
 * sub-patch that covers its pitch. ConvertToChip prints the MIDI location and a detail comment,
 * then packs one of three layouts chosen by the convert type. These are one word with channel,
 * octave and pitch; one word with a drum index; or two words that add velocity, where percussion
 * notes carry a drum index in place of pitch and octave. ConvertToSPIChip always writes three
 * bytes with channel, pitch, octave and velocity, and has no percussion handling. Drum indices are
 * positions in the percussions list passed in, matched by patch Id against the note number.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class NoteOnEventData : IxbeZoV2MidiEventConvertDataBase, INoteOnEventData
    {
        private readonly MidiLocation _midiLocation;

        public NoteOnEvent NoteOnEvent { get; }
        public IdbFileV2Patch UsedPatch { get; }
        public SubPatchDataBase UsedPatchContent
        {
            // Returns null when no patch is set. A percussion patch yields its first sub-patch,
            // and First throws if there is none. Otherwise it returns the first sub-patch whose
            // MinPitch..MaxPitch range, inclusive at both ends, holds the note number, or null if
            // none does.
            get
            {
                int pitch = NoteOnEvent.NoteNumber;
                if (UsedPatch == null) return null;
                if (UsedPatch.IsPercussion) return UsedPatch.SubPatches.First();
                return UsedPatch.SubPatches.FirstOrDefault((SubPatchDataBase patchContent) => pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch);
            }
        }

        internal NoteOnEventData(NoteOnEvent noteOnEvent, MidiEventConvertType midiEventConvertType, MidiLocation midiLocation, IdbFileV2Patch usedPatch) : base(midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = null;

            int octave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            int MidiChannel = NoteOnEvent.Channel;
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // MIDI velocity 0-127 is halved to fit 6 bits, so 100 becomes 50 and 127 becomes 63.
            int velocity = NoteOnEvent.Velocity / 2;
            int notePitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);

            INoteSerialNumber serialNumber = NoteOnEvent as INoteSerialNumber;

            int channel = config.NY5Compatible ? SpeicalPercussionChannelIndex(NoteOnEvent.Channel == 10, serialNumber.TrackNumber) : IcChannelIndex(NoteOnEvent.RemappingChannel);

            bool isPercussion = MidiEventHelper.IsPercussionChannel(NoteOnEvent.Channel);


            writer.PrintSeparator();
            writer.PrintComment($"M:{_midiLocation.Measure} " + $"B:{_midiLocation.Beat} " + $"T:{_midiLocation.Tick}", true);
            writer.PrintComment($"Type: {MidiEventConvertType} " + $"Pitch: {Services.GetPitchText(NoteOnEvent.NoteNumber) + (octave + 1).ToString()}({NoteOnEvent.NoteNumber}) " + $"Firmware CH: {channel} " + $"Velocity: {NoteOnEvent.Velocity} " + $"MIDI CH: {MidiChannel} " + $"F/W SN: {serialNumber?.ConvertSerialNumber} ({serialNumber?.GlobalSerialNumber})", true);

            // The bits are channel 7-8, octave 4-6 and pitch 0-3. Channel 1, octave 3 and pitch 5
            // give 0x80|0x30|0x05 = 0xB5 plus the opcode.
            if (MidiEventConvertType == MidiEventConvertType.NoteOnWithoutVelocity)
            {
                codes = new ushort[1];
                codes[0] = (ushort)(instruction | (channel << 7) & 0x180 | (octave << 4) & 0x70 | (notePitch & 0xF));
            }

            // The drum form is written only for notes on a percussion channel. A drum type on any
            // other channel falls through to the null check and prints no code.
            if (isPercussion && MidiEventConvertType == MidiEventConvertType.DrumNoteOnWithoutVelocity)
            {
                // Find returns the first patch whose Id equals the note number, and IndexOf turns
                // it into its position in the list, which is the value the chip receives.
                int drumIndex = percussions.IndexOf(percussions.Find((IdbFileV2Patch x) => x.Id == NoteOnEvent.NoteNumber));

                codes = new ushort[1];
                codes[0] = (ushort)(instruction | drumIndex & 0x7F);
            }

            if (MidiEventConvertType == MidiEventConvertType.NoteOn)
            {
                // A percussion drum index replaces pitch and octave, spreading the 7-bit index
                // across the two fields. Index 37 (0x25) becomes pitch 5 and octave 2.
                if (isPercussion)
                {
                    int drumIndex = percussions.IndexOf(percussions.Find((IdbFileV2Patch x) => x.Id == NoteOnEvent.NoteNumber));
                    notePitch = drumIndex & 0xF;
                    octave = drumIndex >> 4 & 0x7;
                }

                codes = new ushort[2];
                // The first word holds the octave in bits 3-5 and the channel's low 3 bits. The
                // second holds velocity in bits 4-9 and pitch in bits 0-3, so velocity 50 and
                // pitch 5 give 0x325.
                codes[0] = (ushort)(instruction | (octave << 3) & 0x38 | channel & 0x7);
                codes[1] = (ushort)((velocity << 4) & 0x3F0 | (notePitch & 0xF));
            }

            // When no branch matched the convert type, only the separator and comments reach the
            // output.
            if (codes == null) return;
            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[3];
            int octave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            int channel = IcChannelIndex(NoteOnEvent.RemappingChannel);
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int velocity = NoteOnEvent.Velocity / 2;
            int notePitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);


            // The channel sits in bits 4-6 beside the opcode nibble. The second byte puts the
            // pitch in the high nibble and the octave in the low 3 bits, and the third holds the
            // halved velocity.
            codes[0] = (byte)(channel << 4 & 0x70 | instruction & 0xF);
            codes[1] = (byte)((notePitch << 4) & 0xF0 | (octave & 0x7));
            codes[2] = (byte)(velocity & 0x3F);
            writer.PrintCode(codes);
        }
    }
}
