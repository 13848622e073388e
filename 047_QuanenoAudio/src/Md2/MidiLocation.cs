/*
 * Holds a position in a MIDI file as a track plus measure, beat and tick, and keeps the absolute
 * tick privately; ToString gives text such as "Track:1, M3:B2:T120".
 */
namespace Quaneno.Audio.Md2
{
    public class MidiLocation
    {
        private long offset;

        public MidiLocation(int track, long offset, int measure, int beat, int tick)
        {
            this.Track = track;
            this.offset = offset;
            this.Measure = measure;
            this.Beat = beat;
            this.Tick = tick;
        }

        public int Track { get; set; }

        public int Measure { get; set; }

        public int Beat { get; set; }

        public int Tick { get; set; }

        /// <summary>
        /// The private absolute tick is not part of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Track:{0}, M{1}:B{2}:T{3}", this.Track, this.Measure, this.Beat, this.Tick);
        }
    }
}
