/*
 * Maps each TrimOffset value to a multiplier around 1.0, in steps of 0.005 from 0.9 up to 1.1.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.Util
{
    static class TrimOffsetConverter
    {
        public static double ConvertToDouble(this TrimOffset trimOffset)
        {
            switch (trimOffset)
            {
                // The Trim_ cases count down from Trim_90, which gives 0.9, to Trim_805, which
                // gives 0.995. Each case is 0.005 above the one before it, so Trim_85 gives 0.95.
                case TrimOffset.Trim_90:
                    return 0.9;
                case TrimOffset.Trim_895:
                    return 0.905;
                case TrimOffset.Trim_89:
                    return 0.91;
                case TrimOffset.Trim_885:
                    return 0.915;
                case TrimOffset.Trim_88:
                    return 0.92;
                case TrimOffset.Trim_875:
                    return 0.925;
                case TrimOffset.Trim_87:
                    return 0.93;
                case TrimOffset.Trim_865:
                    return 0.935;
                case TrimOffset.Trim_86:
                    return 0.94;
                case TrimOffset.Trim_855:
                    return 0.945;
                case TrimOffset.Trim_85:
                    return 0.95;
                case TrimOffset.Trim_845:
                    return 0.955;
                case TrimOffset.Trim_84:
                    return 0.96;
                case TrimOffset.Trim_835:
                    return 0.965;
                case TrimOffset.Trim_83:
                    return 0.97;
                case TrimOffset.Trim_825:
                    return 0.975;
                case TrimOffset.Trim_82:
                    return 0.98;
                case TrimOffset.Trim_815:
                    return 0.985;
                case TrimOffset.Trim_81:
                    return 0.99;
                case TrimOffset.Trim_805:
                    return 0.995;
                // _0 is the neutral 1.0, and each 5 in the name adds 0.005. So _50 gives 1.05 and
                // _100 gives 1.1.
                case TrimOffset._0:
                    return 1.0;
                case TrimOffset._5:
                    return 1.005;
                case TrimOffset._10:
                    return 1.01;
                case TrimOffset._15:
                    return 1.015;
                case TrimOffset._20:
                    return 1.02;
                case TrimOffset._25:
                    return 1.025;
                case TrimOffset._30:
                    return 1.03;
                case TrimOffset._35:
                    return 1.035;
                case TrimOffset._40:
                    return 1.04;
                case TrimOffset._45:
                    return 1.045;
                case TrimOffset._50:
                    return 1.05;
                case TrimOffset._55:
                    return 1.055;
                case TrimOffset._60:
                    return 1.06;
                case TrimOffset._65:
                    return 1.065;
                case TrimOffset._70:
                    return 1.07;
                case TrimOffset._75:
                    return 1.075;
                case TrimOffset._80:
                    return 1.08;
                case TrimOffset._85:
                    return 1.085;
                case TrimOffset._90:
                    return 1.09;
                case TrimOffset._95:
                    return 1.095;
                case TrimOffset._100:
                    return 1.1;
                // Any value not listed falls back to 1.0, the same result as _0.
                default:
                    return 1.0;
            }
        }
    }




}
