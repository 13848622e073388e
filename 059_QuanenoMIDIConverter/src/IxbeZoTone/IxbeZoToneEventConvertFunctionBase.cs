using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    /// <summary>
    /// Base for IxbeZoTone converters; it fixes the chip family used for resample and event-code
    /// lookups.
    /// </summary>
    abstract class IxbeZoToneEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<IxbeZoQMidiConfig, IxbeZoToneConvertMidiEventData>
    {
        protected IxbeZoToneEventConvertFunctionBase(IxbeZoToneConvertMidiEventData convertMidiEventData, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
        }

        protected override ChipFamily ChipFamily { get { return ChipFamily.IxbeZo; } }
    }
}
