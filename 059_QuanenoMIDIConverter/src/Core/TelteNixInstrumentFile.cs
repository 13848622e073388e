/*
 * Holds an instrument's name, file path and BasePitch, defaulting to empty strings and 60.
 */
namespace Quaneno.MIDIConverter.Core;

public class TelteNixInstrumentFile
{
    public string Name { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    public int BasePitch { get; set; } = 60;
}
