/*
 * Exposes the target chip family and whether the full MIDI flag is set.
 */
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    public interface IQmdFileConfig
    {
        ChipFamily ChipFamily { get; }

        bool IsFullMidi { get; }
    }
}
