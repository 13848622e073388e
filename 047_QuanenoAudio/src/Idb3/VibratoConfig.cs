namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Vibrato of a sub-patch: Frequency and Depth are 1-based steps, Delay is in milliseconds.
    /// </summary>
    public class VibratoConfig
    {
        public bool IsEnabled { get; set; }

        public int Frequency { get; set; }

        public int Depth { get; set; }

        public double Delay { get; set; }
    }
}
