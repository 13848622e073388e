/*
 * Has no entries, so GetBitRateValue yields 4800 for every factor.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal class CELPBitRateCollection : AbstractBitRateCollection
    {
        protected internal override int DefaultValue
        {
            get
            {
                return 4800;
            }
        }
    }
}
