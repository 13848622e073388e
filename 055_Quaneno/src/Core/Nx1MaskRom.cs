/*
 * Holds the Nx1 mask options as public fields and fills them with defaults that depend on the chip
 * family, the body id and whether MIC is supported. Reset runs from the constructor, after the
 * base class has set Id and the profile and cloned the pins, and runs again from ResetMaskOptions.
 * Inside Reset the system clock is chosen first, because the LVR voltage and SPI flash voltage
 * defaults are derived from it. Pin defaults give the RESET type to reset-capable pins on NX1EF
 * and OUTPUT to all others.
 */
using System.Linq;
using System.Xml;
using Quaneno.Util;
using System;

namespace Quaneno.Core
{
    public class Nx1MaskRom : MicronMaskRomBase, IXmlConvertable
    {
        public OscMode HighOsc;
        public OscMode LowOsc;
        public SystemClock SystemClock;
        public SystemClock EHXTFreq;
        public VddVoltage VDD;
        public LdoVoltage LDO33Voltage;
        public OptionSwitch LvrInHaltMode;
        public OptionSwitch LVREnable;
        public OptionSwitch WDTEnable;
        public bool CyberonVREnable;
        public CyberonVRType CyberonVRType;
        public bool VrRamSaving;
        public bool VrAdapt;
        public LvrVoltage LvrVoltage;
        public InputVoltageLevel InputVoltage;
        public Voltage SpiFlashVoltage;
        public OptionSwitch IRAMEnable;
        public SpiAccessMode Spi0AccessMode;
        public SpiAccessMode Spi1AccessMode;
        public PwmCurrent PwmCurrent;
        public SpeakerImpedance SpeakerImpedance;
        public OptionSwitch ISPOption;
        public IspType ISPType;
        public int SpiFlashSizeIndex;
        public int UARTBaudRate;
        public OptionSwitch PB45_POWER_LDO;

        internal Nx1MaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) :
            base(id, series, profile)
        {
            // Calls the private Reset rather than the virtual ResetMaskOptions, so a subclass
            // override of ResetMaskOptions does not run before that subclass's own constructor
            // body.
            Reset();
        }

        public XmlNode ConvertToXmlNode(XmlDocument doc)
        {
            return null;
        }

        public bool LoadFromXmlNode(XmlNode node)
        {
            return false;
        }

        public override void ResetMaskOptions()
        {
            Reset();
        }

        private void Reset()
        {
            VDD = VddVoltage.V4_5;
            LDO33Voltage = LdoVoltage.V33;
            // Must come before GetDefaultLvrVoltage and GetDefaultSpiFlashVoltage below, because
            // both read SystemClock.
            SystemClock = GetDefaultSystemClock();
            LvrInHaltMode = GetDefaultLvrHaltMode();
            LVREnable = OptionSwitch.ENABLE;
            WDTEnable = OptionSwitch.ENABLE;
            HighOsc = OscMode.IRC;
            LowOsc = OscMode.IRC;

            CyberonVREnable = false;
            CyberonVRType = Quaneno.Core.CyberonVRType.Bit16;
            VrRamSaving = true;
            VrAdapt = false;

            LvrVoltage = GetDefaultLvrVoltage();

            InputVoltage = InputVoltageLevel.CMOS;
            SpiFlashVoltage = GetDefaultSpiFlashVoltage();
            IRAMEnable = OptionSwitch.DISABLE;
            Spi0AccessMode = SpiAccessMode.DISABLE;
            Spi1AccessMode = SpiAccessMode.DISABLE;

            PwmCurrent = Quaneno.Core.PwmCurrent.NORMAL;
            SpeakerImpedance = Quaneno.Core.SpeakerImpedance.Ohm8;
            ISPOption = OptionSwitch.DISABLE;
            ISPType = IspType.UART;
            SpiFlashSizeIndex = 9;
            UARTBaudRate = 1_000_000;
            PB45_POWER_LDO = OptionSwitch.DISABLE;

            // Each pin must be an Nx1MicronPin; otherwise the as-cast gives null and the Supports
            // call throws.
            foreach (var pin in Pins.Select(p => p as Nx1MicronPin))
            {
                if (Family == ChipFamily.NX1EF && pin.Supports(MicronPinFunction.RESET))
                {
                    pin.Type = MicronPinType.RESET;
                }
                else
                {
                    pin.Type = MicronPinType.OUTPUT;
                }
            }

        }

