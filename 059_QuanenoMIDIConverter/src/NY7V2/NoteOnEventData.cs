using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using System.Linq;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// Wait Time until the Next Note On Event.
    /// ( Wn ) or ( Wnn ) or ( Wnnn ) or ( Wnnnn ) or ( Wnnnnn )
    /// Note On Event Data .(ch CH vv) or (ch CH ot pi )
    /// </summary>
    internal class NoteOnEventData : NY7V2MidiEventConvertDataBase, INoteOnEventData
    {
        /// <summary>
        /// NoteOn Event.
        /// </summary>
        public NoteOnEvent NoteOnEvent { get; }
        /// <summary>
        /// Patch set
        /// </summary>
        public IdbFileV2Patch UsedPatch { get; }
        /// <summary>
        /// The actual content used by the sound source.
        /// In NY7V2 this is set for each pitch, but for GM percussion
        /// etc, a fixed Patch Content may be used.
        /// </summary>
        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                int pitch = NoteOnEvent.NoteNumber;
                // Null when no patch is assigned.
                if (UsedPatch == null)
                {
                    return null;
                }
                else if (UsedPatch.IsPercussion)
                {
                    // Percussion uses its first sub-patch whatever the pitch; First throws if the
                    // list is empty.
                    return UsedPatch.SubPatches.First();
                }
                else
                {
                    // Picks the first sub-patch whose inclusive pitch range holds the note, or
                    // null if none does.
                    return UsedPatch.SubPatches.FirstOrDefault((patchContent) =>
                    {
                        return pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch;
                    });
                }
            }
        }
        /// <summary>
        /// Note ON location.
        /// </summary>
        private readonly MidiLocation _midiLocation;
        private readonly int _noteDuration;

        internal NoteOnEventData(NoteOnEvent noteOnEvent, MidiEventConvertType midiEventConvertType, MidiLocation midiLocation, IdbFileV2Patch usedPatch, int noteDuration) : base(midiEventConvertType)
        {
            NoteOnEvent = noteOnEvent;
            _midiLocation = midiLocation;
            UsedPatch = usedPatch;
            _noteDuration = noteDuration;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = null;
            int ot = Services.GetFirmwareOctaveIndex(NoteOnEvent.NoteNumber);
            int ch = IcChannelIndex(NoteOnEvent.Channel);
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Velocity is used raw when linear, otherwise looked up in VelocityTab3, which needs a
            // velocity inside the table's range.
            int vv = config.IsLinearVelocity ? NoteOnEvent.Velocity : VelocityTable.VelocityTab3[NoteOnEvent.Velocity];
            int pi = Services.GetMappingPitch(NoteOnEvent.NoteNumber);

            // Serial numbers print as empty when the event does not implement INoteSerialNumber.
            INoteSerialNumber nsn = NoteOnEvent as INoteSerialNumber;

            writer.PrintSeparator();
            writer.PrintComment(string.Format("M:{0} B:{1} T:{2}", _midiLocation.Measure, _midiLocation.Beat, _midiLocation.Tick), newLine: true);
            writer.PrintComment(
                string.Format("Pitch: {0}({1}) ", Services.GetPitchText(NoteOnEvent.NoteNumber) + (ot + 1).ToString(), NoteOnEvent.NoteNumber) +
                string.Format("CH: {0} ", ch) +
                string.Format("Type: {0} ", MidiEventConvertType) +
                string.Format("VOL: {0} ", vv) +
                string.Format("Length: {0} ", _noteDuration) +
                string.Format("F/W SN: {0} ({1})", nsn?.ConvertSerialNumber, nsn?.GlobalSerialNumber),
                newLine: true);

            // On the percussion channel, the index in the percussion list replaces pitch and
            // octave. A missing id gives -1, and masking then yields pi 15 and ot 7.
            if (MidiEventHelper.IsPercussionChannel(NoteOnEvent.Channel))
            {
                int index = percussions.IndexOf(percussions.Find(x => { return x.Id == NoteOnEvent.NoteNumber; }));
                pi = index & 0xf;
                // ot takes bits 4 to 6 of the index, shifted down so the later << 8 and & 0x700
                // place them in bits 8 to 10.
                ot = (index >> 4) & 0x7;
            }

            if (MidiEventConvertType == MidiEventConvertType.NoteOnWithoutVelocity)
            {
                codes = new ushort[1];
                // One word: the low bit of type goes to bit 11, octave to bits 8 to 10, channel to
                // bits 4 to 7, and pitch to bits 0 to 3.
                codes[0] = (ushort)(((type << 11) & 0x800) | ((ot << 8) & 0x700) | ((ch << 4) & 0xf0) | (pi & 0xf));
            }

            if (MidiEventConvertType == MidiEventConvertType.NoteOn)
            {
                codes = new ushort[2];

                // With velocity, the first word holds type and a 7-bit volume, and the second
                // holds octave, channel and pitch.
                codes[0] = (ushort)(type | (vv & 0x7f));
                codes[1] = (ushort)(((ot << 8) & 0x700) | ((ch << 4) & 0xf0) | (pi & 0xf));
            }

            // Any other convert type writes no code, although the separator and comments are
            // already printed.
            if (codes == null)
            {
                return;
            }

            writer.PrintCode(codes);
        }
    }
}
