/*
 * Build result that exposes the full MIDI conversion result as MidiMxFileResult.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.QCode.Compiler
{
    public interface IMidiConvertBuildingResult : IExtraResult
    {
        IMidiConvertFullResult MidiMxFileResult { get; }
    }
}
