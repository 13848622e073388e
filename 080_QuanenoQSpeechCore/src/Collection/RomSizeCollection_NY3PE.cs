/*
 * Derives from the NY3CB collection yet replaces its list with five NY3P E bodies; because NY3CB
 * overrides no formula, the base size rules apply.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    public class RomSizeCollection_NY3PE : RomSizeCollection_NY3CB
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3P007E,
                    ICBody.NY3P013E,
                    ICBody.NY3P021E,
                    ICBody.NY3P043E,
                    ICBody.NY3P086E,
                };
            }
        }
    }
}
