/*
 * Holds per-frame encoding settings and runs the NY4 encode step that sorts frames and records how
 * many are forced to PCM. FrameData keeps a mode that is set from a bit width and a differential
 * flag, and its BitMode and Differential properties read those two values back out of that mode.
 * The encode action calls the shared 5-bit sorting routine, stores its result on the source, and
 * reports progress through a handler.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Quaneno.Audio.Encode.NY4
{
    using NY4;
    using NY5;

    class FrameData
    {
        internal List<short> DataList { get; set; } = new List<short>();

        /// <summary>
        /// Maps 4 and 5 to the diff or non-diff mode. A value of 10, or any other value such as 8,
        /// leaves Mode as PCM, and the differential flag is then ignored.
        /// </summary>
        internal FrameData(int bitMode = 10, bool differential = false)
        {
            switch (bitMode)
            {
                case 4:
                    this.Mode = differential ? EncodedMode.FourDiff : EncodedMode.FourNonDiff;
                    break;
                case 5:
                    this.Mode = differential ? EncodedMode.FiveDiff : EncodedMode.FiveNonDiff;
                    break;
                case 10:
                    this.Mode = EncodedMode.PCM;
                    break;
            }
        }

        /// <summary>
        /// Reverses the constructor's mapping. For example, FiveDiff gives 5, while PCM and any
        /// unlisted mode give 10.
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
        /// Only FourDiff and FiveDiff report true.
        /// </summary>
        internal bool Differential
        {
            get
            {
                switch (Mode)
                {
                    case EncodedMode.FourDiff:
                    case EncodedMode.FiveDiff:
                        return true;
                    case EncodedMode.PCM:
                    case EncodedMode.FourNonDiff:
                    case EncodedMode.FiveNonDiff:
                        return false;
                    default:
                        return false;
                }
            }
        }

        internal int ScaleCode { get; set; } = 0;

        internal EncodedMode Mode { get; set; } = EncodedMode.PCM;
    }

    /// <summary>
    /// 5 ビットに減らされたブロックがあります。4 ビットに減らさればあるかもしれませんし、ないかもしれません。PCM ブロックです。
    /// </summary>
    class PCM_Factor_NY4EncodeAction : AbstractNY4EncodeAction
    {
        internal override void SortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, System.Threading.CancellationToken cancellationToken, IProgressHandler handler)
        {
            // Sorting gets the progress range 0 to 99, so the 100 reported below comes only after
            // sorting finishes.
            source.IsDifferentialMode = this.Get5BitSortedEE(source, parameter.FrameSize, parameter.EnableQIO, cancellationToken, new RangeProgressHandler(handler, 0, 99));
            // Set to the full entry count of FrameInfoArraySortedByEE, not to a subset of it.
            source.ForcedToPCMFrameCount = source.FrameInfoArraySortedByEE.Count;

            handler.ProgressChange(100);
        }

        /// <summary>
        /// With QIO enabled the 5-bit synthesizer is used; without QIO the PCM synthesizer is used.
        /// </summary>
        protected override AbstractSynthesize Synthesize_With_QIO_Element => new Synthesize5BitWithQIO();

        protected override AbstractSynthesize Synthesize_Without_QIO_Element => new SynthesizePCMWithoutQIO();
    }
}
