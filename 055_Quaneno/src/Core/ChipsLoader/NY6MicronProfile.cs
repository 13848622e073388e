/*
 * Micron profile fixed to family NY6A, whose CreatePin gives the loader an NY6MicronPin for each
 * <pin> element.
 */
namespace Quaneno.Core.ChipsLoader
{
    internal class NY6MicronProfile : MicronMaskRomProfileBase
    {
        public NY6MicronProfile(ChipSeries series)
            : base(ChipFamily.NY6A, series) { }

        internal override MicronPin CreatePin(MicronPort port, int feet)
        {
            return new NY6MicronPin(port, feet);
        }
    }
}
