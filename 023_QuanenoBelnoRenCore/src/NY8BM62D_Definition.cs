/*
 * Reuses the NY8BM61D transfer unchanged, then calls AddCompatibleBody with the NY8BM61D id after
 * it, because the base call reassigns CompatibleBodyHistory.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    class NY8BM62D_Definition : NY8BM61D_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            //因為接線需要多紀錄一個MPN
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            AddCompatibleBody(sourceMaskRom, targetMaskRom, MaskRomId.NY8BM61D);
            //多一個相容設計規劃
        }
    }
}
