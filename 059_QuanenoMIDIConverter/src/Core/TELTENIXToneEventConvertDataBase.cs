using Quaneno.MIDIConverter.Collection;
using Quaneno.Core;

#pragma warning disable

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Base for TELTENIX tone event conversions; it only fixes the chip family to TELTENIX.
    /// </summary>
    internal abstract class TELTENIXToneEventConvertDataBase : AbstractToneConvertDataBase
    {
        protected override ChipFamily ChipFamily { get; } = ChipFamily.TELTENIX;

        protected TELTENIXToneEventConvertDataBase(MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
        }
    }
}
