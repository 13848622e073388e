/*
 * Holds one MIDI note-on with its patch, musical location and duration, and writes it as an NX1
 * sound-chip note event. UsedPatchContent finds the sub-patch that plays the note: for a melodic
 * patch the first whose pitch range holds the note number, for a percussion patch simply the
 * first. ConvertToChip packs duration and start time into the formatter's start-time word, puts
 * pitch in data1 and velocity in data2, and prints a comment with note name, octave and
 * measure/beat/tick before the code.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class NoteOnEventData : NX1MidiEventConvertDataBase, INoteOnEventData
    {
        private readonly MidiLocation _midiLocation;
        private readonly int _noteDuration;

        internal NoteOnEventData(MidiEventConvertType eventConvertType, int eventStartTime, NoteOnEvent noteOnEvent, MidiLocation midiLocation, IdbFileV2Patch usedPatch, int noteDuration) : base(eventConvertType, eventStartTime)
        {
            this.NoteOnEvent = noteOnEvent;
            this.UsedPatch = usedPatch;
            _midiLocation = midiLocation;
            _noteDuration = noteDuration;
        }

        public IdbFileV2Patch UsedPatch { get; }

        public SubPatchDataBase UsedPatchContent
        {
            get
            {
                var pitch = this.NoteOnEvent.NoteNumber;

                var patch = this.UsedPatch;
                // Null when there is no patch; the melodic branch also gives null when no range
                // holds the pitch, and the percussion branch throws on a patch with no
                // sub-patches.
                if (patch == null) { return null; }
                return !patch.IsPercussion ?
                      patch.SubPatches.FirstOrDefault(patchContent => pitch >= patchContent.MinPitch && pitch <= patchContent.MaxPitch) :
                      patch.SubPatches.First();
            }
        }

        public NoteOnEvent NoteOnEvent { get; }

        class NoteOnOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            internal byte Pitch { set { this.Event.data1 = value; } }

            internal byte Velocity { set { this.Event.data2 = value; } }
        }

        /// <summary>
        /// The start-time word is shift, then mask, then OR: duration shifted left 20 bits and kept
        /// to the top 12 bits, ORed with the start time in the low bits. Duration 480 at start 96
        /// gives 0x1E000060; duration 5000 (0x1388) keeps only 0x388.
        /// </summary>
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            // NX1 Sound Ic 発音コード作成.
            long itemData0 = (long)_noteDuration << 20 & 0xFFF00000 | EventStartTime;


            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);
            byte channelNumber = (byte)IcChannelIndex(NoteOnEvent.Channel);
            // Note 60 gives 60/12-2 = 3, and the comment prints it plus one, so 4 follows the
            // pitch text.
            int poctave = NoteOnEvent.NoteNumber / 12 - 2;
            byte pitch = (byte)NoteOnEvent.NoteNumber;

            byte velocity;
            // Linear mode writes the MIDI velocity as is; otherwise it is mapped through
            // VelocityTab3, indexed by the 0 to 127 velocity.
            if (config.IsLinearVelocity)
            {
                velocity = (byte)NoteOnEvent.Velocity;
            }
            else
            {
                velocity = (byte)VelocityTable.VelocityTab3[NoteOnEvent.Velocity];
            }

            NoteOnOutputFormatter outputFormatter = new NoteOnOutputFormatter
            {
                EventStartTime = (uint)itemData0,
                EventType = eventCode,
                Channel = channelNumber,
                Pitch = pitch,
                Velocity = velocity,
            };

            writer.PrintSeparator();
            writer.PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} ", base.EventStartTime, channelNumber, base.MidiEventConvertType)
                + string.Format("Duration: {0} ", _noteDuration)
                + string.Format("Pitch: {0}({1}) Velocity: {2} ", Services.GetPitchText(this.NoteOnEvent.NoteNumber) + (poctave + 1).ToString(), this.NoteOnEvent.NoteNumber, this.NoteOnEvent.Velocity)
                + string.Format("(M:{0} B:{1} T:{2})", _midiLocation.Measure, _midiLocation.Beat, _midiLocation.Tick), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
