/*
 * Maps each BitRateTypes value except UNKNOWN to its own integer value, for example K9600 to 9600,
 * so the rate comes from the enum's numeric definition. UNKNOWN has no entry, so the indexer
 * throws KeyNotFoundException for it; TryGetValue avoids that.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.VoiceEncoder.Core.Collection
{
    internal class SubbandBitRateCollection : Dictionary<BitRateTypes, int>
    {
        internal SubbandBitRateCollection()
        {
            // Each value is the enum member cast to int, so changing a member's number in
            // BitRateTypes also changes the rate stored here.
            this[BitRateTypes.K4500] = (int)BitRateTypes.K4500;
            this[BitRateTypes.K5500] = (int)BitRateTypes.K5500;
            this[BitRateTypes.K6500] = (int)BitRateTypes.K6500;
            this[BitRateTypes.K7200] = (int)BitRateTypes.K7200;
            this[BitRateTypes.K8000] = (int)BitRateTypes.K8000;
            this[BitRateTypes.K8800] = (int)BitRateTypes.K8800;
            this[BitRateTypes.K9600] = (int)BitRateTypes.K9600;
            this[BitRateTypes.K10400] = (int)BitRateTypes.K10400;
            this[BitRateTypes.K11200] = (int)BitRateTypes.K11200;
            this[BitRateTypes.K12000] = (int)BitRateTypes.K12000;
            this[BitRateTypes.K12800] = (int)BitRateTypes.K12800;
            this[BitRateTypes.K13600] = (int)BitRateTypes.K13600;
            this[BitRateTypes.K14400] = (int)BitRateTypes.K14400;
            this[BitRateTypes.K15200] = (int)BitRateTypes.K15200;
            this[BitRateTypes.K16000] = (int)BitRateTypes.K16000;
            this[BitRateTypes.K20000] = (int)BitRateTypes.K20000;
            this[BitRateTypes.K24000] = (int)BitRateTypes.K24000;
            this[BitRateTypes.K28000] = (int)BitRateTypes.K28000;
            this[BitRateTypes.K32000] = (int)BitRateTypes.K32000;

        }

    }
}
