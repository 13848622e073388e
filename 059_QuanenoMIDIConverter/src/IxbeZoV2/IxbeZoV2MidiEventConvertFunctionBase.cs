using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal abstract class IxbeZoV2MidiEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<IxbeZoQMidiConfig, IxbeZoV2ConvertMidiEventData>
    {
        /// <summary>
        /// Every converter derived from this base reports the IxbeZo chip family to the shared
        /// services.
        /// </summary>
        protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;
        protected IxbeZoV2MidiEventConvertFunctionBase(IxbeZoV2ConvertMidiEventData convertMidiEventData, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
        }
    }
}
