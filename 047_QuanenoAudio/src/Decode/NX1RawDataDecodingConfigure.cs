/*
 * Chooses the NX1 DecodeType for raw bytes from a VoiceEncodingAlgorithm. It can also build its
 * data from a VnxFile by putting the stored head information in front of the file data.
 */
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode.NX1;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NX1RawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        /// <summary>
        /// Being an expression-bodied property, every read builds a new dictionary, so the
        /// constructor's ContainsKey and indexer each get their own instance.
        /// </summary>
        private static Dictionary<VoiceEncodingAlgorithm, DecodeType> COLLECTION =>
            new Dictionary<VoiceEncodingAlgorithm, DecodeType>
            {
                {VoiceEncodingAlgorithm.ADPCM_2, DecodeType.ADPCM},
                {VoiceEncodingAlgorithm.ADPCM_4, DecodeType.ADPCM},
                {VoiceEncodingAlgorithm.ADPCM_11025, DecodeType.ADPCM},
                {VoiceEncodingAlgorithm.ADPCM_32, DecodeType.Subband2},
                {VoiceEncodingAlgorithm.ADPCM_11, DecodeType.Subband},
                {VoiceEncodingAlgorithm.CELP_6, DecodeType.CELP},
                {VoiceEncodingAlgorithm.PCM_16, DecodeType.PCM},
                {VoiceEncodingAlgorithm.ULaw, DecodeType.uLaw},
                {VoiceEncodingAlgorithm.ADM_2_10k, DecodeType.ADM},
                {VoiceEncodingAlgorithm.ADM_2_20k, DecodeType.ADM}
            };

        public NX1RawDataDecodingConfigure(byte[] data, VoiceEncodingAlgorithm algorithm) : base(data)
        {
            // Any algorithm not listed in COLLECTION decodes as SubbandAdj.
            DecodeType = COLLECTION.ContainsKey(algorithm) ? COLLECTION[algorithm] : DecodeType.SubbandAdj;
        }

        /// <summary>
        /// When the file info reports a header, an empty head is merged and the data is used as is;
        /// otherwise HeadInformation is prepended.
        /// </summary>
        protected internal NX1RawDataDecodingConfigure(VnxFile vnxFile, VoiceEncodingAlgorithm algorithm) : this(Merge(vnxFile.FileInfo.HasHeader ? new byte[0] : vnxFile.FileInfo.HeadInformation, vnxFile.GetData()), algorithm)
        {
        }

        internal DecodeType DecodeType { get; }

        /// <summary>
        /// Concatenates head then data into a new array; a 4-byte head and 10-byte data give 14
        /// bytes, with the data starting at index 4.
        /// </summary>
        private static byte[] Merge(byte[] head, byte[] data)
        {
            var dataArray = new byte[head.Length + data.Length];
            System.Buffer.BlockCopy(head, 0, dataArray, 0, head.Length);
            System.Buffer.BlockCopy(data, 0, dataArray, head.Length, data.Length);
            return dataArray;
        }
    }
}
