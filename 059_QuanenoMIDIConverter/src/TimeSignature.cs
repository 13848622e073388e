/*
 * Stores a MIDI time signature together with the absolute tick offset where it applies, and
 * provides a collection that keeps signatures ordered by that offset. A signature can be built
 * from raw values or copied from an NAudio TimeSignatureEvent. The collection re-sorts after every
 * Add and Remove, so both indexing and enumeration see offsets in ascending order.
 */
using System.Collections;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using NAudio.Midi;

namespace Quaneno.MIDIConverter
{
    public class TimeSignature
    {
        public int Numerator;
        public int Denominator;
        public int Metronome;
        public int C32nds;
        /// <summary>
        /// This is the absolute tick where the signature starts, and it is the only field the
        /// collection sorts on.
        /// </summary>
        public long Offset;

        public TimeSignature() { }
        public TimeSignature(long offset,int numerator, int denominator, int metronome, int c32nds)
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

    public class TimeSignatureCollection : ICollection<TimeSignature>
    {
        private readonly List<TimeSignature> items = new List<TimeSignature>();

        public void Add(TimeSignature item)
        {
            items.Add(item);
            // List.Sort is not stable, so signatures that share an offset may swap their relative
            // order after any Add or Remove.
            items.Sort(Comparison);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(TimeSignature item)
        {
            // TimeSignature does not override Equals, so Contains and Remove match by reference. A
            // new object with the same values is not found.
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

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The indexer is read-only, and index 0 always holds the earliest offset.
        /// </summary>
        public TimeSignature this[int index]
        {
            get { return items[index]; }
        }
        /// <summary>
        /// Orders by Offset alone in ascending order, so offsets 480 and 0 sort as 0, 480. The
        /// other fields never break ties.
        /// </summary>
        private int Comparison(TimeSignature x, TimeSignature y)
        {
            if (x.Offset > y.Offset)
            {
                return 1;
            }
            if (x.Offset < y.Offset)
            {
                return -1;
            }
            else
            {
                return 0;
            }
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
