/*
 * Keeps the patch, measure location and duration captured when NoteOnEventDataConvert queued the
 * note. ConvertToChip packs these with the note's octave, scale step, channel and velocity into
 * words that never exceed 4095. UsedPatchContent resolves which sub-patch of the stored patch
 * covers the note's pitch.
 */
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Services = Quaneno.MIDIConverter.Utils.Services;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    /// <summary>
    /// Queued PlayNote entry for VALRATRA that writes one four-word code.
    /// </summary>
    internal class NoteOnEventData : NY7MidiEventConvertDataBase, INoteOnEventData
    {
        private readonly MidiLocation _midiLocation;
        /// <summary>
        /// This is the value SeparateTempoChange returns for the span from the note's start to its
        /// end. It is masked to twelve bits in the fourth word, so 0 to 4095 survive.
        /// </summary>
        private readonly int _noteDuration;

        internal NoteOnEventData(int eventDeltaTick, NoteOnEvent noteOnEvent,
            MidiEventConvertType midiEventConvertType, MidiLocation midiLocation,
            IdbFileV2Patch usedPatch, int noteDuration) : base(eventDeltaTick, midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
            _noteDuration = noteDuration;
        }

        public NoteOnEvent NoteOnEvent { get; }
        public IdbFileV2Patch UsedPatch { get; }

        /// <summary>
        /// Returns null when there is no patch. For an instrument, it returns the first sub-patch
        /// whose inclusive MinPitch to MaxPitch range holds the note, or null if none does. For
        /// percussion, it returns the first sub-patch, and First throws if the list is empty.
        /// </summary>
        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                var pitch = NoteOnEvent.NoteNumber;
                if (UsedPatch == null)
                {
                    return null;
                }

                if (!UsedPatch.IsPercussion)
                {
                    return UsedPatch.SubPatches.FirstOrDefault(patchContent => pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch);
                }
                return UsedPatch.SubPatches.First();

            }
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[4];
            var deltaTime = (int) EventDeltaTime;
            var octave = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            var channel = IcChannelIndex(NoteOnEvent.Channel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Non-linear mode maps the MIDI velocity through VelocityTab3, indexed by the raw
            // velocity; linear mode passes it unchanged.
            var velocity = config.IsLinearVelocity ? NoteOnEvent.Velocity : VelocityTable.VelocityTab3[NoteOnEvent.Velocity];
            var scale = Services.GetMappingPitch(NoteOnEvent.NoteNumber);
            var length = _noteDuration;
            writer.PrintSeparator();
            writer.PrintComment($"M:{_midiLocation.Measure} B:{_midiLocation.Beat} T:{_midiLocation.Tick}", true);
            writer.PrintComment($"DeltaTime: {deltaTime} Pitch: {Services.GetPitchText(NoteOnEvent.NoteNumber) + (octave + 1)}({NoteOnEvent.NoteNumber}) CH: {channel} Type: {MidiEventConvertType} VOL: {velocity} Length: {length}", true);
            code[0] = (ushort)(deltaTime & 4095);
            // The octave nibble sits at bits 8 to 11, the channel nibble at bits 4 to 7 and the
            // type at bits 0 to 3. Octave 4, channel 2 and type 1 give 1024 + 32 + 1 = 1057.
            code[1] = (ushort)((octave << 8 & 3840) | (channel << 4 & 240) | (type & 15));
            // Velocity keeps eight bits at positions 4 to 11 above the four-bit scale step, so
            // velocity 100 with scale 7 gives 1600 + 7 = 1607.
            code[2] = (ushort)((velocity << 4 & 4080) | (scale & 15));
            code[3] = (ushort)(length & 4095);
            writer.PrintCode(code);
        }
    }
}
