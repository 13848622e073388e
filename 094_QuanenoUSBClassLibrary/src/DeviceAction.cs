using System;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// What one run does on the chip and on the external memory beside it. Each part is kept as
    /// the bits of its action mode, so a combination that is no defined mode reads as None.
    /// </summary>
    public class DeviceAction
    {
        public DeviceAction(ChipType chipType, ExternalMemoryType externalMemoryType)
        {
            this.ChipAction = new ChipDeviceAction(chipType);
            this.ExternalMemoryAction = new ExternalMemoryDeviceAction(externalMemoryType);
        }

        /// <summary>
        /// Takes the chip and external memory steps out of the action flags; a part with no step
        /// stays disabled.
        /// </summary>
        public DeviceAction(ActionType action)
            : this(ChipType.OTP, ExternalMemoryType.SPIFlash)
        {
            var chip = this.ChipAction;
            chip.BlankCheck = action.HasFlag(ActionType.BlankCheck);
            chip.Program = action.HasFlag(ActionType.Program);
            chip.Verify = action.HasFlag(ActionType.Verify);
            chip.Protect = action.HasFlag(ActionType.Protect);
            chip.ProgramRollingCodeOnly = action.HasFlag(ActionType.Program_RollingCode);
            chip.MtpErase = action.HasFlag(ActionType.MTP_Erase);
            chip.Enable = chip.Mode != ChipActionMode.None;

            var memory = this.ExternalMemoryAction;
            memory.Erase = action.HasFlag(ActionType.External_Erase);
            memory.BlankCheck = action.HasFlag(ActionType.External_BlankCheck);
            memory.Program = action.HasFlag(ActionType.External_Program) || action.HasFlag(ActionType.External_Download);
            memory.Verify = action.HasFlag(ActionType.External_Verify);
            memory.Enable = memory.Mode != ExternalMemoryActionMode.None;
        }

        public ChipDeviceAction ChipAction { get; }

        public ExternalMemoryDeviceAction ExternalMemoryAction { get; }

        /// <summary>
        /// The parts that are enabled: Chip, ExternalMemory, All, or Unknown for neither.
        /// </summary>
        public DeviceProgramType DeviceProgramType
        {
            get
            {
                var type = DeviceProgramType.Unknown;
                if (this.ChipAction.Enable)
                {
                    type |= DeviceProgramType.Chip;
                }
                if (this.ExternalMemoryAction.Enable)
                {
                    type |= DeviceProgramType.ExternalMemory;
                }
                return type;
            }
        }

        /// <summary>
        /// The modes of the enabled parts as shown to the user: "chip/external memory" when both
        /// run, else the one that runs.
        /// </summary>
        public string ShowActionMode()
        {
            if (this.ChipAction.Enable && this.ExternalMemoryAction.Enable)
            {
                return $"{this.ChipAction.Mode}/{this.ExternalMemoryAction.Mode}";
            }
            return this.ExternalMemoryAction.Enable ? $"{this.ExternalMemoryAction.Mode}" : $"{this.ChipAction.Mode}";
        }

        /// <summary>
        /// Nothing is enabled, or an enabled part holds no defined mode.
        /// </summary>
        public bool ActionInValid =>
            (!this.ChipAction.Enable && !this.ExternalMemoryAction.Enable)
            || (this.ChipAction.Enable && this.ChipAction.Mode == ChipActionMode.None)
            || (this.ExternalMemoryAction.Enable && this.ExternalMemoryAction.Mode == ExternalMemoryActionMode.None);
    }

    /// <summary>
    /// The steps on the chip, one bit each as in ChipActionMode: blank check 1, program 2, verify
    /// 4, protect 8, rolling code 16, erase 32, check protect 64, checksum compare 128, verify
    /// trim 256.
    /// </summary>
    public class ChipDeviceAction
    {
        private const int BLANK_CHECK = 1;
        private const int PROGRAM = 2;
        private const int VERIFY = 4;
        private const int PROTECT = 8;
        private const int ROLLING_CODE = 16;
        private const int ERASE = 32;

        private int bits;

        public ChipDeviceAction(ChipType chipType)
        {
            this.ChipType = chipType;
        }

        public ChipType ChipType { get; }

        public bool Enable { get; set; }

        public bool BlankCheck { get => this.Get(BLANK_CHECK); set => this.Set(BLANK_CHECK, value); }

        public bool Program { get => this.Get(PROGRAM); set => this.Set(PROGRAM, value); }

        public bool Verify { get => this.Get(VERIFY); set => this.Set(VERIFY, value); }

        public bool Protect { get => this.Get(PROTECT); set => this.Set(PROTECT, value); }

        public bool ProgramRollingCodeOnly { get => this.Get(ROLLING_CODE); set => this.Set(ROLLING_CODE, value); }

        public bool MtpErase { get => this.Get(ERASE); set => this.Set(ERASE, value); }

        /// <summary>
        /// Whether a verify also checks the IHRC trim of the chip.
        /// </summary>
        public bool IhrcTrimVerify { get; set; }

        /// <summary>
        /// The only step is verify.
        /// </summary>
        public bool VerifyOnlyMode => this.Mode == ChipActionMode.A5;

        public ChipActionMode Mode => Enum.IsDefined(typeof(ChipActionMode), this.bits) ? (ChipActionMode)this.bits : ChipActionMode.None;

        public string ActionDescription => EnumEx.GetDescription(this.Mode);

        /// <summary>
        /// Clears every step.
        /// </summary>
        public void ClearSetting()
        {
            this.bits = 0;
        }

        /// <summary>
        /// Takes the enable flag and the steps from a mode value as the writer stores it.
        /// </summary>
        public void SetActionMode(bool enable, int mode)
        {
            this.Enable = enable;
            this.bits = mode;
        }

        private bool Get(int bit) => (this.bits & bit) == bit;

        private void Set(int bit, bool value) => this.bits = value ? this.bits | bit : this.bits & ~bit;
    }

    /// <summary>
    /// The steps on the external memory, one bit each as in ExternalMemoryActionMode: erase 1,
    /// blank check 2, program 4, verify 8.
    /// </summary>
    public class ExternalMemoryDeviceAction
    {
        private const int ERASE = 1;
        private const int BLANK_CHECK = 2;
        private const int PROGRAM = 4;
        private const int VERIFY = 8;

        private int bits;

        public ExternalMemoryDeviceAction(ExternalMemoryType type)
        {
            this.Type = type;
        }

        public ExternalMemoryType Type { get; }

        public bool Enable { get; set; }

        public bool Erase { get => this.Get(ERASE); set => this.Set(ERASE, value); }

        public bool BlankCheck { get => this.Get(BLANK_CHECK); set => this.Set(BLANK_CHECK, value); }

        public bool Program { get => this.Get(PROGRAM); set => this.Set(PROGRAM, value); }

        public bool Verify { get => this.Get(VERIFY); set => this.Set(VERIFY, value); }

        public ExternalMemoryActionMode Mode => Enum.IsDefined(typeof(ExternalMemoryActionMode), this.bits) ? (ExternalMemoryActionMode)this.bits : ExternalMemoryActionMode.None;

        public string ActionDescription => EnumEx.GetDescription(this.Mode);

        /// <summary>
        /// Takes the enable flag and the steps from a mode value as the writer stores it.
        /// </summary>
        public void SetActionMode(bool enable, int mode)
        {
            this.Enable = enable;
            this.bits = mode;
        }

        private bool Get(int bit) => (this.bits & bit) == bit;

        private void Set(int bit, bool value) => this.bits = value ? this.bits | bit : this.bits & ~bit;
    }
}
