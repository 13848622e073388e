/*
 * Supplies the NY3CB body list: eleven NY3C C bodies, two NY3B D bodies and the shared NY3P J and
 * C bodies, all sized by the base rules. NY3PE derives from this class and replaces the list
 * entirely, so none of these bodies appear in an NY3PE collection.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    public class RomSizeCollection_NY3CB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3C003C,
                    ICBody.NY3C005C,
                    ICBody.NY3C007C,
                    ICBody.NY3C010C,
                    ICBody.NY3C016C,
                    ICBody.NY3C021C,
                    ICBody.NY3C027C,
                    ICBody.NY3C035C,
                    ICBody.NY3C043C,
                    ICBody.NY3C054C,
                    ICBody.NY3C065C,

                    ICBody.NY3B016D,
                    ICBody.NY3B021D,

                    ICBody.NY3P005J,
                    ICBody.NY3P010J,
                    ICBody.NY3P016J,
                    ICBody.NY3P035J,
                    ICBody.NY3P065J,
                    ICBody.NY3P087J,
                    ICBody.NY3P115J,

                    ICBody.NY3P016C,
                    ICBody.NY3P035C,
                    ICBody.NY3P065C,
                    ICBody.NY3P087C,
                    ICBody.NY3P115C
                };
            }
        }
    }
}
