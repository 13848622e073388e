/*
 * NY8F mask ROM whose configuration travels as raw DataBytes rather than named options. Resetting
 * only asks each NY8FMicronPin to reset itself, skips pins of other types, and leaves DataBytes as
 * it is.
 */
using System.Linq;

namespace Quaneno.Core
{
    public class NY8FMaskRom : MicronMaskRomBase
    {
        internal NY8FMaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }


        // used for unknown config
        public byte[] DataBytes { get; set; }

        public sealed override void ResetMaskOptions()
        {
            // Set gpio pins
            foreach (var pin in Pins.OfType<NY8FMicronPin>())
            {
                pin.ResetPinOptions();
            }
        }
        public override object Clone()
        {
            return (NY8FMaskRom)base.Clone();
        }
    }
}
