using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    static class SpecialPinPolicyFactory
    {
        /// <summary>
        /// Returns null for any series other than NY7A, NY7B or NY7C, so callers must handle a
        /// missing policy.
        /// </summary>
        public static ISpecialPinPolicy GetBy(IMaskRom body)
        {
            switch(body.Series)
            {
                case ChipSeries.NY7A:
                    return new NY7ASpecialPinPolicy();
                case ChipSeries.NY7B:
                    return new NY7BSpecialPinPolicy();
                case ChipSeries.NY7C:
                    return new NY7CSpecialPinPolicy();
                default:
                    return null;
            }
        }
    }
}
