/*
 * Supplies NY2A001A, NY2A001A1 and NY2P010A to the base class's ROM size lookup.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Collection
{
    internal class RomSizeCollection_NY2AA : RomSizeCollection
    {
        protected override ICBody[] Bodys { get; } = new ICBody[] { ICBody.NY2A001A, ICBody.NY2A001A1, ICBody.NY2P010A };
    }
}
