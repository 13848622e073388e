/*
 * Fixes the shared event conversion base to the NX1 config, converter and chip family, so each NX1
 * conversion step needs only its own event.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NX1;

internal abstract class NX1MidiEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<NX1QMidiConfig,
    NX1ConvertMidiEventData>
{
    protected override ChipFamily ChipFamily { get; } = ChipFamily.NX1;

    protected NX1MidiEventConvertFunctionBase(NX1ConvertMidiEventData convertMidiEventData, NX1QMidiConfig config)
        : base(convertMidiEventData, config)
    {
    }
}
