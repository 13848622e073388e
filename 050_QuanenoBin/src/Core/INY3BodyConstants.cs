/*
 * Declares one contract that derives a frequency from raw body bytes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal interface INY3BodyConstants
    {
        double CalculateFrequency(byte[] data);
    }
}
