/*
 * A view over a debug bin file that holds only EV data. The constructor stores the reader's info,
 * the raw EV words and the chip identity. GetEvBuffer builds the EV buffer once from that raw
 * data, and every OTP request is refused.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NX1DebugViewBinFile : BaseViewBinFile
    {
        internal NX1DebugViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            BinFileInfo = binFileReader.BinFileInfo;
            RawDatas.Add(RawDataType.Ev, new WordBuffer(binFileReader.EvData));
            this.Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }

        /// <summary>
        /// Neither property is assigned, so both read false.
        /// </summary>
        public override bool IsSupportOtp { get; }
        public override bool IsSupportRollingCode { get; }
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // The OTP_ID parameter falls back to an empty string when the id has no description.
            return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
        }

        public override IEnumerable<T> GetSections<T>() => new List<T>();
        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>() => new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>();
        protected override ToolId MainToolTool => ToolId.ValneBex;

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // The id, revision and config are ignored, and later calls reuse the cached EvBuffer.
            if (EvBuffer == null)
            {
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);
            }

            return new BinBufferResult(EvBuffer);
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new ByteBuffer(buffer, 1, 0x00);
        }
    }
}
