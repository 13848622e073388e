/*
 * Adds a settable InstrumentPath string to the IProfiler file name and Read contract.
 */
namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// Profile whose file is set from an instrument folder.
    /// </summary>
    interface IInstrumentProfiler : IProfiler
    {
        string InstrumentPath { get; set; }
    }
}
