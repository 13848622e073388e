/*
 * Supplies six NY2B bodies plus NY2P010A, seven in all, to the base class's ROM size lookup.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Collection
{
    internal class RomSizeCollection_NY2BA : RomSizeCollection
    {
        protected override ICBody[] Bodys { get; } = new ICBody[] { ICBody.NY2B001A, ICBody.NY2B001A1, ICBody.NY2B002A, ICBody.NY2B002A1, ICBody.NY2B004A, ICBody.NY2B007A, ICBody.NY2P010A };
    }
}
