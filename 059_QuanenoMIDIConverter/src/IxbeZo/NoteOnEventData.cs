/*
 * Turns a MIDI note-on into a note-on chip and exposes the note and the patch it plays with. Both
 * conversion methods derive octave index, mapped pitch, halved velocity and channel from the note,
 * then pack them with the event-type code. The word form writes two 16-bit values and prints the
 * measure, beat and tick location plus a descriptive line first. The SPI form writes three bytes.
 * UsedPatchContent selects the sub-patch of the used patch that applies to the note's pitch.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using System;
using System.Collections.Generic;
using System.Linq;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class NoteOnEventData : IxbeZoMidiEventConvertDataBase, INoteOnEventData
    {
        // コンストラクタ
        internal NoteOnEventData(NoteOnEvent noteOnEvent, MidiEventConvertType midiEventConvertType, MidiLocation midiLocation, IdbFileV2Patch usedPatch) : base(midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
        }

        // NoteOnイベントを変換する
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var chipValue = new ushort[2];
            var firmwareOctave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            var midiChannel = (int)NoteOnEvent.Channel;
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Integer halving fits the 0-127 MIDI velocity into six bits, so 127 becomes 63 and
            // 100 becomes 50.
            var velocity = (NoteOnEvent.Velocity / 2);
            var firmwarePitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            // If the event is not an INoteSerialNumber, the cast yields null and the ?. reads in
            // the comment below print empty serial numbers.
            var noteSerialNumber = NoteOnEvent as INoteSerialNumber;
            var firmwareChannel = config.NY5Compatible ? SpeicalPercussionChannelIndex(NoteOnEvent.Channel == 0x0A, noteSerialNumber.TrackNumber) : IcChannelIndex(NoteOnEvent.RemappingChannel);
            writer.PrintSeparator();
            writer.PrintComment($"M:{_midiLocation.Measure} "
                              + $"B:{_midiLocation.Beat} "
                              + $"T:{_midiLocation.Tick}", true);
            writer.PrintComment($"Type: {MidiEventConvertType} "
                          + $"Pitch: {(Services.GetPitchText(NoteOnEvent.NoteNumber) + (firmwareOctave + 1))}({NoteOnEvent.NoteNumber}) "
                          + $"Firmware CH: {firmwareChannel} "
                          + $"Velocity: {NoteOnEvent.Velocity} "
                          + $"MIDI CH: {midiChannel} "
                          + $"F/W SN: {noteSerialNumber?.ConvertSerialNumber} ({noteSerialNumber?.GlobalSerialNumber})", true);
            // First value: octave index in bits 7-9, channel in bits 4-6, type code in bits 0-3.
            // Second value: velocity in bits 4-9, mapped pitch in bits 0-3. For example, velocity
            // 100 halves to 50, and with pitch 7 the second value is 0x327.
            chipValue[0] = (ushort)((((ushort)firmwareOctave << 7) & 0x380) | (((ushort)firmwareChannel << 4) & 0x70) | ((ushort)firmwareTone & 0x0F));
            chipValue[1] = (ushort)((((ushort)velocity << 4) & 0x3F0) | ((ushort)firmwarePitch & 0x0F));
            writer.PrintCode(chipValue);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            var code = new byte[3];
            var firmwareOctave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            // The SPI form always takes the remapped channel, even when NY5 compatibility is set.
            var firmwareChannel = IcChannelIndex(NoteOnEvent.RemappingChannel);
            var firmwareTone = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var velocity = (NoteOnEvent.Velocity / 2);
            var firmwarePitch = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            code[0] = (byte)((byte)((byte)firmwareChannel << 4) & 0x70 | (byte)firmwareTone & 0x0F);
            // In the SPI layout the pitch takes the high nibble of the second byte with the octave
            // in its low three bits, and velocity sits alone in the third byte.
            code[1] = (byte)((byte)((byte)firmwarePitch << 4) & 0xF0 | (byte)firmwareOctave & 0x07);
            code[2] = (byte)(velocity & 0x3F);
            writer.PrintCode(code);
        }

        #region プロパティ
        public NoteOnEvent NoteOnEvent { get; }
        public IdbFileV2Patch UsedPatch { get; }
        /// <summary>
        /// Returns null when there is no patch. A percussion patch yields its first sub-patch
        /// whatever the pitch. Otherwise the result is the first sub-patch whose inclusive
        /// MinPitch-MaxPitch range holds the note, or null if none does. For example, note 60 with
        /// ranges 0-59 and 60-127 selects the second.
        /// </summary>
        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                var pitch = NoteOnEvent.NoteNumber;
                if (UsedPatch == null) return null;
                if (UsedPatch.IsPercussion) return UsedPatch.SubPatches.First();
                return UsedPatch.SubPatches.FirstOrDefault(patchContent => (pitch >= patchContent.MinPitch) && (pitch <= patchContent.MaxPitch));
            }
        }
        #endregion

        #region フィールド
        private readonly MidiLocation _midiLocation;
        #endregion
    }
}
