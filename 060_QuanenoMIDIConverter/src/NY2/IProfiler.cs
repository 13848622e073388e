namespace Quaneno.MIDIConverter.NY2
{
    interface IProfiler
    {
        string FileName { get; set; }

        bool Read();
    }
}
