/*
 * Mask options for NY8F9MaskRom chips, made up of a DataBytes array and the settings of the
 * NY8F9MicronPin entries in Pins. ResetMaskOptions, run from the constructor, calls
 * ResetPinOptions on each such pin and leaves DataBytes as it is.
 */
using System.Linq;

namespace Quaneno.Core
{
    public class NY8F9MaskRom : MicronMaskRomBase
    {
        internal NY8F9MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile)
            : base(id, series, profile)
        {
            this.ResetMaskOptions();
        }

        public byte[] DataBytes
        {
            get;
            set;
        }

        public sealed override void ResetMaskOptions()
        {
            foreach (NY8F9MicronPin pin in this.Pins.OfType<NY8F9MicronPin>())
            {
                pin.ResetPinOptions();
            }
            return;
        }

        public override object Clone()
        {
            return (NY8F9MaskRom)base.Clone();
        }
    }
}
