/*
 * Records one frame: its values in DataList, its start index and length, its scale code, and an
 * EncodedMode that packs bit width and the differential flag into one value. BitMode and
 * Differential unpack that mode again.
 */
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY5
{
    internal class FrameData
    {
        internal List<short> DataList { get; set; } = new List<short>();

        /// <summary>
        /// Maps bitMode 4 or 5 together with differential to one of four coded modes. bitMode 10,
        /// the default, maps to PCM and ignores differential. Any other bitMode leaves Mode at its
        /// default value.
        /// </summary>
        internal FrameData(int bitMode = 10, bool differential = false)
        {
            switch (bitMode)
            {
                case 4:
                    Mode = differential ? EncodedMode.FourDiff : EncodedMode.FourNonDiff;
                    break;
                case 5:
                    Mode = differential ? EncodedMode.FiveDiff : EncodedMode.FiveNonDiff;
                    break;
                case 10:
                    Mode = EncodedMode.PCM;
                    break;
            }
        }

        /// <summary>
        /// Gives 4 or 5 for the coded modes, and 10 for PCM or any mode not listed.
        /// </summary>
        internal byte BitMode
        {
            get
            {
                switch (Mode)
                {
                    case EncodedMode.PCM:
                        return 10;
                    case EncodedMode.FourDiff:
                    case EncodedMode.FourNonDiff:
                        return 4;
                    case EncodedMode.FiveDiff:
                    case EncodedMode.FiveNonDiff:
                        return 5;
                    default:
                        return 10;
                }
            }
        }

        /// <summary>
        /// True only for FourDiff and FiveDiff; PCM and any unlisted mode report false.
        /// </summary>
        internal bool Differential
        {
            get
            {
                switch (Mode)
                {
                    case EncodedMode.PCM:
                    case EncodedMode.FourNonDiff:
                    case EncodedMode.FiveNonDiff:
                        return false;
                    case EncodedMode.FourDiff:
                    case EncodedMode.FiveDiff:
                        return true;
                    default:
                        return false;
                }
            }
        }
        internal int StartIndex { get; set; }

        internal int FrameSize { get; set; }

        internal int ScaleCode { get; set; }

        internal EncodedMode Mode { get; set; }
    }
}
