/*
 * Turns the inherited sample list into two packed 4-bit streams, EV and OTP, and returns them
 * together with the EV padding count. CompressData runs CompressDataEV, which maps each sample
 * through the Scale table, and CompressDataOTP, which maps samples through a second table and
 * wraps them in a header and a mute trailer. Both streams pack two 4-bit codes per byte but in
 * opposite nibble order. Both stop on cancellation by throwing an
 * EncodingResultCode.CANCEL_ENCODING fault; inside Parallel.For that fault surfaces wrapped in an
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY3
{
    internal class NY3AAEncoder : AbstractNY3Encoder
    {
        /// <summary>
        /// EV lookup with 64 entries, indexed by sample value 0–63; every entry fits in 4 bits, so
        /// the packing masks lose nothing.
        /// </summary>
        internal static readonly byte[] Scale = new byte[] { 3, 3, 3, 3, 3, 3, 3, 3, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 6, 6, 6, 6, 6, 2, 2, 2, 4, 4, 4, 5, 7, 13, 12, 12, 12, 10, 10, 10, 14, 14, 14, 14, 14, 8, 8, 8, 8, 8, 9, 9, 9, 9, 9, 9, 9, 11, 11, 11, 11, 11, 11, 11 };
        public NY3AAEncoder(EncodeAudioSource wavInfo) : base(wavInfo, Quaneno.Core.ChipSeries.NCF26H) { }

        internal override CompressDataResult CompressData(Quaneno.Core.VoiceEncodingFactor factor = Quaneno.Core.VoiceEncodingFactor.Factor_8, bool isNewScaler = false, QIoType qIoType = QIoType.First, int iPaddedMuteCnt = 0, OptionType optionType = OptionType.Fourth_1nd, bool enableQio = true, Quaneno.Core.IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            this.EnableQio = enableQio;
            var result = CompressDataEV(out int alignmentAddressCount, cancellationToken);
            return new CompressDataResult(new Dictionary<EncodeType, List<byte>>() { { EncodeType.EV, result }, { EncodeType.OTP, this.CompressDataOTP(iPaddedMuteCnt, cancellationToken) } }, alignmentAddressCount);
        }

        /// <summary>
        /// alignmentAddressCount is the number of code-7 pads added, from 0 to 3. For example, 5
        /// samples get 3 pads, giving 8 codes that pack into 4 bytes.
        /// </summary>
        private List<byte> CompressDataEV(out int alignmentAddressCount, CancellationToken cancellationToken)
        {
            byte[] dataValue = new byte[this.EncodeDatas.Count];
            // Each index writes only its own slot, so the parallel loop needs no locking.
            Parallel.For(0, this.EncodeDatas.Count, (i) =>
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                dataValue[i] = this.ScaleValue((byte)this.EncodeDatas[i]); });
            var listDataValue = new List<byte>(dataValue);
            alignmentAddressCount = listDataValue.Count;
            while (listDataValue.Count % 4 != 0) listDataValue.Add(7);
            alignmentAddressCount = listDataValue.Count - alignmentAddressCount;
            byte[] outDataValue = new byte[listDataValue.Count / 2];
            Parallel.For(0, listDataValue.Count / 2, (i) =>
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // Even-indexed codes go to the low nibble and odd-indexed codes to the high
                // nibble, so codes 3 then 5 pack to 0x53.
                outDataValue[i] = (byte)((listDataValue[i * 2] & 0x0F) | ((listDataValue[i * 2 + 1] << 4) & 0xF0));
            });
            return new List<byte>(outDataValue);
        }

        /// <summary>
        /// Needs at least one sample, because index 0 is read unconditionally. With exactly one
        /// sample the loop never runs, so no mute trailer is added.
        /// </summary>
        protected virtual List<byte> CompressDataOTP(int iPaddedMuteCnt = 0, CancellationToken cancellationToken = default)
        {
            byte[] list = { 0, 1, 2, 3, 4, 5, 7 };
            List<byte> dataValue = new List<byte>();
            // Header is 7 then 0, followed by the first sample's code.
            dataValue.AddRange(new byte[] { 7, list[0], EncodeLSScaleValue((byte)this.EncodeDatas[0]) });
            for (int i = 1; i < this.EncodeDatas.Count; i++)
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                dataValue.Add(EncodeLSScaleValue((byte)this.EncodeDatas[i]));
                if (i == (this.EncodeDatas.Count - 1)) AddMuteCode(dataValue, iPaddedMuteCnt);
            }
            while (dataValue.Count % 2 != 0) dataValue.Add(15);
            byte[] outDataValue = new byte[dataValue.Count / 2];
            Parallel.For(0, dataValue.Count / 2, (i) =>
            {
                if (cancellationToken.IsCancellationRequested) throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                // The nibble order here is the reverse of EV: the earlier code takes the high
                // nibble, so the header 7, 0 packs to 0x70.
                outDataValue[i] = (byte)((dataValue[i * 2 + 1] & 0x0F) | ((dataValue[i * 2] << 4) & 0xF0));
            });
            return new List<byte>(outDataValue);
        }

        protected byte ScaleValue(byte dataValue)
        {
            // Values of 64 or more fall back to index 31, which yields code 5.
            return Scale[Scale.Length > dataValue ? dataValue : 31];
        }

        /// <summary>
        /// Appends iPaddedMuteCnt codes of 15, then a fixed five-code tail.
        /// </summary>
        private static void AddMuteCode(List<byte> dataValue, int iPaddedMuteCnt)
        {
            for (int j = 0; j < iPaddedMuteCnt; j++) dataValue.Add(15);
            dataValue.AddRange(new byte[] { 7, 6, 15, 7, 9 });
        }

        private static byte EncodeLSScaleValue(byte dataValue)
        {
            // The table is rebuilt on every call and covers keys 0–63. Key 32 maps to 15, the same
            // code used for padding.
            var Qs = new Dictionary<byte, byte>() {
            {31,0},
            {30,1},
            {29,1},
            {28,1},
            {27,2},
            {26,2},
            {25,2},
            {24,3},
            {23,3},
            {22,3},
            {21,3},
            {20,3},
            {19,4},
            {18,4},
            {17,4},
            {16,4},
            {15,4},
            {14,5},
            {13,5},
            {12,5},
            {11,5},
            {10,5},
            {9,5},
            {8,5},
            {7,6},
            {6,6},
            {5,6},
            {4,6},
            {3,6},
            {2,6},
            {1,6},
            {0,6},
            {32,15},
            {33,8},
            {34,9},
            {35,9},
            {36,9},
            {37,10},
            {38,10},
            {39,10},
            {40,11},
            {41,11},
            {42,11},
            {43,11},
            {44,11},
            {45,12},
            {46,12},
            {47,12},
            {48,12},
            {49,12},
            {50,13},
            {51,13},
            {52,13},
            {53,13},
            {54,13},
            {55,13},
            {56,13},
            {57,14},
            {58,14},
            {59,14},
            {60,14},
            {61,14},
            {62,14},
            {63,14},
        };
            // Keys outside 0–63 fall back to 31, which yields code 0.
            var Key = Qs.ContainsKey(dataValue) ? dataValue : 31;
            return Qs[(byte)Key];
        }
    }
}
