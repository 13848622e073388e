/*
 * Maps each listed ChModeTypes value to the channel count it stands for, so a mode can be compared
 * against a number of channels.
 */
using Quaneno.Audio.Gui.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Gui.Collection
{
    /// <summary>
    /// Keys run from 0 to 16 one by one, then 20, 24, 28 and 32. Any other ChModeTypes value has no
    /// entry, so the indexer throws KeyNotFoundException for it unless callers check ContainsKey
    /// first.
    /// </summary>
    internal class ChannelCollection : Dictionary<ChModeTypes, int>
    {
        internal ChannelCollection()
        {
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
            this[ChModeTypes.ChMode20] = 20;
            this[ChModeTypes.ChMode24] = 24;
            this[ChModeTypes.ChMode28] = 28;
            this[ChModeTypes.ChMode32] = 32;
        }
    }
}
