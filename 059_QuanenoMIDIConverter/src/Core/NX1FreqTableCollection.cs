/*
 * Gives NX1 a drum table: a new NX1DrumFreqTable on every read.
 */
namespace Quaneno.MIDIConverter.Core;

internal class NX1FreqTableCollection : AbstractFreqTableCollection
{
    protected override AbstractDrumFreqTable GetDrumFreqTable => new NX1DrumFreqTable();
}
