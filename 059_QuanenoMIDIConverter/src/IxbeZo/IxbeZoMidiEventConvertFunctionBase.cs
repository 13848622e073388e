using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZo
{
    /// <summary>
    /// Base for the IxbeZo event converters; it fixes the chip family used for resample rates and
    /// tone values.
    /// </summary>
    internal abstract class IxbeZoMidiEventConvertFunctionBase : AbstractMidiEventConvertFunctionBase<IxbeZoQMidiConfig, IxbeZoConvertMidiEventData>
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;

        protected IxbeZoMidiEventConvertFunctionBase(IxbeZoConvertMidiEventData convertMidiEventData, IxbeZoQMidiConfig config)
            :base(convertMidiEventData, config)
        {
            
        }
    }
}
