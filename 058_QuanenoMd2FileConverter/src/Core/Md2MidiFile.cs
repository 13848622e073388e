/*
 * Loads a MIDI file through the NAudio base class, gathers its time-signature meta events into a
 * collection sorted by offset, and turns absolute tick times into measure, beat and tick
 * positions. Both constructors let the base class parse the data first and then call
 * VisitTimeSignatrue, so TimeSignatures is filled before CreateLocation reads it. CreateLocation
 * walks forward from tick 0, switching to each later signature once its offset is reached. The
 * class also carries output options and an internal FilePosition and raw byte array.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.QFile;
using Quaneno.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Md2FileConverter.Core
{

    internal class FilePosition
    {
        public FilePosition(long position, int length)
        {
            Position = position;
            Length = length;
        }

        public long Position { get; }

        public int Length { get; }
    }

    public class Md2MidiFile : MidiFile
    {
        public TimeSignatureCollection TimeSignatures { get; } = new TimeSignatureCollection();

        public bool EnableTempoMessage { get; set; } = true;
        public bool EnableInstrumentMessage { get; set; } = true;

        public int OutputChannel { get; set; } = 4;

        public TimeBase TimeBase { get; set; } = TimeBase.Tick;

        public bool EnableAdSmooth { get; set; } = true;

        public Md2MidiFile(string fileName)
            : base(fileName)
        {
            FileName = fileName;
            Name = Path.GetFileNameWithoutExtension(fileName);
            VisitTimeSignatrue();
        }

        public Md2MidiFile(string name, Stream stream)
            : base(stream, true)
        {
            // The stream constructor has no path, so a file name is built from the given name plus
            // the MIDI file-type extension.
            FileName = name + "." + EnumEx.GetFileTypeExtension(FileType.Midi);
            Name = name;
            VisitTimeSignatrue();
        }

        private void VisitTimeSignatrue()
        {
            // Cleared first so that a repeated scan does not add duplicate entries.
            TimeSignatures.Clear();
            // Scans every event of every track and keeps only time-signature meta events; Add
            // re-sorts by offset, so track order does not matter.
            foreach (var timesignatureEvent in from midiEvents in Events
                                               from midiEvent in midiEvents
                                               where midiEvent.CommandCode == MidiCommandCode.MetaEvent
                                               where ((MetaEvent)midiEvent).MetaEventType == MetaEventType.TimeSignature
                                               select midiEvent as TimeSignatureEvent)
            {
                TimeSignatures.Add(new TimeSignature(timesignatureEvent));
            }
        }

        public string Name { get; }

        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, MidiEvent midiEvent)
        {
            return CreateLocation(md2MidiFile, track, midiEvent.AbsoluteTime);
        }

        /// <summary>
        /// Converts an absolute tick time to a 1-based measure and beat and a 0-based tick. Assumes
        /// 4/4 when the file has no time signature.
        /// </summary>
        public static MidiLocation CreateLocation(Md2MidiFile md2MidiFile, int track, long time)
        {
            var timeSignatureCollection = md2MidiFile.TimeSignatures;
            var deltaTicksPerQuarterNote = md2MidiFile.DeltaTicksPerQuarterNote;
            long timeValue = 0;
            int index = 0;
            // The default has offset 0, numerator 4 and denominator exponent 2, a quarter note in
            // MIDI's power-of-two encoding, which gives 4/4.
            var timeSignature = timeSignatureCollection.Count > 0 ? timeSignatureCollection[index] : new TimeSignature(0, 4, 2, 24, 8);
            // This is ticks per beat unit: 4 / 2^denominator quarter notes times ticks per quarter
            // note. At 480 ticks per quarter, 4/4 gives 480 and 6/8 gives 240.
            var deltaTicksPerMeasure = (int)((4.0 / Math.Pow(2.0, timeSignature.Denominator)) * deltaTicksPerQuarterNote);
            var numerator = timeSignature.Numerator;

            // Advances timeValue one beat at a time from 0. Before each step it checks whether the
            // next signature's offset has been reached, and if so switches to it without
            // advancing. The loop ends once timeValue passes time, leaving the signature that is
            // active at time.
            while (time >= timeValue)
            {
                if (index + 1 < timeSignatureCollection.Count && timeValue >= timeSignatureCollection[index + 1].Offset)
                {
                    index++;
                    timeSignature = timeSignatureCollection[index];
                    deltaTicksPerMeasure = (int)((4.0 / Math.Pow(2.0, timeSignature.Denominator)) * deltaTicksPerQuarterNote);
                    numerator = timeSignature.Numerator;
                    continue;
                }

                timeValue += deltaTicksPerMeasure;
            }

            // Counted from the active signature's offset. In default 4/4 at 480 ticks with time
            // 2500: d is 2500 and 2500 / 480 is 5 beats, so measure is 5 / 4 + 1 = 2, beat is 5 %
            // 4 + 1 = 2, and tick is 2500 % 480 = 100.
            var d = (time - timeSignature.Offset);

            var measure = (int)(d / deltaTicksPerMeasure) / numerator + 1;
            var beat = (int)(d / deltaTicksPerMeasure) % numerator + 1;
            var tick = (int)(d % deltaTicksPerMeasure);

            return new MidiLocation(track, time, measure, beat, tick);
        }

        internal FilePosition FilePosition { get; set; }
        /// <summary>
        /// Hides the base FileName with new, so this class keeps its own value, set by the
        /// constructors.
        /// </summary>
        public new string FileName { get; private set; }
        internal byte[] Data { get; set; }
    }

    public class MidiLocation
    {
        public MidiLocation(int track, long offset, int measure, int beat, int tick)
        {
            Track = track;
            Measure = measure;
            Beat = beat;
            Tick = tick;
        }

        public int Track { get; set; }

        public int Measure { get; set; }

        public int Beat { get; set; }

        public int Tick { get; set; }

        public override string ToString()
        {
            return $"Track:{Track}, M{Measure}:B{Beat}:T{Tick}";
        }
    }

    /// <summary>
    /// Fields follow the MIDI time-signature meta event, where Denominator is a power-of-two
    /// exponent; Offset is the absolute tick at which the signature takes effect.
    /// </summary>
    public class TimeSignature
    {
        public int Numerator { get; }

        public int Denominator { get; }

        public int Metronome { get; }

        public int C32nds { get; }

        public long Offset { get; }

        public TimeSignature(long offset, int numerator, int denominator, int metronome, int c32nds)
        {
            Numerator = numerator;
            Denominator = denominator;
            Metronome = metronome;
            C32nds = c32nds;
            Offset = offset;
        }

        public TimeSignature(TimeSignatureEvent timesignatureEvent)
        {
            Numerator = timesignatureEvent.Numerator;
            Denominator = timesignatureEvent.Denominator;
            Metronome = timesignatureEvent.TicksInMetronomeClick;
            C32nds = timesignatureEvent.No32ndNotesInQuarterNote;
            Offset = timesignatureEvent.AbsoluteTime;
        }
    }

    /// <summary>
    /// Add and Remove are the only mutators, and both re-sort by Offset, so the indexer returns
    /// signatures in time order, which CreateLocation relies on. List.Sort is not stable, so
    /// signatures with equal offsets may come out in any order.
    /// </summary>
    public class TimeSignatureCollection : ICollection<TimeSignature>
    {
        private readonly List<TimeSignature> items = new List<TimeSignature>();

        public void Add(TimeSignature item)
        {
            items.Add(item);
            items.Sort(Comparison);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(TimeSignature item)
        {
            return items.Contains(item);
        }

        public void CopyTo(TimeSignature[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public bool Remove(TimeSignature item)
        {
            var result = items.Remove(item);
            items.Sort(Comparison);
            return result;
        }

        public int Count => items.Count;

        public bool IsReadOnly => false;

        public TimeSignature this[int index] => items[index];

        private static int Comparison(TimeSignature x, TimeSignature y)
        {
            if (x.Offset > y.Offset) return 1;
            if (x.Offset < y.Offset) return -1;
            return 0;
        }

        public IEnumerator<TimeSignature> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
