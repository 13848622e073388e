using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Devices.Andes.OTP;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The NX programmer adapter: an ICE for the NX1 evaluation chip that also writes OTP chips
    /// and SPI flash through its writer commands (OtpCommand). As an emulator it debugs through
    /// the ICEman server and a GDB client (ICEManWrapper), started once the adapter is attached.
    /// </summary>
    public class ICEMan : absDeviceBase, IEVDevice, IEmulator
    {
        private ICEManWrapper wrapper;

        private readonly StopLocationInfo noLocation = new StopLocationInfo();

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

        public DeviceStatus CurrentStatus => this.Status;

        /// <summary>
        /// Where the program stopped last.
        /// </summary>
        public StopLocationInfo CurrentLocation => this.wrapper?.CurrentLocation ?? this.noLocation;

        public List<BreakPointInfo> BreakPoints => this.wrapper?.BreakPoints ?? new List<BreakPointInfo>();

        public List<int> BreakPointList => this.BreakPoints.Select(info => info.Address).ToList();

        /// <summary>
        /// Starts the debug server and its GDB client when the adapter is attached and they are
        /// not running yet.
        /// </summary>
        private bool Connect()
        {
            if (!this.DeviceExist)
            {
                return false;
            }
            if (this.wrapper == null)
            {
                this.wrapper = new ICEManWrapper();
            }
            return this.wrapper.CreateConnected();
        }

        public IDeviceResult Run()
        {
            return this.Connect() && this.wrapper.Run()
                ? this.CreateDeviceResult(MessageCode.SUCCESS, true)
                : this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        public IDeviceResult Pause()
        {
            return this.Connect() && this.wrapper.Pause()
                ? this.CreateDeviceResult(MessageCode.SUCCESS, true)
                : this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        public bool AddBreakPoint(int address) => this.Connect() && this.wrapper.AddBreakPoint(address);

        public bool AddBreakPoint(string fileName, int lineNumber) => this.Connect() && this.wrapper.AddBreakPoint(fileName, lineNumber);

        public bool RemoveBreakPoint(int address) => this.Connect() && this.wrapper.RemoveBreakPoint(address);

        public bool RemoveBreakPointAt(int num) => this.Connect() && this.wrapper.RemoveBreakPointAt(num);

        public bool SingleStep() => this.Connect() && this.wrapper.StepIn();

        public bool StepOver() => this.Connect() && this.wrapper.StepOver();

        /// <summary>
        /// The GDB client here steps in and over only.
        /// </summary>
        public bool StepOut() => false;

        public bool WriteBus(int address, int data) => this.Connect() && this.wrapper.SetRegister(address, data);

        public bool GetRegister(out int[] reg, out int currentaddress)
        {
            reg = new int[0];
            currentaddress = -1;
            if (!this.Connect() || !this.wrapper.GetRegisters())
            {
                return false;
            }
            reg = this.wrapper.Registers.Values.ToArray();
            currentaddress = this.wrapper.Registers["pc"];
            return true;
        }

        /// <summary>
        /// The adapter's firmware is not among these sources.
        /// </summary>
        public bool UpdateFirmware(bool isShowUI = true) => false;

        public bool ManualUpdateFirmware(bool isShowUI = true) => false;

        /// <summary>
        /// Each opens a Bash console with the debug tools on its path, to run the debug server or
        /// the GDB client by hand; false when the tools are not installed.
        /// </summary>
        public static bool CreateICEMan()
        {
            var loc = new AndesInstallLocation();
            return loc.Query() && Devices.Andes.GDBProcess.Create(loc);
        }

        public static bool CreateGDB()
        {
            var loc = new AndesInstallLocation();
            return loc.Query() && Devices.Andes.GDBProcess.Create(loc);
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
