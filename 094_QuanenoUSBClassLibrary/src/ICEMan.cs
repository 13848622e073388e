using System;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Devices.Andes.OTP;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The NX programmer adapter: an ICE for the NX1 evaluation chip that also writes OTP chips
    /// and SPI flash through its writer commands (OtpCommand).
    /// </summary>
    public class ICEMan : absDeviceBase, IEVDevice
    {
        /// <summary>
        /// The device class of the adapter's driver. Its .inf file is not among these sources, so
        /// this GUID is a new one that no driver has: the adapter is not found until the GUID of
        /// its .inf file is put here.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(0x6A2D3B8C, 0x44B5, 0x4C6E, 0x9E, 0x51, 0x2F, 0x13, 0x7C, 0xA4, 0x5D, 0x20);

        public static string DEVICE_NAME => MessageFactory.Replace(Quaneno.Util.EnumEx.GetDescription(DeviceType.ICE_Man));

        /// <summary>
        /// The first firmware that reads the NX1EF SPI flash id and the EF pass bit.
        /// </summary>
        internal static int NX1EFFSeriesFirmwareUpdateVersion => 373;

        public ICEMan(bool autoUpdateFirmware = true)
            : base(CLASS_ID, autoUpdateFirmware)
        {
        }

        public override string DeviceName => DEVICE_NAME;

        public override DeviceType Type => DeviceType.ICE_Man;

        /// <summary>
        /// The USB kernel of the adapter; the writer commands go through it.
        /// </summary>
        internal USBKernel Command { get; private set; }

        internal NXPOTPCommand OtpCommand { get; private set; }

        /// <summary>
        /// The firmware reads the NX1EF chips' flash id.
        /// </summary>
        internal bool SupportNX1EFChip => this.FirmwareVersion >= NX1EFFSeriesFirmwareUpdateVersion;

        public bool HasEvChip => this.GetEv(false) != null;

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            this.Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (this.DeviceExist)
            {
                this.Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        private void Initialize(USBDeviceInfo obj)
        {
            if (this.Command == null)
            {
                this.Command = new USBKernel(obj);
                this.OtpCommand = new NXPOTPCommand(this.Command);
            }
            else
            {
                this.Command.Info = obj;
            }
            this.FirmwareVersion = this.Command.GetFirmwareVersion();
        }

        /// <summary>
        /// Puts the adapter in writer mode: it must be attached and answer the power status.
        /// </summary>
        internal IDeviceResult SetWriterMode()
        {
            if (!this.DeviceExist || this.OtpCommand == null)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!this.OtpCommand.PowerStatus().Item1)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            return this.CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// The evaluation chip on the adapter, null when none answers. With resetThrough the chip
        /// is reset after the read.
        /// </summary>
        internal Ev GetEv(bool resetThrough)
        {
            if (!this.DeviceExist || this.OtpCommand == null)
            {
                return null;
            }
            var id = this.OtpCommand.ReadChipId(true);
            if (resetThrough)
            {
                this.OtpCommand.SpecialResetEvChip();
            }
            if (id.Length < 4 || Array.TrueForAll(id, b => b == 0))
            {
                return null;
            }
            return EvManager.GetEv(id[0], id[1], id[2], id[3]);
        }

        public IDeviceResult GetEvType(out Ev ev)
        {
            ev = this.GetEv(false);
            return ev == null ? this.CreateDeviceResult(MessageCode.COB_NOT_FOUND, false) : this.CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Resets the evaluation chip.
        /// </summary>
        public IDeviceResult Reset()
        {
            if (!this.DeviceExist || this.OtpCommand == null)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            return this.OtpCommand.ResetEvChip()
                ? this.CreateDeviceResult(MessageCode.SUCCESS, true)
                : this.CreateDeviceResult(MessageCode.RESET_FAIL, false);
        }
    }
}
