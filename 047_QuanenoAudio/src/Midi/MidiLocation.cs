namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// A position in the song given as channel, measure, beat and tick.
    /// </summary>
    public class MidiLocation
    {
        public MidiLocation(int channel, int measure, int beat, int tick)
        {
            Channel = channel;
            Measure = measure;
            Beat = beat;
            Tick = tick;
        }

        public int Channel { get; set; }

        public int Measure { get; set; }

        public int Beat { get; set; }

        public int Tick { get; set; }

        public override string ToString()
        {
            return string.Format("Channel:{0}, M{1}:B{2}:T{3}", Channel, Measure, Beat, Tick);
        }
    }
}
