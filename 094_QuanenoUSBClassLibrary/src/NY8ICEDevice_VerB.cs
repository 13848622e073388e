/*
 * Drives the version-B NY8 in-circuit emulator, whose board holds both firmware and a replaceable
 * FPGA image. ReadFpgaVersion unpacks the board's state into ChipSeries, BodyId, FpgaVer and
 * FixedVerBValue. UpdateFirmwareInner and CheckFpgaVersion read those fields to decide whether to
 * download firmware, a default FPGA image or the image matching the bin file's chip. Chip names
 * are resolved through three tables: a register id for SetIDByBody, an OTP alias used by
 * GetBuffer, and a series/body table that picks the FPGA. Downloads run under FirmwareCheckLock
 * with IsUpdating set around them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.Progress;
using Properties = Quaneno.USBClassLibrary.Properties;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    public class NY8ICEDevice_VerB : NY8ICEDevice
    {
        public static Guid CLASS_ID { get; } = new Guid(0xAF46AF8F, 0x2A3F, 0x41F2, 0xB2, 0xBF, 0xCA, 0x0B, 0x3D, 0x40, 0xCF, 0xD2);

        public NY8ICEDevice_VerB() : base(CLASS_ID) { }
        public NY8ICEDevice_VerB(bool updateFirmware) : base(CLASS_ID, updateFirmware) { }
        /// <summary>
        /// Compared with the board's FirmwareVersion in UpdateFirmwareInner; a lower board version,
        /// such as 4, triggers a download.
        /// </summary>
        public static int CURRENT_FIRMWARE => 5;

        public override string DeviceName
        {
            get
            {
                string preName = EnumEx.GetDescription(DeviceType.NY8_ICE_VERB);
                return MessageFactory.Replace(preName);
            }
        }
        public override DeviceType Type => DeviceType.NY8_ICE_VERB;

        /// <summary>
        /// Register value written by SetIDByBody for each chip name. These ids are separate from
        /// the list positions in _fpgaFileMapping: for example, NY8B061F writes 3 here.
        /// </summary>
        private Dictionary<string, int> _bodyNameIdMapping = new Dictionary<string, int>()
        {
            { "NY8A050D", 0 },
            { "NY8A050E", 1 },
            { "NY8A050E1", 1 },
            { "NY8A051B", 0 },
            { "NY8A051C", 0 },
            { "NY8A051D", 0 },
            { "NY8A051E", 0 },
            { "NY8A051F", 1 },
            { "NY8A051G", 2 },
            { "NY8A051H", 3 },
            { "NY8A051K", 4 },
            { "NY8A051H1", 5 },
            { "NY8A051J", 6 },
            { "NY8A051L", 7 },
            { "NY8A052E", 0 },
            { "NY8A053B", 0 },
            { "NY8A053D", 1 },
            { "NY8A053E", 2 },
            { "NY8A054A", 0 },
            { "NY8A054D", 1 },
            { "NY8A054E", 2 },
            { "NY8A054E1", 2 },
            { "NY8A056A", 0 },
            { "NY8B060D", 0 },
            { "NY8B060E", 1 },
            { "NY8B061E", 0 },
            { "NY8B061F", 3 },
            { "NY8B062A", 1 },
            { "NY8B062B", 1 },
            { "NY8B062D", 2 },
            { "NY8B062E", 3 },
            { "NY8B062F", 3 },
            { "NY8B062F1", 3 },
            { "NY8B072A", 0 },
        };
        /// <summary>
        /// Chips that take their data from another chip's OTP entry. GetCurrentChipInfoFromName
        /// removes "ICE_" from the enum name to get the name it looks up, so NY8A054E is treated as
        /// NY8B062F.
        /// </summary>
        private Dictionary<string, OtpId> _bodyOtpIdMapping = new Dictionary<string, OtpId>()
        {
            { "NY8A051G", OtpId.ICE_NY8A051H },
            { "NY8A051H", OtpId.ICE_NY8A054E },
            { "NY8A054E", OtpId.ICE_NY8B062F },
            { "NY8B062F", OtpId.ICE_NY8A051G }
        };
        /// <summary>
        /// Alias set by the most recent GetCurrentChipInfoFromName call, or OtpId.NONE; GetBuffer
        /// reads it right after making that call.
        /// </summary>
        private OtpId _mappingOtpId;
        /// <summary>
        /// Keyed by chip series. A chip's position in its list is its body id, and Item2 is the
        /// lowest FpgaVer that satisfies it. Because FpgaVer is masked to 0–63, -1 means any
        /// version is enough. Unknown entries only hold positions.
        /// </summary>
        private Dictionary<int, List<Tuple<FPGAType, int>>> _fpgaFileMapping = new Dictionary<int, List<Tuple<FPGAType, int>>>()
        {
            { 0x50, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.NY8A050D,-1), Tuple.Create(FPGAType.NY8A050E,1), Tuple.Create(FPGAType.NY8A050E1,1) } },
            { 0x51, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8A051F,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8A051K,2), Tuple.Create(FPGAType.NY8A051H1,3), Tuple.Create(FPGAType.NY8A051J,2), Tuple.Create(FPGAType.NY8A051L,2) } },
            { 0x52, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.NY8A052E,-1) } },
            { 0x53, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8A053E,5) } },
            { 0x54, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8A054E1,10) } },
            { 0x60, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.Unknown,-1) } },
            { 0x62, new List<Tuple<FPGAType, int>>{ Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8B062F,6), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.Unknown,-1), Tuple.Create(FPGAType.NY8B062F1,0) } },
        };

        public int ChipSeries { get; set; }
        public int FpgaVer { get; set; }
        public int FixedVerBValue { get; set; }
        public int BodyId { get; set; }

        /// <summary>
        /// Returns null when no command is set or when it is not an ARMBaseICECommand_NY8.
        /// </summary>
        protected override byte[] GetConvertedData(byte[] data)
        {
            if (com == null)
            {
                return null;
            }
            ARMBaseICECommand_NY8 sic = com as ARMBaseICECommand_NY8;
            if (sic == null)
            {
                return null;
            }

            return sic.ConvertToICData(data);
        }
        public static byte[] FirmwareData = Properties.Resources.NY8_ICE_VerB_Firmware;
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            return UpdateFirmwareInner(DeviceType.NY8_ICE_VERB, CURRENT_FIRMWARE, FirmwareData, isShowUI);
        }
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return ManualUpdateFirmwareInner(DeviceType.NY8_ICE_VERB, FirmwareData, isShowUI);
        }

        /// <summary>
        /// Holds the device lock during the update, waits for a valid FPGA reading, then chooses
        /// what to download. With a valid reading it sends only outdated firmware; otherwise it
        /// sends the NY8B062F1 FPGA image, plus firmware if that is outdated. It returns false only
        /// when the lock is unavailable or a download fails, and sends nothing while IsUpdating is
        /// set.
        /// </summary>
        protected override bool UpdateFirmwareInner(DeviceType type, int currentFirmwareVersion, byte[] firmwareData, bool isShowUI)
        {
            NYDevice_Lock nyLock = new NYDevice_Lock(type, DeviceName);
            // Another operation holds the device, so nothing is read or written.
            if (!nyLock.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success)
            {
                return false;
            }

            bool success = true;

            // Get FPGA version.
            int fpgaVersion;
            int retryCount = 0;
            // Reads up to six times, one second apart, until FixedVerBValue equals 0x1C2. After
            // the sixth failed read the FPGA version field is set to 255 and the loop ends.
            while (true)
            {
                ReadFpgaVersion(out fpgaVersion);
                if (FixedVerBValue == 0x1C2) // 450
                {
                    break;
                }
                else
                {
                    if (retryCount == 5)
                    {
                        if (FixedVerBValue == 0x1C2) // 450
                        {
                            break;
                        }
                        else
                        {
                            _fpgaVersion = 255;
                            break;
                        }
                    }
                    retryCount++;
                    Thread.Sleep(1000);
                }
            }

            if (FixedVerBValue == 0x1C2 && !IsUpdating) // 450
            {
                // The lock is released before returning in either case.
                bool useNewFw = FirmwareVersion < currentFirmwareVersion;
                if (useNewFw) success = DownloadFirmware(null, firmwareData, isShowUI);
                nyLock.Release();
                if (useNewFw) return success;
                return true;
            }
            else if (FixedVerBValue != 0x1C2 && !IsUpdating)
            {
                // Without a valid reading the default NY8B062F1 FPGA image is always sent;
                // firmware is passed only when the board's version is below the current one.
                success = DownloadFirmware(Properties.Resources.ICE_VERB_FPGA_NY8B062F1, FirmwareVersion < currentFirmwareVersion ? firmwareData : null, isShowUI);
                nyLock.Release();
                return success;
            }
            nyLock.Release();
            return success;
        }
        /// <summary>
        /// Reads a packed 32-bit word and splits it: bits 0–9 go to FixedVerBValue, 10–15 to
        /// BodyId, 16–25 to ChipSeries and 26–31 to FpgaVer. For example, 0x0C5105C2 gives 0x1C2,
        /// 1, 0x51 and 3.
        /// </summary>
        public override IDeviceResult ReadFpgaVersion(out int version)
        {
            // These defaults mean every early return leaves FixedVerBValue at 0xFF, which the
            // callers treat as an invalid board.
            version = 0xFFFF;
            FixedVerBValue = 0xFF;
            if (com == null)
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }
            ARMBaseICECommand_NY8 sic = com as ARMBaseICECommand_NY8;
            if (sic == null)
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }

            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            bool successful = sic.GetFpgaVersion(out version);
            // The download flag is cleared before decoding, whether or not the read succeeded, and
            // the fields are decoded even when it failed.
            kernel.Cancel_Download_Flag();
            ChipSeries = (version >> 16) & 0x3FF;
            FpgaVer = ((version >> 26) & 0x3F);
            FixedVerBValue = (version & 0x3FF);
            BodyId = (version >> 10) & 0x3F;

            if (!successful)
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Always builds an ARMBaseICECommand_NY8 regardless of ev, matching the casts in
        /// GetConvertedData and ReadFpgaVersion.
        /// </summary>
        internal override IICECommand GetCommand(Ev ev)
        {
            return new ARMBaseICECommand_NY8(kernel);
        }
        /// <summary>
        /// Reloads the FPGA when the board reading is invalid, holds another series or body, or has
        /// an FpgaVer below the table minimum for the bin file's chip. For example, a board with
        /// series 0x51, body 4 and FpgaVer 1, given an NY8A051K file (minimum 2), gets the NY8A051K
        /// image.
        /// </summary>
        protected override IDeviceResult CheckFpgaVersion(Quaneno.Bin.Core.IBinFile binFile, IProgressHandler handle)
        {
            int currentFpgaVersion;
            if (!ReadFpgaVersion(out currentFpgaVersion).Success)
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }
            string bodyName = binFile.Chip.ChipName;
            int series, bodyId, version;
            GetCurrentChipInfoFromName(bodyName, out series, out bodyId, out version);

            // Chip names not found in _fpgaFileMapping after the OTP alias is applied are reported
            // as not matching the board.
            if (series == -1 || bodyId == -1)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
            }

            try
            {
                // Condition to change new FPGA.
                if (FixedVerBValue != 0x1C2 || ChipSeries != series || BodyId != bodyId || FpgaVer < version) // 450
                {
                    if (!ChangeFpga(_fpgaFileMapping[series][bodyId].Item1, handle))
                    {
                        return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
                    }
                }
            }
            catch (Exception) { }

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Applies the OTP alias, then scans each series list for an FPGAType whose name equals the
        /// chip name. It returns the series key, list index and minimum version, all of which stay
        /// -1 when nothing matches. For example, NY8A050E1 gives 0x50, 2 and 1.
        /// </summary>
        private void GetCurrentChipInfoFromName(string bodyName, out int series, out int bodyId, out int version)
        {
            series = -1;
            bodyId = -1;
            version = -1;
            _mappingOtpId = OtpId.NONE;
            if (_bodyOtpIdMapping.TryGetValue(bodyName, out OtpId mappingName))
            {
                bodyName = mappingName.ToString().Replace("ICE_", string.Empty);
                _mappingOtpId = mappingName;
            }

            foreach (var key in _fpgaFileMapping.Keys) // series
            {
                List<Tuple<FPGAType, int>> dict = _fpgaFileMapping[key];
                bool findSeries = false;
                foreach (var tuple in dict)
                {
                    if (tuple.Item1.ToString() == bodyName)
                    {
                        series = key;
                        bodyId = dict.IndexOf(tuple);
                        version = tuple.Item2;
                        findSeries = true;
                    }
                }
                // Stops at the first series that contains a match; within that series, a later
                // match overwrites an earlier one.
                if (findSeries) return;
            }
        }
        /// <summary>
        /// Sends firmware first, waits five seconds, then sends the FPGA image; either part is
        /// skipped when it is null or empty. When both are sent, the returned value is the FPGA
        /// download's result.
        /// </summary>
        protected override bool TransmitFirmware(byte[] fpga, byte[] firmware, IProgressHandler handle = null)
        {
            bool success = true;

            // IsUpdating stays true for the whole transfer, so UpdateFirmwareInner does not start
            // a download meanwhile.
            lock (FirmwareCheckLock)
            {
                IsUpdating = true;

                if (success)
                {
                    if (firmware != null && firmware.Length > 0)
                        success = com.DownloadFirmware(firmware, handle);
                }
                Thread.Sleep(5000);
                if (fpga != null && fpga.Length > 0)
                    success = com.DownloadFpga(fpga, handle);

                IsUpdating = false;
            }

            return success;
        }

        /// <summary>
        /// Chip names not in _bodyNameIdMapping leave the register unwritten.
        /// </summary>
        internal override void SetIDByBody(IBinFile binFile, IICECommand com)
        {
            if (_bodyNameIdMapping.TryGetValue(binFile.Chip.ChipName, out int id))
            {
                com.WriteRegister(Ny8BodyNameAddress, id);
            }
        }

        /// <summary>
        /// Puts the device status back to Ready and reports the emulator as not stable.
        /// </summary>
        internal override IDeviceResult GetEvNotFountResult()
        {
            Status = DeviceStatus.Ready;
            return new DeviceResult(MessageCode.NY8_ICE_NOT_STABLE, DeviceName, false);
        }
        /// <summary>
        /// Picks the embedded FPGA image for the type. Types without a case, including Unknown,
        /// NY8A051F and NY8A052E, download nothing and still return true.
        /// </summary>
        internal override bool ChangeFpga(FPGAType type, IProgressHandler handle)
        {
            bool success = true;

            byte[] newFpga = null;
            switch (type)
            {
                case FPGAType.NY8B062F:
                case FPGAType.NY8B062F1:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8B062F1;
                    break;
                case FPGAType.NY8A050E:
                case FPGAType.NY8A050E1:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A050E;
                    break;
                case FPGAType.NY8A051H1:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A051H1;
                    break;
                case FPGAType.NY8A051J:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A051J;
                    break;
                case FPGAType.NY8A051K:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A051K;
                    break;
                case FPGAType.NY8A051L:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A051L;
                    break;
                case FPGAType.NY8A053E:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A053E;
                    break;
                case FPGAType.NY8A054E:
                case FPGAType.NY8A054E1:
                    newFpga = Properties.Resources.ICE_VERB_FPGA_NY8A054E1;
                    break;
            }

            lock (NY8ICEDevice_VerB.FirmwareCheckLock)
            {
                // Polls every 30 ms, with no limit, until the kernel download flag is obtained;
                // the flag is cleared again after the download.
                while (!kernel.Setup_Download_Flag())
                {
                    Thread.Sleep(30);
                }

                if (newFpga != null && newFpga.Length > 0)
                {
                    IsUpdating = true;
                    // Progress is reported through the caller's handler wrapped with a 0–50 range.
                    USBProgressHandle internalHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 50), DownloadStatus.Prepare);
                    success = com.DownloadFpga(newFpga, internalHandle);
                    IsUpdating = false;
                    Thread.Sleep(500);
                }

                kernel.Cancel_Download_Flag();
            }

            return success;
        }
        /// <summary>
        /// Chips with an OTP alias take their buffer from the bin file's OTP data under the aliased
        /// id; other chips use the base buffer. GetCurrentChipInfoFromName is called here for its
        /// effect on _mappingOtpId.
        /// </summary>
        public override BinBufferResult GetBuffer(Ev ev, IBinFile binFile, IConfigData configData, out IBuffer buffer)
        {
            GetCurrentChipInfoFromName(binFile.Chip.ChipName, out int series, out int id, out int version);
            if (_mappingOtpId == OtpId.NONE)
            {
                return base.GetBuffer(ev, binFile, configData, out buffer);
            }
            var result = binFile.GetOtpBuffer(_mappingOtpId, configData);
            buffer = result.Buffer;
            return result;
        }
    }
}
