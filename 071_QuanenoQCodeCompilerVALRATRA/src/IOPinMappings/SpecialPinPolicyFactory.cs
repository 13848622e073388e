using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    static class SpecialPinPolicyFactory
    {
        /// <summary>
        /// Bodies carry their specific series (NY7AA, NY7BA, NY7BB, NY7CA), which take the policy of
        /// their broad series. Returns null for any other series, so callers must handle a missing
        /// policy.
        /// </summary>
        public static ISpecialPinPolicy GetBy(IMaskRom body)
        {
            switch(body.Series)
            {
                case ChipSeries.NY7A:
                case ChipSeries.NY7AA:
                    return new NY7ASpecialPinPolicy();
                case ChipSeries.NY7B:
                case ChipSeries.NY7BA:
                case ChipSeries.NY7BB:
                    return new NY7BSpecialPinPolicy();
                case ChipSeries.NY7C:
                case ChipSeries.NY7CA:
                    return new NY7CSpecialPinPolicy();
                default:
                    return null;
            }
        }
    }
}
