/*
 * Translates an NXP mask ROM's options into configuration bytes at addresses 100 through 127, and
 * reads some of them back. Each option is a Register field naming an address and a label. Convert
 * sets VDD, CPU clock, oscillator source and per-chip ROM, RAM and port settings through a
 * RegisterHelper and returns its bytes. ConvertBack decodes only VDD and system clock from a
 * block, writing them into the same mask object the constructor received, which it then returns.
 */
#region Using Directives

using System;
using Quaneno.Core;

#endregion

namespace Quaneno.Chips.Microns.ConfigBlock
{
    internal class NXPConfigBlockConverter : IConfigBlockConverter
    {
        private readonly NxpMaskRom _mask;

        /// <summary>
        /// Only an NxpMaskRom is accepted; any other IMaskRom, or null, throws ArgumentException
        /// here, so later methods use _mask without checks.
        /// </summary>
        public NXPConfigBlockConverter(IMaskRom rom)
        {
            _mask = rom as NxpMaskRom;

            if(_mask == null)
            {
                throw new ArgumentException("NXPConfigBlockConverter: not NXP");
            }
        }

        #region フィールド

        /// <summary>
        /// All addresses lie between 100 and 127, the range the RegisterHelper in Convert covers.
        /// Several fields share one address, such as six at 101 and four at 109.
        /// </summary>
        private readonly Register xtalSel = new Register(100, 2, 2, "XTAL_SEL");
        private readonly Register wdtEn = new Register(101, 0, 1, "WDT_EN");
        private readonly Register lvrEn = new Register(101, 1, 1, "LVR_EN");
        private readonly Register lvrCon = new Register(101, 2, 1, "LVR_CON");
        private readonly Register cpuFsel = new Register(101, 3, 1, "CPU_FSEL");
        private readonly Register ldo33Vsel = new Register(101, 4, 1, "LDO33_VSEL");
        private readonly Register ldo33Use = new Register(101, 5, 1, "LDO33_USE");
        private readonly Register rams = new Register(102, 0, 3, "RAMS");
        private readonly Register roms = new Register(102, 3, 3, "ROMS");
        private readonly Register romBank = new Register(103, 0, 4, "ROM_BANK");
        private readonly Register romDiv = new Register(103, 4, 2, "ROM_DIV");

        /// <summary>
        /// The low and high bytes of a port use separate Registers at consecutive addresses with
        /// the same label.
        /// </summary>
        private readonly Register paxOnL = new Register(104, 0, 8, "PAx_ON");
        private readonly Register paxOnH = new Register(105, 0, 8, "PAx_ON");
        private readonly Register pbxOnL = new Register(106, 0, 8, "PBx_ON");
        private readonly Register pbxOnH = new Register(107, 0, 8, "PBx_ON");
        private readonly Register pcxOn = new Register(108, 0, 8, "PCx_ON");
        private readonly Register forceCpuClk = new Register(109, 0, 1, "force cpuclk");

        private readonly Register adcSel = new Register(109, 4, 2, "ADC_SEL");
        private readonly Register sdcSet = new Register(109, 6, 1, "SDC_SET");
        private readonly Register pwm0Set = new Register(109, 7, 1, "PWM0_SET");

        private readonly Register pwm1Set = new Register(110, 0, 1, "PWM1_SET");
        private readonly Register tmr0Set = new Register(110, 1, 1, "TMR0_SET");
        private readonly Register tmr1Set = new Register(110, 2, 1, "TMR1_SET");
        private readonly Register tmr2Set = new Register(110, 3, 1, "TMR2_SET");
        private readonly Register spi0Set = new Register(110, 4, 1, "SPI0_SET");
        private readonly Register spi1Set = new Register(110, 5, 1, "SPI1_SET");
        private readonly Register irSet = new Register(110, 6, 1, "IR_SET");
        private readonly Register adcSet = new Register(110, 7, 1, "ADC_SET");

        private readonly Register dac0Set = new Register(111, 0, 1, "DAC0_SET");
        private readonly Register dac1Set = new Register(111, 1, 1, "DAC1_SET");
        private readonly Register dac0Fifo = new Register(111, 2, 1, "DAC0_FIFO");
        private readonly Register dac1Fifo = new Register(111, 3, 1, "DAC1_FIFO");
        private readonly Register useDlm = new Register(111, 4, 1, "USE_DLM");

