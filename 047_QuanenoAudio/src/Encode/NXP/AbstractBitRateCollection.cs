/*
 * Maps encoding factors to integer values. GetBitRateValue returns the stored value, or the
 * subclass's DefaultValue when the factor has no entry.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal abstract class AbstractBitRateCollection : Dictionary<VoiceEncodingFactor, int>
    {
        protected internal abstract int DefaultValue { get; }

        protected internal int GetBitRateValue(VoiceEncodingFactor factor)
        {
            if (!this.ContainsKey(factor))
                return this.DefaultValue;
            return base[factor];
        }
    }
}
