/*
 * Supplies NY2D001A and NY2P010A to the base class's ROM size lookup.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Core.Collection
{
    internal class RomSizeCollection_NY2DA : RomSizeCollection
    {
        protected override ICBody[] Bodys { get; } = new ICBody[] { ICBody.NY2D001A, ICBody.NY2P010A };
    }
}
