/*
 * Maps each ChModeTypes value to the integer its name carries, filled once in the constructor:
 * modes 0 to 16 one by one, then only 20, 24, 28 and 32.
 */
namespace Quaneno.VoiceEncoder.Core.Collection {
    using System.Collections.Generic;
    public class ChannelCollection : Dictionary<ChModeTypes, int> {
        public ChannelCollection() {
            this[ChModeTypes.ChMode0] = 0;
            this[ChModeTypes.ChMode1] = 1;
            this[ChModeTypes.ChMode2] = 2;
            this[ChModeTypes.ChMode3] = 3;
            this[ChModeTypes.ChMode4] = 4;
            this[ChModeTypes.ChMode5] = 5;
            this[ChModeTypes.ChMode6] = 6;
            this[ChModeTypes.ChMode7] = 7;
            this[ChModeTypes.ChMode8] = 8;
            this[ChModeTypes.ChMode9] = 9;
            this[ChModeTypes.ChMode10] = 10;
            this[ChModeTypes.ChMode11] = 11;
            this[ChModeTypes.ChMode12] = 12;
            this[ChModeTypes.ChMode13] = 13;
            this[ChModeTypes.ChMode14] = 14;
            this[ChModeTypes.ChMode15] = 15;
            this[ChModeTypes.ChMode16] = 16;
            // After 16 the keys step by four, so reading any ChModeTypes value not listed here
            // through the indexer throws KeyNotFoundException; use TryGetValue when a mode may
            // fall outside this set.
            this[ChModeTypes.ChMode20] = 20;
            this[ChModeTypes.ChMode24] = 24;
            this[ChModeTypes.ChMode28] = 28;
            this[ChModeTypes.ChMode32] = 32;
        }
    }
}