        private readonly Register ppSpeed = new Register(112, 0, 2, "PP_SPEED");
        private readonly Register ppLour = new Register(112, 2, 2, "PP_LOUR");
        private readonly Register adcEnadj = new Register(112, 4, 4, "ADC_ENADJ");

        private readonly Register trimdLdo = new Register(113, 0, 8, "TRIMD_LDO");
        private readonly Register trimdLvr = new Register(114, 0, 8, "TRIMD_LVR");

        private readonly Register mcp0Enb = new Register(126, 0, 1, "MCP0_ENB");
        private readonly Register mcp1Enb = new Register(126, 1, 1, "MCP1_ENB");
        private readonly Register vddSel = new Register(127, 4, 2, "VDD_SEL");
        private readonly Register lockb = new Register(127, 6, 1, "Lockb(Protectb)");
        private readonly Register overWriteB = new Register(127, 7, 1, "OverWriteB");
        #endregion

        #region 値定義

        /// <summary>
        /// Codes without an initializer, here and below, are 0 as uint field defaults: ROMS_16K,
        /// RAMS_2K, CPU_FSEL_24MHZ, XTAL_SEL_INTERNAL and FORCE_CPUCLK_DIV1.
        /// </summary>
        private uint ROMS_16K;
        private uint ROMS_128K = 7;
        private uint ROMS_112K = 6;
        private uint ROMS_96K = 5;
        private uint ROMS_80K = 4;
        private uint ROMS_64K = 3;
        private uint ROMS_48K = 2;
        private uint ROMS_32K = 1;

        private uint RAMS_2K;
        private uint RAMS_16K = 7;
        private uint RAMS_14K = 6;
        private uint RAMS_12K = 5;
        private uint RAMS_10K = 4;
        private uint RAMS_8K = 3;
        private uint RAMS_6K = 2;
        private uint RAMS_4K = 1;

        private uint CPU_FSEL_24MHZ;
        private uint CPU_FSEL_32MHZ = 1;

        private uint XTAL_SEL_INTERNAL;
        private uint XTAL_SEL_EXT_32768 = 3;
        private uint XTAL_SEL_EXT_16M_12M = 2;
        private uint XTAL_SEL_EXT_8M = 1;

        private uint FORCE_CPUCLK_DIV1;
        private uint FORCE_CPUCLK_DIV2 = 1;

        /// <summary>
        /// Only these two VDD codes are named, and ConvertBack leaves VDD alone for any other
        /// value.
        /// </summary>
        private uint VDD_45 = 3;
        private uint VDD_30 = 2;
        #endregion

