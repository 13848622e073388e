namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// Time signature meta event; MidiFile stores Denominator already raised from its power-of-two
    /// exponent, so an exponent of 3 gives 8.
    /// </summary>
    internal interface IMidiTimeSignatureEvent : IMidiMetaEvent, IMidiEvent
    {
        int Numerator { get; set; }

        int Denominator { get; set; }

        int Metronome { get; set; }

        int c32nds { get; set; }
    }
}
