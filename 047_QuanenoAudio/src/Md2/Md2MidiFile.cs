/*
 * Loads a MIDI file through NAudio and adds output defaults (channel 4, tempo and instrument
 * messages on, AD smoothing, a fixed time base), a display name and an offset-sorted list of its
 * time signatures. Each constructor sets the same defaults and then gathers the time signatures
 * from the events already loaded. The static CreateLocation methods turn an absolute tick into
 * track, measure, beat and tick using those time signatures and the file's ticks per quarter note,
 * so the list must be filled before they are called.
 */
using NAudio.Midi;
using System;
using System.IO;
using System.Linq;

using Quaneno.Audio.Midi;

namespace Quaneno.Audio.Md2
{
    public class Md2MidiFile : MidiFile
    {

        public Md2MidiFile(string fileName)
            : base(fileName)
        {
            this.EnableAdSmooth = true;
            TimeBase = TimeBase.Ct2Dot048;
            this.OutputChannel = 4;
            this.EnableTempoMessage = true;
            this.EnableInstrumentMessage = true;

            this.TimeSignatures = new TimeSignatureCollection();
            FileName = fileName;
            Name = Path.GetFileNameWithoutExtension(fileName);
            VisitTimeSignatrue();
        }

        public Md2MidiFile(string fileName, bool strictChecking)
            : base(fileName, strictChecking)
        {
            this.EnableAdSmooth = true;
            TimeBase = TimeBase.Ct2Dot048;
            this.OutputChannel = 4;

            this.EnableTempoMessage = true;
            this.EnableInstrumentMessage = true;
            this.TimeSignatures = new TimeSignatureCollection();
            this.FileName = fileName;
            this.Name = Path.GetFileNameWithoutExtension(fileName);
            VisitTimeSignatrue();
        }

        /// <summary>
        /// Stream-built files get an empty FileName and the caller's name, and are read with strict
        /// checking on.
        /// </summary>
        public Md2MidiFile(string name, Stream inStream)
            : base(inStream, true)
        {
            this.FileName = string.Empty;
            this.EnableAdSmooth = true;
            TimeBase = TimeBase.Ct2Dot048;
            this.OutputChannel = 4;

            this.EnableTempoMessage = true;
            this.EnableInstrumentMessage = true;
            this.TimeSignatures = new TimeSignatureCollection();
            this.Name = name;
            VisitTimeSignatrue();
        }

        /// <summary>
        /// Clears first so that repeated calls do not duplicate entries. It scans every track's
        /// time-signature meta events, and because Add re-sorts, the result is ordered by tick
        /// regardless of track order.
        /// </summary>
        private void VisitTimeSignatrue()
        {
            this.TimeSignatures.Clear();
            foreach (TimeSignatureEvent timeSignatrue in from midiEvents in this.Events
                                                         from midiEvent in midiEvents
                                                         where midiEvent.CommandCode == MidiCommandCode.MetaEvent
                                                         where ((MetaEvent)midiEvent).MetaEventType == MetaEventType.TimeSignature
                                                         let timeSignatureEvent = midiEvent as TimeSignatureEvent
                                                         select timeSignatureEvent)
            {
                this.TimeSignatures.Add(new TimeSignature(timeSignatrue));
            }

        }

        public string Name { get; set; }

        /// <summary>
        /// Filled only by VisitTimeSignatrue during construction.
        /// </summary>
        public TimeSignatureCollection TimeSignatures { get; private set; }

        /// <summary>
        /// Uses the event's absolute time as the tick.
        /// </summary>
        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, MidiEvent midiEvent)
        {
            return CreateLocation(md2MidiFile, track, midiEvent.AbsoluteTime);
        }

        /// <summary>
        /// The measure, beat and tick come from the file's time signatures; the absolute tick is
        /// kept as the location's offset.
        /// </summary>
        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, long time)
        {
            var location = MidiEventHelper.CalculateMidiLocation(md2MidiFile.TimeSignatures, md2MidiFile.DeltaTicksPerQuarterNote, track, time);
            return new MidiLocation(track, time, location.Measure, location.Beat, location.Tick);
        }

        public bool EnableTempoMessage { get; set; }

        public bool EnableInstrumentMessage { get; set; }

        public int OutputChannel { get; set; }

        public TimeBase TimeBase { get; set; }

        public bool EnableAdSmooth { get; set; }

        internal FilePosition FilePosition { get; set; }

        /// <summary>
        /// Empty for instances built from a stream.
        /// </summary>
        internal string FileName { get; private set; }
    }
}
