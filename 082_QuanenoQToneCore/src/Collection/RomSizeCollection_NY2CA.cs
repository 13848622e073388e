/*
 * Supplies five NY2C bodies plus NY2P010A, six in all, to the base class's ROM size lookup.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Collection
{
    internal class RomSizeCollection_NY2CA : RomSizeCollection
    {
        protected override ICBody[] Bodys { get; } = new ICBody[] { ICBody.NY2C001A, ICBody.NY2C003A, ICBody.NY2C005A, ICBody.NY2C008A, ICBody.NY2C010A, ICBody.NY2P010A };
    }
}
