/*
 * Gives the NY7 pitch-table collection a new NY7DrumFreqTable on each read.
 */
namespace Quaneno.MIDIConverter.Core
{
    class NY7FreqTableCollection : AbstractFreqTableCollection
    {
        protected override AbstractDrumFreqTable GetDrumFreqTable => new NY7DrumFreqTable();
    }
}
