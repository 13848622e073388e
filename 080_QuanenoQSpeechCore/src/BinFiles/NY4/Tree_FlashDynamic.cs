/*
 * Maps each of four FlashDynamicType values to a short label, such as OneHalfStatic to "1/2S";
 * looking up an unlisted type through the indexer throws.
 */
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
    class Tree_FlashDynamic : Dictionary<FlashDynamicType, string>
    {
        public Tree_FlashDynamic()
        {
            this[FlashDynamicType.OneHalfDynamic] = "1/2D";
            this[FlashDynamicType.ThreeQuarterDynamic] = "3/4D";
            this[FlashDynamicType.OneHalfStatic] = "1/2S";
            this[FlashDynamicType.ThreeQuarterStatic] = "3/4S";
        }
    }
}