        private SystemClock GetDefaultSystemClock()
        {
            if (Family == ChipFamily.NX1EF)
            {
                // These five NX1EF bodies default to 40 MHz; every other NX1EF body gets 48 MHz.
                if (Id == MaskRomId.NX11FS2HA || Id == MaskRomId.NX11FS20A || Id == MaskRomId.NX11FS21A || Id == MaskRomId.NX11FS22B || Id == MaskRomId.NX11FS23A)
                {
                    return Quaneno.Core.SystemClock.CLOCK_40MHZ;
                }
                else
                {
                    return Quaneno.Core.SystemClock.CLOCK_48MHZ;
                }
            }

            // Outside NX1EF, MIC support from either the profile or this instance's added
            // functions picks 32 MHz; otherwise the clock is 16 MHz.
            if (Supports(HardwareFunction.MIC))
            {
                return Quaneno.Core.SystemClock.CLOCK_32MHZ;
            }

            return Quaneno.Core.SystemClock.CLOCK_16MHZ;
        }

        private LvrVoltage GetDefaultLvrVoltage()
        {
            // With the clocks Reset picks, a 16 MHz default gives V20, while 32, 40 or 48 MHz fall
            // to the default branch and give V28 with MIC support or V27 without it.
            switch (SystemClock)
            {
                case Quaneno.Core.SystemClock.CLOCK_12MHZ:
                    return Quaneno.Core.LvrVoltage.V18;
                case Quaneno.Core.SystemClock.CLOCK_16MHZ:
                    return Quaneno.Core.LvrVoltage.V20;
                case Quaneno.Core.SystemClock.CLOCK_24MHZ:
                    return Quaneno.Core.LvrVoltage.V24;
                default:
                    if (Supports(HardwareFunction.MIC))
                    {
                        return Quaneno.Core.LvrVoltage.V28;
                    }

                    return Quaneno.Core.LvrVoltage.V27;
            }
        }

        private Voltage GetDefaultSpiFlashVoltage()
        {
            // Only these bodies get a defined flash voltage: V3_3 at 32 MHz and V2_5 at 16 MHz;
            // any other body or clock returns UNKNOWN.
            if (new[] { MaskRomId.NX11M22A, MaskRomId.NX11M23A, MaskRomId.NX11M24A, MaskRomId.NX11M24B, MaskRomId.NX11M25A, MaskRomId.NX12M52A, MaskRomId.NX12M53A, MaskRomId.NX12M54A, MaskRomId.NX12M55A, MaskRomId.NX13M52A, MaskRomId.NX13M53A, MaskRomId.NX13M54A, MaskRomId.NX13M55A }.Any(body => body == Id))
            {
                if (SystemClock == Quaneno.Core.SystemClock.CLOCK_32MHZ)
                {
                    return Voltage.V3_3;
                }
                else if (SystemClock == Quaneno.Core.SystemClock.CLOCK_16MHZ)
                {
                    return Voltage.V2_5;
                }
            }

            return Voltage.UNKNOWN;
        }

        private OptionSwitch GetDefaultLvrHaltMode()
        {
            // NX1EF defaults to LVR enabled in halt mode; every other family has it disabled.
            if (Family == ChipFamily.NX1EF)
            {
                return OptionSwitch.ENABLE;
            }
            else
            {
                return OptionSwitch.DISABLE;
            }
        }
    }
}
