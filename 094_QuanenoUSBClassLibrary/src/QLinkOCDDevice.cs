// Stand-in: the Q-Link / NY-Link debug adapter base; the device protocol of this writer is not in the sources; every command answers that no device is there.
using System;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The adapter models supply their driver GUID, firmware images and versions; the adapter is
    /// found as any device is, and every action answers that no device is connected.
    /// </summary>
    public abstract class QLinkOCDDevice : absDeviceBase, IUpdateFirmware, IEVDevice, IGetChip, IInSystemProgramingDevice
    {
        protected QLinkOCDDevice(Guid classId, IWritingTimeAction writingTimeAction, bool autoUpdateFirmware)
            : base(classId, autoUpdateFirmware)
        {
        }

        protected abstract byte[] FirmwareData { get; }

        protected abstract byte[] FirmwareData_NY8_16Bit { get; }

        protected abstract byte[] FirmwareData_NY8F9 { get; }

        internal abstract int CurrentFirmware { get; }

        internal abstract int CurrentFirmware_NY8_16Bit { get; }

        internal abstract int CurrentFirmware_NY8F9 { get; }

        /// <summary>
        /// Whether the adapter watches the target's power; on unless a model turns it off.
        /// </summary>
        public bool PowerDetect { get; protected set; } = true;

        /// <summary>
        /// The chip on the adapter is an NY8F9 body, which takes the NY8F9 firmware.
        /// </summary>
        public bool IsNY8F9Body { get; set; }

        /// <summary>
        /// The chip on the adapter is a 16-bit NY8 body, which takes the NY8 16-bit firmware.
        /// </summary>
        public bool IsNY816BitBody { get; set; }

        public bool HasEvChip => false;

        public virtual bool UpdateFirmware(bool isShowUI = true) => false;

        public virtual bool ManualUpdateFirmware(bool isShowUI = true) => false;

        public IDeviceResult GetEvType(out Ev ev)
        {
            ev = null;
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        public IDeviceResult GetChip(out Otp otp)
        {
            otp = null;
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        public byte[] GetChipID() => new byte[0];

        public IDeviceResult ExecuteInSystemPrograming(IBinFile binFile, InSystemProgramingConfigure configure)
        {
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }
    }
}
