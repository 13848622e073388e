/*
 * Builds the OTP and EV board buffers for NY8-family chips from a bin file's raw data. The
 * constructor resolves the chip through the OTP catalogue. GetEvBuffer checks the requested board
 * against a fixed table of OTP/EV pairs and the file's config blocks and options, then either runs
 * an EV modifier or hands off to GetOtpBuffer with the board's own OTP id. EvBuffer is filled
 * lazily from raw EV data on first use. The OTP image size reported here is the raw EV data
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.Bin.Core.Options;
using OtpId = Quaneno.Core.OtpId;
using EvId = Quaneno.Core.EvId;
using ChipRevision = Quaneno.Core.ChipRevision;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractNY8ViewBinFile : OTPMicronsViewBinFile
    {
        #region Constructor / Destructor

        internal AbstractNY8ViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            // The chip id comes from the OTP catalogue entry looked up by the chip name stored in
            // the bin file.
            Chip = new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }

        #endregion

        #region Implementation of abstract members of ViewBinFile

        public override bool IsSupportOtp => true;
        public override bool IsSupportRollingCode
        {
            get
            {
                var rawdata = GetRawData(RawDataType.Ev).Buffer;
                // Unlike VALRATRA, this reads raw EV data each time, and only an all-ones word
                // (0xFFFFFFFF) means rolling code is supported.
                return BitConverter.ToUInt32(new[] { rawdata[28], rawdata[29], rawdata[30], rawdata[31] }, 0) == UInt32.MaxValue;
            }
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            var configData = config as ConfigData;
            // A missing config, or one that is not a ConfigData, counts as debug mode, which is
            // passed to GetGroupEx when resolving OTP groups.
            var debugMode = configData?.DebugMode ?? true;
            var addNewFunctionOtp = new List<Tuple<OtpId, EvId>>
            {
                new Tuple<OtpId, EvId>(OtpId.NY8A051D, EvId.NY8A051D),
                new Tuple<OtpId, EvId>(OtpId.NY8A051B, EvId.NY8A051B),
                new Tuple<OtpId, EvId>(OtpId.NY8A051B_BM72AL, EvId.NY8A051B_BM72AL),
                new Tuple<OtpId, EvId>(OtpId.NY8A051X, EvId.NY8A051X),
                new Tuple<OtpId, EvId>(OtpId.FhNY8A056B, EvId.FhNY8A056B),
                new Tuple<OtpId, EvId>(OtpId.FhNY8A056D, EvId.FhNY8A056D),
                new Tuple<OtpId, EvId>(OtpId.NY8A051E, EvId.NY8A051E),
                new Tuple<OtpId, EvId>(OtpId.FhNY8A056C, EvId.FhNY8A056C),
                new Tuple<OtpId, EvId>(OtpId.FhNY8A056E, EvId.FhNY8A056E),
                new Tuple<OtpId, EvId>(OtpId.NY8A052C, EvId.NY8A052C),
                new Tuple<OtpId, EvId>(OtpId.NY8A053C, EvId.NY8A053C),
                new Tuple<OtpId, EvId>(OtpId.NY8A053B, EvId.NY8A053B),
                new Tuple<OtpId, EvId>(OtpId.NY8A053A, EvId.NY8A053A)
            };
            // The request passes only for FC_FPPA_BM72AL or when some pair matches both ways: the
            // chip's OTP is in that pair's OTP group and id is that pair's EV id. For example, a
            // chip in the NY8A051D group asking for EvId.NY8A051D passes, but the same chip asking
            // for an id not in the table is rejected.
            if (id != EvId.FC_FPPA_BM72AL && addNewFunctionOtp.All(body => (!OtpManager.GetGroupEx(body.Item1, debugMode).Contains(Chip.OtpPN)) || id != body.Item2))
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
            }

            // EV data is wrapped once and reused on later calls.
            if (EvBuffer == null) SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);

            if (id == EvId.NY8A051B_BM72AL)
            {
                // For this board a V42 LVR selection stops the request with an error naming the
                // board.
                var verification = VerificationNY8BM72ALVRVoltageOption(id.GetDescription());
                if (verification != null)
                {
                    return verification;
                }
            }

            // When the board belongs to a different listed OTP than the chip, the file must carry
            // a config block for that board and, from VALNEBEX, come from version 2.21 or later.
            if (addNewFunctionOtp.Any(body => id == body.Item2 && Chip.OtpPN != body.Item1))
            {
                if (!OtherConfigBlockData.ContainsKey(id.GetDescription()) || ApplicationName == ToolId.VALNEBEX.GetDescription() && ApplicationVersion.CompareTo(2, 21) < 0)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
                }
            }

            // Every id except FC_FPPA_BM72AL is mapped to the OTP catalogue entry with the same
            // description. A board with an OTP entry is served by building that OTP image.
            var otpId = id == EvId.FC_FPPA_BM72AL ? OtpId.None : OtpManager.GetBody(id.GetDescription()).Id;

            if (otpId == OtpId.None)
            {
                if (id != EvId.FC_FPPA_BM72AL)
                {
                    return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);
                }

                // FC_FPPA_BM72AL has no OTP entry, so its buffer comes from the EV modifier
                // instead.
                var modify = GetEvModify(id, revision, config);
                modify.Execute();

                return new BinBufferResult(modify.EvBuffer);
            }

            return GetOtpBuffer(otpId, revision, config);
        }

        /// <summary>
        /// Returns an error result only when the LVR option is present and set to V42. A missing
        /// option or any other voltage returns null, which callers treat as passing.
        /// </summary>
        protected BinBufferResult VerificationNY8BM72ALVRVoltageOption(string id)
        {
            if (TryGetOption(OptionItem.LVR, out Option<VoltageType> result))
            {
                if (result.Value == VoltageType.V42)
                {
                     return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION, new Dictionary<string, string> { { "OTP_ID", id }, { "OPTION_NAME", "LVR Voltage" }, { "SELECT_OPTION", result.Value.GetDescription() } });
                }
            }

            return null;
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            // The OTP buffer is tied to the chip's OTP part number and catalogue entry. The loop
            // below writes back into it at indexes taken from the source length.
            OtpBuffer = new NY8OtpBuffer(buffer, Chip.OtpPN, OtpManager.GetBody(Chip.OtpPN));

            // Starting at Length - 0x1F and stepping by 2, this sets the top two bits of every
            // second byte in the last 32 bytes. For a 0x800-byte buffer that is bytes 0x7E1, 0x7E3
            // … 0x7FF, which is 16 bytes.
            for (var i = buffer.Length - 0x20 + 1; i < buffer.Length; i += 2)
            {
                OtpBuffer[i] |= 0xc0;
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                var gosu = GetRawData(RawDataType.Ev);
                if (gosu.Ok)
                {
                    var rawdata = gosu.Buffer;
                    // The OTP size equals the raw EV data length with no padding. If the EV data
                    // cannot be read, the size is 0.
                    return rawdata.Length;
                }

                return 0;
            }
        }
        #endregion
    }
}
