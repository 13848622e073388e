namespace Quaneno.MIDIConverter.NY2
{
    interface IInstrumentProfiler : IProfiler
    {
        string InstrumentPath { get; set; }
    }
}