        public byte[] Convert()
        {
            // The builder spans addresses 100 to 127 and is given 0xFF as its third argument.
            // Fields not Set below are left as the helper starts them.
            var builder = new RegisterHelper(100, 127, 0xFF, false);

            #region VDD
            // Only 3.0 V is written; for any other voltage the VDD_SEL field is not touched.
            if (_mask.VDD == VddVoltage.V3_0)
            {
                builder.Set(vddSel,VDD_30);
            }
            #endregion

            #region CPUクロック
            // Each clock is a base frequency plus a divider. For example, 16 MHz is the 32 MHz
            // base (code 1) with DIV2 (code 1), and 12 MHz is the 24 MHz base (code 0) with DIV2.
            // A clock not listed, such as 8 MHz, sets neither field.
            switch(_mask.SystemClock)
            {
                case SystemClock.CLOCK_32MHZ:
                    builder.Set(cpuFsel, CPU_FSEL_32MHZ);
                    builder.Set(forceCpuClk,FORCE_CPUCLK_DIV1);
                    break;
                case SystemClock.CLOCK_24MHZ:
                    builder.Set(cpuFsel, CPU_FSEL_24MHZ);
                    builder.Set(forceCpuClk, FORCE_CPUCLK_DIV1);
                    break;
                case SystemClock.CLOCK_16MHZ:
                    builder.Set(cpuFsel, CPU_FSEL_32MHZ);
                    builder.Set(forceCpuClk, FORCE_CPUCLK_DIV2);
                    break;
                case SystemClock.CLOCK_12MHZ:
                    builder.Set(cpuFsel, CPU_FSEL_24MHZ);
                    builder.Set(forceCpuClk, FORCE_CPUCLK_DIV2);
                    break;
            }

            var pb6 = _mask.GetPin(MicronPort.PB, 6) as NxpMicronPin;

            // When PB6 is an external oscillator, the crystal code follows the clock: 12 or 16 MHz
            // gives 2, 8 MHz gives 1, and anything else, including 24 and 32 MHz, gives 3.
            if (pb6.Type == MicronPinType.EXT_OSC)
            {
                switch(_mask.SystemClock)
                {
                    case SystemClock.CLOCK_12MHZ:
                    case SystemClock.CLOCK_16MHZ:
                        builder.Set(xtalSel, XTAL_SEL_EXT_16M_12M);
                        break;
                    case SystemClock.CLOCK_8MHZ:
                        builder.Set(xtalSel, XTAL_SEL_EXT_8M);
                        break;
                    default:
                        builder.Set(xtalSel, XTAL_SEL_EXT_32768);
                        break;

                }
            }
            else
            {
                // Any other PB6 use writes 0, the internal oscillator code.
                builder.Set(xtalSel, XTAL_SEL_INTERNAL);
            }
            #endregion

            #region その他
            // Only the four listed chip IDs get ROM, RAM and port settings; any other ID leaves
            // those fields untouched.
            switch (_mask.Id)
            {
                    
                //128ロム16kb
                case MaskRomId.NXP11P22A:
                    // This chip also zeroes TMR2_SET, and ROMS_16K writes 0 to ROMS.
                    builder.Set(pbxOnH, 0);
                    builder.Set(pcxOn, 0);
                    builder.Set(tmr2Set, 0);
                    builder.Set(roms, ROMS_16K);
                    builder.Set(rams, RAMS_4K);
                    break;
                //128ロム32kb
                case MaskRomId.NXP12P22A:
                    builder.Set(pbxOnH, 0);
                    builder.Set(pcxOn, 0);
                    builder.Set(roms, ROMS_32K);
                    builder.Set(rams, RAMS_4K);
                    break;
                //256ロム64kb
                case MaskRomId.NXP12P24A:
                    // Unlike the two chips above, the high byte of PBx_ON is not cleared here or
                    // in the next case.
                    builder.Set(pcxOn, 0);
                    builder.Set(roms, ROMS_64K);
                    builder.Set(rams, RAMS_6K);
                    break;
                //512ロム128kb
                case MaskRomId.NXP12P46A:
                    builder.Set(pcxOn, 0);
                    builder.Set(roms, ROMS_128K);
                    builder.Set(rams, RAMS_8K);
                    break;

            }
            #endregion

            return builder.ToBytes();
        }

        public IMaskRom ConvertBack(byte[] block, int index)
        {
            // Reads the block starting at index. ROM, RAM, oscillator and port fields are not
            // decoded, so those mask properties keep their current values.
            var hlp = new RegisterHelper(block, index, 100, false);

            var vdd = hlp.Get(vddSel);

            // A VDD code other than 2 or 3 leaves _mask.VDD as it was.
            if(vdd==VDD_30)
            {
                _mask.VDD = VddVoltage.V3_0;
            }
            else if(vdd==VDD_45)
            {
                _mask.VDD = VddVoltage.V4_5;
            }


            var cpufSel = hlp.Get(cpuFsel);
            var forceCpuCk = hlp.Get(forceCpuClk);

            // Reverses Convert's clock encoding; for example, CPU_FSEL 0 with divider code 1 gives
            // 12 MHz. Any pair not covered leaves SystemClock unchanged.
            if(cpufSel==CPU_FSEL_32MHZ)
            {
                if(forceCpuCk==FORCE_CPUCLK_DIV1)
                {
                    _mask.SystemClock = SystemClock.CLOCK_32MHZ;
                }
                else if(forceCpuCk==FORCE_CPUCLK_DIV2)
                {
                    _mask.SystemClock = SystemClock.CLOCK_16MHZ;
                }
            }
            else if(cpufSel==CPU_FSEL_24MHZ)
            {
                if(forceCpuCk==FORCE_CPUCLK_DIV1)
                {
                    _mask.SystemClock = SystemClock.CLOCK_24MHZ;
                }
                else if(forceCpuCk==FORCE_CPUCLK_DIV2)
                {
                    _mask.SystemClock = SystemClock.CLOCK_12MHZ;
                }
            }

            // The returned object is the constructor's mask, changed in place, not a new instance.
            return _mask;
        }
    }
}
