/*
 * Bundles the input for VoiceDecodeManager.Decode: the encoded bytes, whether they carry a header,
 * which decoder to use and a sample count. The constructor stores these values as given, without
 * checks.
 */
namespace Quaneno.Audio.Decode.NX1 {
    /// <summary>
    /// NX1 Decoding Format
    /// </summary>
    public class NX1DecodingConfigure {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="encodeData">encodeData</param>
        /// <param name="hasHeader">hasHeader</param>
        /// <param name="decodeType">decodeType</param>
        /// <param name="sampleCount">sampleCount, used only for data without a header; 0 takes all the data</param>
        public NX1DecodingConfigure(byte[] encodeData, bool hasHeader, DecodeType decodeType, int sampleCount = 0) {
            // The array reference is kept rather than copied, so later changes by the caller show
            // up when decoding reads it.
            this.EncodeData = encodeData;
            this.DecodeType = decodeType;
            this.HasHeader = hasHeader;
            this.SampleCount = sampleCount;
        }

        internal byte[] EncodeData {
            get;
        }

        internal DecodeType DecodeType {
            get;
        }

        internal bool HasHeader {
            get;
        }

        internal int SampleCount {
            get;
        }
    }
}
