/*
 * Lists the four NY3L A bodies for NY3LA, and the size lookup and both formulas come unchanged
 * from RomSizeCollection.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    internal class RomSizeCollection_NY3LA : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3L003A,
                    ICBody.NY3L006A,
                    ICBody.NY3L009A,
                    ICBody.NY3L012A
                };
            }
        }
    }
}
