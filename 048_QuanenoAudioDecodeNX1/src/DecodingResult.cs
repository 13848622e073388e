/*
 * Holds what a decoder returns: a success flag, 16-bit PCM samples, a sample rate and QIO patch
 * positions. Setters are internal, so only this assembly fills it in.
 */
namespace Quaneno.Audio.Decode.NX1 {
    using System;

    /// <summary>
    /// IDecodingResult
    /// </summary>
    internal class DecodingResult:IDecodingResult {
        /// <summary>
        /// success
        /// </summary>
        public bool Success {
            get;
            internal set;
        }

        /// <summary>
        /// PCM samples
        /// </summary>
        public short[] SampleDatas {
            get;
            internal set;
        } = new short[0];

        /// <summary>
        /// Samples Per Second
        /// </summary>
        public int SamplesPerSecond {
            get;
            // Int32.MaxValue stays here on results that set only Success, such as the failure
            // result.
            internal set;
        } = Int32.MaxValue;

        /// <summary>
        /// QIO Patch Position
        /// </summary>
        public int[] QIOPosition {
            get;
            internal set;
        } = new int[0];
    }
}
