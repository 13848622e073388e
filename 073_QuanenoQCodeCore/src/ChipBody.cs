/*
 * Wraps one mask-ROM description as a chip model and keeps the chip that the rest of the code
 * treats as current. The ChipBody constructor copies fixed hardware facts from the IMicronMaskRom
 * and from an OTP lookup. Other limits come through the settable Property, whose members most
 * getters read straight through. CodeBodySpecTree holds one shared ChipBody and raises
 * CurrentChipChanged only when a chip with a different ChipType, or null, is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.Globalization;

namespace Quaneno.QCode.Core
{
    public class ChipBody
    {
        public bool SupportDACControl { get; } = true;
        public bool SupportPackageTest { get; } = true;

        static ResourceModeHelper ResourceHelper { get; } = new ResourceModeHelper();

        public IMicronMaskRom MicronMaskRom { get; }

        internal ChipBody(IMicronMaskRom micronMaskRom)
        {
            MicronMaskRom = micronMaskRom;
            RAMSize = micronMaskRom.RamSize;
            QuadMode = micronMaskRom.Supports(HardwareFunction.QuadMode);
            MIC = micronMaskRom.Supports(HardwareFunction.MIC);
            MCP = micronMaskRom.SpiFlashRomSize != 0;
            // Later checks win, so a ROM reporting both Timer16b_2x and Timer16b_4x ends with a
            // count of 4; with none of the three the count stays 0.
            if (micronMaskRom.Supports(HardwareFunction.Timer16b_2x))
            {
                Bit16_Timer_Count = 2;
            }
            if (micronMaskRom.Supports(HardwareFunction.Timer16b_3x))
            {
                Bit16_Timer_Count = 3;
            }
            if (micronMaskRom.Supports(HardwareFunction.Timer16b_4x))
            {
                Bit16_Timer_Count = 4;
            }
            // PWM0Timer is checked last, so a ROM with both flags gets 2; with neither flag,
            // PWM_TIMER stays 0.
            if (micronMaskRom.Supports(HardwareFunction.PWMTimer))
            {
                PWM_TIMER = 1;
            }
            if (micronMaskRom.Supports(HardwareFunction.PWM0Timer))
            {
                PWM_TIMER = 2;
            }
            // When the OTP lookup by the ROM id name finds a known family, package test is turned
            // off and DAC control follows the OTP; otherwise both keep their true defaults.
            var otp = OtpManager.GetBody(MicronMaskRom.Id.ToString());
            if (otp.Family != ChipFamily.UNKNOWN)
            {
                SupportPackageTest = false;
                SupportDACControl = otp.Supports(OtpFunction.DAC_CONTROL);
            }
            SupportSPI0 = micronMaskRom.Supports(HardwareFunction.Spi_0);
        }

        public MaskRomId ChipType => MicronMaskRom.Id;

        public ChipSeries Series => MicronMaskRom.Series;

        public ChipFamily Family => MicronMaskRom.Family;

        public bool Supports(HardwareFunction func) => MicronMaskRom.Supports(func);

        /// <summary>
        /// Template and the Maximum, NoteOn and table getters below dereference Property, so it
        /// must be assigned before they are read.
        /// </summary>
        public BodyItemProperty Property { get; set; }
        public TemplateProperty Template => Property.Template;

        public int MaximumWaveMark => Property.MaximumWaveMark;
        public int MaximumActionMark => Property.MaximumActionMark;
        public int MaximumMelodyMark => Property.MaximumMelodyMark;

        public IList<int> NoteOn => Property.NoteOn.CHs;

        public bool Supports(QCodeFunction fun)
        {
            // Every bit in fun must be present: with Capability holding A only, asking for A|B
            // gives false.
            return (Property.Capability & fun) == fun;
        }

        public int MaxTableValue => Property.Table.Max;
        public int MinTableValue => Property.Table.Min;

        public int MaximumRandom => Property.MaximumRandom;

        public int RAMSize { get; }
        /// <summary>
        /// ROMSize, ProgramSize, MaximumQFIDGroup and Support_0_25ms are not set by the constructor
        /// and keep 0 or false until assigned inside the assembly.
        /// </summary>
        public int ROMSize { get; internal set; }
        public int ProgramSize { get; internal set; }

        public bool QuadMode { get; }

        public bool MIC { get; }

        public bool MCP { get; }

        public int MaximumQFIDGroup { get; internal set; }

        public bool SupportSPI0 { get; internal set; }
        public bool Support_0_25ms { get; internal set; }

        public int Bit16_Timer_Count { get; }

        public int PWM_TIMER { get; }

        public ulong SPI_Flash_Size => MicronMaskRom.SpiFlashRomSize;

        public static string GetChipName(MaskRomId id)
        {
            return ResourceHelper.Replace(id.ToString());
        }

        public override string ToString()
        {
            return GetChipName(ChipType);
        }

        public override bool Equals(object obj)
        {
            // Two chips are equal when their ChipType matches; any other object falls back to
            // reference equality.
            if (!(obj is ChipBody other))
                return base.Equals(obj);
            return ChipType == other.ChipType;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public static class CodeBodySpecTree
    {
        private static ChipBody _currentChip;

        /// <summary>
        /// 核心晶片；
        /// </summary>
        public static ChipBody CurrentChip
        {
            get { return _currentChip; }
            set
            {
                // Example: assigning a new ChipBody with the same ChipType as the current one is
                // ignored, so the old instance stays and no event fires; assigning null over a
                // chip replaces it and fires the event with null.
                if (_currentChip != value && (_currentChip == null || !_currentChip.Equals(value)))
                {
                    _currentChip = value;
                    CurrentChipChanged?.Invoke(value);
                }
            }
        }

        public static event System.Action<ChipBody> CurrentChipChanged;
    }
}
