/*
 * Runs the NY8AE51D option copy, adds the two EEPROM timeout options, then calls AddCompatibleBody
 * with NY8AE51D.
 */
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8AE51F_Definition : NY8AE51D_Definition
    {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.EEPROMLongTimeoutPeriod = sourceMaskRom.EEPROMLongTimeoutPeriod;
            targetMaskRom.EEPROMWriteTimeout = sourceMaskRom.EEPROMWriteTimeout;
            // Kept after the base call, which replaces the target's CompatibleBodyHistory with a
            // copy of the source's.
            AddCompatibleBody(sourceMaskRom, targetMaskRom, MaskRomId.NY8AE51D);
        }
    }
}
