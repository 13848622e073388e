/*
 * Holds one time signature with the absolute tick where it takes effect. It is built from raw
 * values or copied field by field from an NAudio TimeSignatureEvent, and its properties can be set
 * only in the constructors.
 */
using NAudio.Midi;
using Quaneno.Audio.Midi;

namespace Quaneno.Audio.Md2
{
    public class TimeSignature
    {
        public int Numerator { get; private set; }

        /// <summary>
        /// Copied unchanged from the event, so it uses the same encoding as the event's
        /// Denominator.
        /// </summary>
        public int Denominator { get; private set; }

        public int Metronome { get; private set; }

        public int C32nds { get; private set; }

        /// <summary>
        /// Absolute tick where this signature starts; the collection sorts by this value.
        /// </summary>
        public long Offset { get; private set; }

        public TimeSignature(long offset, int numerator, int denominator, int metronome, int c32nds)
        {
            this.Numerator = numerator;
            this.Denominator = denominator;
            this.Metronome = metronome;
            this.C32nds = c32nds;
            this.Offset = offset;
        }

        public TimeSignature(TimeSignatureEvent timesignatureEvent)
        {
            this.Numerator = timesignatureEvent.Numerator;
            this.Denominator = timesignatureEvent.Denominator;
            // Ticks per metronome click and 32nd notes per quarter come straight from the event.
            this.Metronome = timesignatureEvent.TicksInMetronomeClick;
            this.C32nds = timesignatureEvent.No32ndNotesInQuarterNote;
            this.Offset = timesignatureEvent.AbsoluteTime;

        }
    }
}
