using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.TELTENIX
{
    /// <summary>
    /// Fixes the chip family to TELTENIX for every TELTENIX event converter, so subclasses only supply
    /// conversion logic.
    /// </summary>
    internal abstract class TELTENIXMidiEventConvertFunctionBase : AbstractToneEventConvertFunctionBase<TELTENIXConvertToneEventData, TELTENIXToneConfig>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.TELTENIX;

        protected TELTENIXMidiEventConvertFunctionBase(TELTENIXConvertToneEventData convertMidiEventData, TELTENIXToneConfig config) : base(convertMidiEventData, config)
        {
        }
    }
}
