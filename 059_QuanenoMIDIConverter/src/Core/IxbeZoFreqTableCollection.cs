namespace Quaneno.MIDIConverter.Core;

/// <summary>
/// Returns a new IxbeZo drum table on every read.
/// </summary>
internal class IxbeZoFreqTableCollection : AbstractFreqTableCollection
{
    protected override AbstractDrumFreqTable GetDrumFreqTable => new IxbeZoDrumFreqTable();
}
