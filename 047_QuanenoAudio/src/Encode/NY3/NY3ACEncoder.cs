/*
 * Replaces the OTP output of NY3AAEncoder: each EncodeDatas value goes through ScaleValue, the
 * list is padded with 7 to a multiple of four, two 15s are appended, and values are packed two per
 * byte, high nibble first.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// ADPM step Compress
    /// </summary>
    internal class NY3ACEncoder : NY3AAEncoder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wavInfo">WavInfo</param>
        public NY3ACEncoder(EncodeAudioSource wavInfo) : base(wavInfo) { }


        protected override List<byte> CompressDataOTP(int iPaddedMuteCnt = 0, CancellationToken cancellationToken = new CancellationToken())
        {
            List<byte> dataValue = EncodeDatas.Select(encodeValue => ScaleValue((byte)encodeValue)).ToList();
            while (dataValue.Count % 4 != 0) dataValue.Add(7);
            dataValue.AddRange(new byte[] { 15, 15 });
            byte[] outDataValue = new byte[dataValue.Count / 2];
            // Each index writes only its own byte, so order holds in parallel. For example, 5
            // values pad to 8, grow to 10 and give 5 bytes.
            Parallel.For(0, dataValue.Count / 2, i =>
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                outDataValue[i] =
                    (byte)(((dataValue[i * 2 + 1]) & 0x0F) | ((dataValue[i * 2] << 4) & 0xF0));
            });

            return new List<byte>(outDataValue);
        }
    }
}
