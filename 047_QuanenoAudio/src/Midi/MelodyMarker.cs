namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// A melody marker of a MIDI file, known by its marker number.
    /// </summary>
    public class MelodyMarker : IMelodyMarker
    {
        public MelodyMarker(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
