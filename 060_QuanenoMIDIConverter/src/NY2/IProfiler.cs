/*
 * Shared base of IInstrumentProfiler: a file name to load and a Read that reports its outcome as a
 * Boolean.
 */
namespace Quaneno.MIDIConverter.NY2
{
    /// <summary>
    /// Profile file path and its read operation.
    /// </summary>
    interface IProfiler
    {
        string FileName { get; set; }
        bool Read();
    }
}
