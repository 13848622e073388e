/*
 * Maps a trim offset setting to a multiplying factor centred on 1. Each named step moves the
 * factor by 0.005, from 0.9 at Minus100 to 1.1 at Plus100, so the number in a member's name counts
 * tenths of a percent.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Util
{
    static class TrimOffsetConverter
    {
        /// <summary>
        /// The factor follows 1 + n / 1000, where n is the signed number in the member's name.
        /// Example: Minus35 gives 1 - 35 / 1000 = 0.965, and Plus25 gives 1.025, a 2.5 percent
        /// rise.
        /// </summary>
        public static double ConvertToDouble(this TrimOffset trimOffset)
        {
            switch (trimOffset)
            {
                // Every case follows the same formula; a new member must keep to it, or it falls
                // through to the default.
                case TrimOffset.Minus100:
                    return 0.9;
                case TrimOffset.Minus95:
                    return 0.905;
                case TrimOffset.Minus90:
                    return 0.91;
                case TrimOffset.Minus85:
                    return 0.915;
                case TrimOffset.Minus80:
                    return 0.92;
                case TrimOffset.Minus75:
                    return 0.925;
                case TrimOffset.Minus70:
                    return 0.93;
                case TrimOffset.Minus65:
                    return 0.935;
                case TrimOffset.Minus60:
                    return 0.94;
                case TrimOffset.Minus55:
                    return 0.945;
                case TrimOffset.Minus50:
                    return 0.95;
                case TrimOffset.Minus45:
                    return 0.955;
                case TrimOffset.Minus40:
                    return 0.96;
                case TrimOffset.Minus35:
                    return 0.965;
                case TrimOffset.Minus30:
                    return 0.97;
                case TrimOffset.Minus25:
                    return 0.975;
                case TrimOffset.Minus20:
                    return 0.98;
                case TrimOffset.Minus15:
                    return 0.985;
                case TrimOffset.Minus10:
                    return 0.99;
                case TrimOffset.Minus5:
                    return 0.995;
                case TrimOffset.Zero:
                    // Zero is the neutral factor, so a value multiplied by it is unchanged.
                    return 1;
                case TrimOffset.Plus5:
                    return 1.005;
                case TrimOffset.Plus10:
                    return 1.01;
                case TrimOffset.Plus15:
                    return 1.015;
                case TrimOffset.Plus20:
                    return 1.02;
                case TrimOffset.Plus25:
                    return 1.025;
                case TrimOffset.Plus30:
                    return 1.03;
                case TrimOffset.Plus35:
                    return 1.035;
                case TrimOffset.Plus40:
                    return 1.04;
                case TrimOffset.Plus45:
                    return 1.045;
                case TrimOffset.Plus50:
                    return 1.05;
                case TrimOffset.Plus55:
                    return 1.055;
                case TrimOffset.Plus60:
                    return 1.06;
                case TrimOffset.Plus65:
                    return 1.065;
                case TrimOffset.Plus70:
                    return 1.07;
                case TrimOffset.Plus75:
                    return 1.075;
                case TrimOffset.Plus80:
                    return 1.08;
                case TrimOffset.Plus85:
                    return 1.085;
                case TrimOffset.Plus90:
                    return 1.09;
                case TrimOffset.Plus95:
                    return 1.095;
                case TrimOffset.Plus100:
                    return 1.1;
                // Any value outside the listed members, including integers cast to the enum, falls
                // back to 1, the same as Zero.
                default:
                    return 1;
            }
        } 
    }
}
