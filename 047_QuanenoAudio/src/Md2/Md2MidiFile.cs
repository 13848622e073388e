using NAudio.Midi;
using System;
using System.IO;
using System.Linq;

using Quaneno.Audio.Midi;

namespace Quaneno.Audio.Md2
{
    /// <summary>
    /// MIDI file with encoder settings and a time-signature list built on load; all three
    /// constructors set the same defaults.
    /// </summary>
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

        public Md2MidiFile(string name, Stream inStream)
            : base(inStream)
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
        /// Rebuilds TimeSignatures from every time-signature meta event in all tracks; the
        /// collection keeps them sorted by offset.
        /// </summary>
        private void VisitTimeSignatrue()
        {
            this.TimeSignatures.Clear();
            // The MetaEventType test runs before the cast-by-as, so only real time-signature
            // events reach the constructor.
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

        public TimeSignatureCollection TimeSignatures { get; private set; }

        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, MidiEvent midiEvent)
        {
            return CreateLocation(md2MidiFile, track, midiEvent.AbsoluteTime);
        }

        /// <summary>
        /// Converts an absolute tick time into a 1-based measure and beat plus a tick within the
        /// beat. TimeSignatures must hold at least one entry or indexing the first element throws.
        /// </summary>
        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, long time)
        {
            TimeSignatureCollection timeSignatureCollection = md2MidiFile.TimeSignatures;
            int ticksPerCrtNote = md2MidiFile.DeltaTicksPerQuarterNote;

            long absoluteTime = 0;
            int index = 0;
            TimeSignature timeSignature = timeSignatureCollection[index];

            // One beat lasts 4 / 2^Denominator quarter notes, so Denominator is a power-of-two
            // exponent: with 480 ticks per quarter and Denominator 3 (eighth notes) this gives
            // 240. Despite its name the value is ticks per beat, not per measure.
            int ticksPerMeasure = (int)((4.0 / Math.Pow(2, timeSignature.Denominator)) * ticksPerCrtNote);
            int numerator = timeSignature.Numerator;
            // Walks forward one beat at a time, switching to the next signature once the walked
            // position reaches its offset; it stops at the first step at or past time.
            while (true)
            {
                if (time <= absoluteTime) break;

                // A signature change is only noticed on a step boundary, so a change that falls
                // mid-beat takes effect on the next step.
                if ((index + 1) < timeSignatureCollection.Count && absoluteTime >= timeSignatureCollection[index + 1].Offset)
                {
                    index++;
                    timeSignature = timeSignatureCollection[index];

                    ticksPerMeasure = (int)((4.0 / Math.Pow(2, timeSignature.Denominator)) * ticksPerCrtNote);
                    numerator = timeSignature.Numerator;
                }
                else
                {
                    absoluteTime += ticksPerMeasure;
                }
            }

            //計算小節拍
            long tempTime = time - timeSignature.Offset;

            // Example with 240 ticks per beat in 3/8 and tempTime 1000: 1000 / 240 = 4 whole
            // beats, so measure 4 / 3 + 1 = 2, beat 4 % 3 + 1 = 2, and tick 1000 % 240 = 40.
            int measure = (int)(tempTime / ticksPerMeasure) / numerator + 1;
            int beat = (int)(tempTime / ticksPerMeasure) % numerator + 1;
            int tick = (int)(tempTime % ticksPerMeasure);

            return new MidiLocation(track, time, measure, beat, tick);
        }

        public bool EnableTempoMessage { get; set; }

        public bool EnableInstrumentMessage { get; set; }

        public int OutputChannel { get; set; }

        public TimeBase TimeBase { get; set; }

        public bool EnableAdSmooth { get; set; }

        internal FilePosition FilePosition { get; set; }

        internal string FileName { get; private set; }
    }
}
