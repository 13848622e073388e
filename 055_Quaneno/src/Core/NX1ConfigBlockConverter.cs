/*
 * Converts the option settings of an Nx1MaskRom into a configuration byte block and reads such a
 * block back into the same object. Convert works through a fixed sequence of steps. It writes
 * fields chosen from the mask's oscillator, clock, voltage, body id, LVR/WDT options and pin types
 * into a RegisterHelper, then forces the fixed check bits and returns regs.ToBytes(). ConvertBack
 * wraps an existing block and decodes most of those fields back onto the Nx1MaskRom captured by
 * the constructor. The Register fields name each option's position and are passed to
 * RegisterHelper.Set and Get, and LvrVoltageConverter maps LVR voltages to trim bytes in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Core
{
	internal class NX1ConfigBlockConverter : IConfigBlockConverter
	{
		#region Regions
		/// <summary>
		/// Each Register pairs a number in the 0x0164–0x017F range with two small integers and a
		/// label; Convert and ConvertBack hand them to RegisterHelper.Set and Get rather than
		/// touching bytes directly.
		/// </summary>
		private Register checkBit0 = new Register(0x0164, 0, 1, "Check Bit 0");
		private Register ldo33LightEn = new Register(0x0164, 1, 1, "LDO33_Light_Enable");
		private Register xtalSel = new Register(0x0164, 2, 2, "XTAL_SEL");
		private Register wdtEn_12F = new Register(0x0164, 4, 1, "WDT_EN NX12F");
		private Register exint1UseB = new Register(0x0164, 5, 1, "EXINT1_USEB");
		private Register ccEn = new Register(0x0164, 6, 1, "CC_EN");
		private Register wdtEn = new Register(0x0165, 0, 1, "WDT_EN");
		private Register lvrEn = new Register(0x0165, 1, 1, "LVR_EN");
		private Register iHrcFreq_12F = new Register(0x0165, 0, 2, "F32M_F20MB");
		private Register lvrCon = new Register(0x0165, 2, 1, "LVR_CON");
		private Register nvrEnb_12F = new Register(0x0165, 2, 1, "NVR_ENB");
		private Register cpuFsel = new Register(0x0165, 3, 1, "CPU_FSEL");
		private Register ldo33Vsel = new Register(0x0165, 4, 1, "LDO33_VSEL");
		private Register ldo33Use = new Register(0x0165, 5, 1, "LDO33_USE");
		private Register qpllUse = new Register(0x0165, 6, 1, "QPLL_USE");
		private Register rams = new Register(0x0166, 0, 3, "RAMS");
		private Register roms = new Register(0x0166, 3, 3, "ROMS");
		private Register iHrcPrerun = new Register(0x0166, 6, 1, "IHRC_PRERUN");
		private Register inputVoltage = new Register(0x0166, 7, 1, "Input Voltage CMOS/TTL");
		private Register romBank = new Register(0x0167, 0, 4, "ROM_BANK");
		private Register romDiv = new Register(0x0167, 4, 2, "ROM_DIV");
		private Register checkBit1 = new Register(0x0167, 6, 1, "Check Bit 1");
		private Register ldo33VSel0 = new Register(0x0167, 7, 1, "LDO33_VSEL0");
		/// <summary>
		/// PAx_ON is split over two Registers, a low and a high byte; the reset-pin step in Convert
		/// writes whichever one holds the pin's foot.
		/// </summary>
		private Register paxOnL = new Register(0x0168, 0, 8, "PAx_ON");
		private Register paxOnH = new Register(0x0169, 0, 8, "PAx_ON");
		private Register pbxOnL = new Register(0x016A, 0, 8, "PBx_ON");
		private Register pbxOnH = new Register(0x016B, 0, 8, "PBx_ON");
		private Register pcxOn = new Register(0x016C, 0, 8, "PCx_ON");
		private Register forceCpuClk = new Register(0x016D, 0, 1, "force cpuclk");
		private Register iicSet = new Register(0x016D, 1, 1, "IIC_SET");
		private Register uart1Set = new Register(0x016D, 2, 1, "UART1_SET");
		private Register ihrcDivb = new Register(0x016D, 3, 1, "IHRC_DIVB");
		private Register adcSel = new Register(0x016D, 4, 2, "ADC_SEL");
		private Register sdcSet = new Register(0x016D, 6, 1, "SDC_SET");
		private Register pwm0Set = new Register(0x016D, 7, 1, "PWM0_SET");
		private Register pwm1Set = new Register(0x016E, 0, 1, "PWM1_SET");
		private Register tmr0Set = new Register(0x016E, 1, 1, "TMR0_SET");
		private Register tmr1Set = new Register(0x016E, 2, 1, "TMR1_SET");
		private Register tmr2Set = new Register(0x016E, 3, 1, "TMR2_SET");
		private Register spi0Set = new Register(0x016E, 4, 1, "SPI0_SET");
		private Register spi1Set = new Register(0x016E, 5, 1, "SPI1_SET");
		private Register irSet = new Register(0x016E, 6, 1, "IR_SET");
		private Register adcSet = new Register(0x016E, 7, 1, "ADC_SET");
		private Register dac0Set = new Register(0x016F, 0, 1, "DAC0_SET");
		private Register dac1Set = new Register(0x016F, 1, 1, "DAC1_SET");
		private Register dac0Fifo = new Register(0x016F, 2, 1, "DAC0_FIFO");
		private Register dac1Fifo = new Register(0x016F, 3, 1, "DAC1_FIFO");
		private Register useDlm = new Register(0x016F, 4, 1, "USE_DLM");
		private Register dac1IpUse = new Register(0x016F, 5, 1, "DAC1_IPUSE");
		private Register capSet = new Register(0x016F, 6, 1, "CAP_SET");
		private Register lineInUse = new Register(0x016F, 7, 1, "LINE_IN_USE");
		private Register ppSpeed = new Register(0x0170, 0, 2, "PP_SPEED");
		private Register hLdoVsel = new Register(0x0170, 0, 2, "HLDO_VSEL");
		private Register ppLour = new Register(0x0170, 2, 2, "PP_LOUR");
		private Register checkBit2 = new Register(0x0170, 4, 1, "Check Bit 2");
		private Register trimdLdo = new Register(0x0171, 0, 8, "TRIMD_LDO");
		private Register trimdLvr = new Register(0x0172, 0, 8, "TRIMD_LVR");
		private Register slowLdoSel = new Register(0x0173, 1, 1, "SLOW_LDO_SEL");
		private Register spi0FifoSize = new Register(0x0173, 2, 1, "SPI0 FIFO Size");
		private Register spi1FifoSize = new Register(0x0173, 3, 1, "SPI1 FIFO Size");
		private Register uart0Set = new Register(0x0173, 4, 1, "UART0_SET");
		private Register checkBit3 = new Register(0x0173, 5, 1, "Check Bit 3");
		private Register edlmUse = new Register(0x0173, 7, 1, "EDLM_USE");
		private Register slowModeOffB = new Register(0x0174, 2, 1, "slow_mode_offb");
		private Register chaneMaskReg = new Register(0x0174, 7, 1, "CHG_MASK");
		private Register useLdoStableb = new Register(0x0175, 0, 1, "use_ldo_stableb");
		private Register resetPin = new Register(0x0175, 1, 1, "Reset Pin");
		private Register tbckEdge = new Register(0x0175, 2, 1, "tbck_edge");
		private Register newPFD = new Register(0x0175, 7, 1, "NEW_PFD");
		private Register ostCnt = new Register(0x0176, 0, 4, "OSTCNT");
		private Register checkBit5_12F = new Register(0x0177, 2, 1, "Check Bit 5_90nm");
		private Register McpOnb = new Register(0x0177, 7, 1, "MCP_ONB");
		private Register TrimdILrc = new Register(0x0178, 0, 8, "TRIMD_ILRC");
		private Register TrimdIHrc = new Register(0x0179, 0, 8, "TRIMD_IHRC");
		private Register TrimdDcm = new Register(0x017A, 0, 8, "TRIMD_DCM");
		private Register TrimdLvd = new Register(0x017B, 0, 4, "TRIMD_LVD");
		private Register TBFSReg = new Register(0x017B, 6, 1, "TB_FS");
		private Register TPPWRSReg = new Register(0x017B, 7, 1, "TP_PWRS");
		private Register mcp0Enb = new Register(0x017E, 0, 1, "MCP0_ENB");
		private Register mcp1Enb = new Register(0x017E, 1, 1, "MCP1_ENB");
		private Register checkBit4 = new Register(0x017E, 2, 1, "Check Bit 4");
		private Register checkBit5 = new Register(0x017F, 2, 1, "Check Bit 5");
		private Register vddSel = new Register(0x017F, 4, 2, "VDD_SEL");
		private Register lockb = new Register(0x017F, 6, 1, "Lockb(Protectb)");
		private Register overWriteB = new Register(0x017F, 7, 1, "OverWriteB");
		/// <summary>
		/// Whole-byte views, with 0 and 8 as the second and third arguments, of each number from
		/// 0x0165 to 0x017F, labelled with that number.
		/// </summary>
		private Register NX12F_0x165 = new Register(0x0165, 0, 8, "0x165");
		private Register NX12F_0x166 = new Register(0x0166, 0, 8, "0x166");
		private Register NX12F_0x167 = new Register(0x0167, 0, 8, "0x167");
		private Register NX12F_0x168 = new Register(0x0168, 0, 8, "0x168");
		private Register NX12F_0x169 = new Register(0x0169, 0, 8, "0x169");
		private Register NX12F_0x16A = new Register(0x016A, 0, 8, "0x16A");
		private Register NX12F_0x16B = new Register(0x016B, 0, 8, "0x16B");
		private Register NX12F_0x16C = new Register(0x016C, 0, 8, "0x16C");
		private Register NX12F_0x16D = new Register(0x016D, 0, 8, "0x16D");
		private Register NX12F_0x16E = new Register(0x016E, 0, 8, "0x16E");
		private Register NX12F_0x16F = new Register(0x016F, 0, 8, "0x16F");
		private Register NX12F_0x170 = new Register(0x0170, 0, 8, "0x170");
		private Register NX12F_0x171 = new Register(0x0171, 0, 8, "0x171");
		private Register NX12F_0x172 = new Register(0x0172, 0, 8, "0x172");
		private Register NX12F_0x173 = new Register(0x0173, 0, 8, "0x173");
		private Register NX12F_0x174 = new Register(0x0174, 0, 8, "0x174");
		private Register NX12F_0x175 = new Register(0x0175, 0, 8, "0x175");
		private Register NX12F_0x176 = new Register(0x0176, 0, 8, "0x176");
		private Register NX12F_0x177 = new Register(0x0177, 0, 8, "0x177");
		private Register NX12F_0x178 = new Register(0x0178, 0, 8, "0x178");
		private Register NX12F_0x179 = new Register(0x0179, 0, 8, "0x179");
		private Register NX12F_0x17A = new Register(0x017A, 0, 8, "0x17A");
		private Register NX12F_0x17B = new Register(0x017B, 0, 8, "0x17B");
		private Register NX12F_0x17C = new Register(0x017C, 0, 8, "0x17C");
		private Register NX12F_0x17D = new Register(0x017D, 0, 8, "0x17D");
		private Register NX12F_0x17E = new Register(0x017E, 0, 8, "0x17E");
		private Register NX12F_0x17F = new Register(0x017F, 0, 8, "0x17F");
		#endregion

		/// <summary>
		/// The option object that Convert reads and ConvertBack overwrites; set once in the
		/// constructor and shared by both methods.
		/// </summary>
		private readonly Nx1MaskRom _mask;

		/// <summary>
		/// ROMS and RAMS codes run from 0 to 7; each per-body case in Convert picks one of each,
		/// and ConvertBack does not decode them.
		/// </summary>
		private const uint ROMS_128K = 7;
		private const uint ROMS_112K = 6;
		private const uint ROMS_96K = 5;
		private const uint ROMS_80K = 4;
		private const uint ROMS_64K = 3;
		private const uint ROMS_48K = 2;
		private const uint ROMS_32K = 1;
		private const uint ROMS_16K = 0;

		private const uint RAMS_16K = 7;
		private const uint RAMS_14K = 6;
		private const uint RAMS_12K = 5;
		private const uint RAMS_10K = 4;
		private const uint RAMS_8K = 3;
		private const uint RAMS_6K = 2;
		private const uint RAMS_4K = 1;
		private const uint RAMS_2K = 0;

		/// <summary>
		/// Together with IHRC_DIVB this picks the system clock: FSEL 1 gives 32 or 16 MHz and FSEL
		/// 0 gives 24 or 12 MHz, depending on the divider.
		/// </summary>
		private const uint CPU_FSEL_32MHZ = 1;
		private const uint CPU_FSEL_24MHZ = 0;

		/// <summary>
		/// XTAL_SEL codes; ConvertBack maps 0, 3 and 2 explicitly and reads every other value as
		/// E_XT.
		/// </summary>
		private const uint XTAL_SEL_EXT_32768 = 3;
		private const uint XTAL_SEL_EXT_16M_12M = 2;
		private const uint XTAL_SEL_EXT_8M = 1;
		private const uint XTAL_SEL_INTERNAL = 0;

		private const uint FORCE_CPUCLK_DIV2 = 1;
		private const uint FORCE_CPUCLK_DIV1 = 0;

		private const uint IHRC_CLK_DIV1 = 1;
		private const uint IHRC_CLK_DIV2 = 0;

		/// <summary>
		/// ConvertBack maps every VDD_SEL value other than VDD_30 to V4_5.
		/// </summary>
		private const uint VDD_45 = 3;
		private const uint VDD_30 = 2;

		private const uint LDO33_V33 = 1;
		private const uint LDO33_V18 = 0;

		/// <summary>
		/// The sense is inverted: LVR active in halt mode is encoded as 0.
		/// </summary>
		private const uint HALT_MODE_OFF = 1;
		private const uint HALT_MODE_ON = 0;

		private const uint QPLL_USE_ENABLE = 1;
		private const uint QPLL_USE_DONT_USE = 0;

		private const uint IHRC_DIVB_DIV1 = 1;
		private const uint IHRC_DIVB_DIV2 = 0;

		#region IHRC Trim values
		/// <summary>
		/// TRIMD_LDO codes. The trimdLdo_* values are per-clock defaults; the spiFlashVoltage_*
		/// values replace them on SPI-flash bodies and are the only codes ConvertBack turns back
		/// into a voltage.
		/// </summary>
		private const uint trimdLdo_2_5V = 0xCF;
		private const uint trimdLdo_3_0V = 0xFF;
		private const uint trimdLdo_3_3V = 0xEF;
		private const uint spiFlashVoltage_2_5V = 0xF8;
		private const uint spiFlashVoltage_2_7V = 0xF9;
		private const uint spiFlashVoltage_2_8V = 0xFA;
		private const uint spiFlashVoltage_3_0V = 0xFB;
		private const uint spiFlashVoltage_3_3V = 0xFC;
		#endregion

		#region LVR Trim values
		private const uint trimdLvr_2_18V = 0x79;
		private const uint trimdLvr_3_21V = 0x7F;
		#endregion

		/// <summary>
		/// _bitMask[n] has every bit set except bit n, e.g. _bitMask[3] = 0b11110111, so ANDing
		/// with it clears exactly one port bit.
		/// </summary>
		private static readonly uint[] _bitMask = { 0b11111110, 0b11111101, 0b11111011, 0b11110111, 0b11101111, 0b11011111, 0b10111111, 0b01111111 };

		private const uint ENABLE = 1;
		private const uint DISABLE = 0;

		private const uint ONE = 1;
		private const uint ZERO = 0;

		private const uint ON = 1;
		private const uint OFF = 0;

		private const uint DisableExInt1 = 1;
		private const uint EnableExInt1 = 0;

		private const uint CMOS = 1;
		private const uint TTL = 0;

		/// <summary>
		/// RESET (0) serves both as the cleared value for many per-body fields and as the RESET_PIN
		/// value that marks a reset pin.
		/// </summary>
		private const uint RESET = 0;

		/// <summary>
		/// Only an Nx1MaskRom is accepted. Any other IMaskRom, or null, makes the as-cast yield
		/// null and raises ArgumentException, so _mask is non-null in both conversion methods.
		/// </summary>
		public NX1ConfigBlockConverter(IMaskRom rom)
		{
			_mask = rom as Nx1MaskRom;
			if (_mask is null)
			{
				throw new ArgumentException("NX1ConfigBlockConverter: not NX1");
			}
		}

		/// <summary>
		/// Several fields are written more than once along the way (XTAL_SEL, IHRC_PRERUN,
		/// TRIMD_LDO, PAx_ON), so the order of these steps decides the result and must be kept when
		/// editing.
		/// </summary>
		public byte[] Convert()
		{
			// 356 and 383 are 0x164 and 0x17F, the lowest and highest first arguments used by the
			// Register fields. Only VddVoltage.V3_0 writes VDD_SEL here; other VDD values leave it
			// as the helper started.
			RegisterHelper regs = new RegisterHelper(356, 383, trimdLdo_3_0V, false);
			if (_mask.VDD == VddVoltage.V3_0)
			{
				regs.Set(vddSel, VDD_30);
			}

			// Cleared first; only the E_LXT branch further down sets it to 1.
			regs.Set(iHrcPrerun, 0);

			if (_mask.HighOsc == OscMode.IRC)
			{
				regs.Set(xtalSel, XTAL_SEL_INTERNAL);
			}
			else
			{
				// With the external high crystal, the QPLL is on for 32 and 24 MHz and off for 16
				// and 12 MHz; any other clock leaves QPLL_USE unwritten. A HighOsc that is not
				// IRC, E_HXT or E_XT writes no XTAL_SEL in this block.
				if (_mask.HighOsc == OscMode.E_HXT)
				{
					regs.Set(xtalSel, XTAL_SEL_EXT_16M_12M); //M52 M53 only support 16M/12M HXT
					switch (_mask.SystemClock)
					{
						case SystemClock.CLOCK_32MHZ:
						case SystemClock.CLOCK_24MHZ:
							regs.Set(qpllUse, QPLL_USE_ENABLE);
							break;
						case SystemClock.CLOCK_16MHZ:
						case SystemClock.CLOCK_12MHZ:
							regs.Set(qpllUse, QPLL_USE_DONT_USE);
							break;

					}
				}
				else if (_mask.HighOsc == OscMode.E_XT)
				{
					regs.Set(xtalSel, XTAL_SEL_EXT_8M);
				}
			}

			// Clock table: 32 MHz gives FSEL 1 and DIV1, 24 gives FSEL 0 and DIV1, 16 gives FSEL 1
			// and DIV2, and 12 gives FSEL 0 and DIV2. ConvertBack reverses this for IRC. Clocks
			// outside these four, such as CLOCK_8MHZ, write none of CPU_FSEL, IHRC_DIVB or
			// TRIMD_LDO.
			switch (_mask.SystemClock)
			{
				case SystemClock.CLOCK_32MHZ:
					regs.Set(trimdLdo, trimdLdo_3_3V);
					regs.Set(cpuFsel, CPU_FSEL_32MHZ);
					regs.Set(ihrcDivb, IHRC_DIVB_DIV1);
					// For MCP bodies and NX11P21A/S21A/S22A, the SPI-flash code is written after
					// the clock default, so it is the TRIMD_LDO these bodies end up with.
					if (IsMcpBody() || _mask.Id == MaskRomId.NX11P21A || _mask.Id == MaskRomId.NX11S21A || _mask.Id == MaskRomId.NX11S22A)
					{
						regs.Set(trimdLdo, spiFlashVoltage_3_3V);
					}
					break;
				case SystemClock.CLOCK_24MHZ:
					regs.Set(trimdLdo, trimdLdo_3_0V);
					regs.Set(cpuFsel, CPU_FSEL_24MHZ);
					regs.Set(ihrcDivb, IHRC_DIVB_DIV1);
					if (IsMcpBody() || _mask.Id == MaskRomId.NX11P21A || _mask.Id == MaskRomId.NX11S21A || _mask.Id == MaskRomId.NX11S22A)
					{
						// At 24 MHz, V2_5 and V2_7 share one branch. The listed NX11M/NX11S ids
						// get the 2.7 V code; the remaining qualifying bodies (NX11P21A and the
						// NX12M/NX13M 5x bodies) get the 2.8 V code. V2_8 and V3_0 keep
						// trimdLdo_3_0V, which ConvertBack later reads as UNKNOWN.
						switch (_mask.SpiFlashVoltage)
						{
							case Voltage.V2_5:
							case Voltage.V2_7:
								if (new MaskRomId[] { MaskRomId.NX11M22A, MaskRomId.NX11M23A, MaskRomId.NX11M24A, MaskRomId.NX11M24B, MaskRomId.NX11M25A, MaskRomId.NX11S21A, MaskRomId.NX11S22A }
									.Any(body => body == _mask.Id))
								{
									regs.Set(trimdLdo, spiFlashVoltage_2_7V);
								}
								else
								{
									regs.Set(trimdLdo, spiFlashVoltage_2_8V);
								}
								break;
							case Voltage.V3_3:
								regs.Set(trimdLdo, spiFlashVoltage_3_3V);
								break;
						}
					}
					break;
				case SystemClock.CLOCK_16MHZ:
				case SystemClock.CLOCK_12MHZ:
					regs.Set(trimdLdo, trimdLdo_2_5V);
					if (_mask.SystemClock == SystemClock.CLOCK_16MHZ)
					{
						regs.Set(cpuFsel, CPU_FSEL_32MHZ);
						regs.Set(ihrcDivb, IHRC_DIVB_DIV2);
					}
					else
					{
						regs.Set(cpuFsel, CPU_FSEL_24MHZ);
						regs.Set(ihrcDivb, IHRC_DIVB_DIV2);
					}

					if (IsMcpBody() || _mask.Id == MaskRomId.NX11P21A || _mask.Id == MaskRomId.NX11S21A || _mask.Id == MaskRomId.NX11S22A)
					{
						// At 16 and 12 MHz, each SPI-flash voltage has its own code; any other
						// Voltage value keeps trimdLdo_2_5V.
						switch (_mask.SpiFlashVoltage)
						{
							case Voltage.V2_5:
								regs.Set(trimdLdo, spiFlashVoltage_2_5V);
								break;
							case Voltage.V2_7:
								regs.Set(trimdLdo, spiFlashVoltage_2_7V);
								break;
							case Voltage.V2_8:
								regs.Set(trimdLdo, spiFlashVoltage_2_8V);
								break;
							case Voltage.V3_0:
								regs.Set(trimdLdo, spiFlashVoltage_3_0V);
								break;
							case Voltage.V3_3:
								regs.Set(trimdLdo, spiFlashVoltage_3_3V);
								break;
						}
					}
					break;
			}

			regs.Set(forceCpuClk, FORCE_CPUCLK_DIV1);
			// A low-speed external crystal replaces whatever XTAL_SEL the high-oscillator step
			// chose and sets IHRC_PRERUN. ConvertBack reads this code back as HighOsc IRC with
			// LowOsc E_LXT.
			if (_mask.LowOsc == OscMode.E_LXT)
			{
				regs.Set(xtalSel, XTAL_SEL_EXT_32768);
				regs.Set(iHrcPrerun, 1);
			}

			// Mirrors the value written to paxOnH so the reset-pin step can clear one bit of it.
			// It stays 0xFF for bodies whose case does not write paxOnH.
			uint portAtoPwrOn = 0xFF;

			// Per-body settings: peripheral enables, ROMS/RAMS codes and TB_FS/TP_PWRS. An id with
			// no case here writes none of them.
			switch (_mask.Id)
			{
				case MaskRomId.NX12P44A:
				case MaskRomId.NX13P44A:
					regs.Set(pcxOn, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, RESET);
					regs.Set(dac1IpUse, RESET);
					regs.Set(TBFSReg, ON);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_64K);
					regs.Set(rams, RAMS_8K);
					break;

				case MaskRomId.NX12P46A:
					regs.Set(TBFSReg, OFF);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_96K);
					regs.Set(rams, RAMS_8K);
					break;

				case MaskRomId.NX12M52A:
				case MaskRomId.NX12M53A:
				case MaskRomId.NX12M54A:
				case MaskRomId.NX12M55A:
				case MaskRomId.NX13M52A:
				case MaskRomId.NX13M53A:
				case MaskRomId.NX13M54A:
				case MaskRomId.NX13M55A:
					regs.Set(ldo33LightEn, RESET);
					regs.Set(exint1UseB, RESET);
					regs.Set(paxOnL, spiFlashVoltage_3_3V);
					regs.Set(pbxOnH, RESET);
					regs.Set(pcxOn, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, RESET);
					regs.Set(spi1Set, RESET);
					regs.Set(dac1IpUse, RESET);
					regs.Set(lineInUse, RESET);
					regs.Set(ppLour, RESET);
					regs.Set(slowLdoSel, RESET);
					regs.Set(chaneMaskReg, RESET);
					regs.Set(tbckEdge, RESET);
					regs.Set(TBFSReg, RESET);
					regs.Set(ldo33VSel0, RESET);
					regs.Set(roms, ROMS_96K);
					regs.Set(rams, RAMS_10K);
					break;

				case MaskRomId.NX12P54A:
					regs.Set(pcxOn, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, 1);
					regs.Set(dac1IpUse, RESET);
					regs.Set(TBFSReg, OFF);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_64K);
					regs.Set(rams, RAMS_10K);
					break;

				case MaskRomId.NX12P64A:
				case MaskRomId.NX13P64A:
					regs.Set(pcxOn, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, 1);
					regs.Set(dac1IpUse, RESET);
					regs.Set(TBFSReg, OFF);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_64K);
					regs.Set(rams, RAMS_12K);
					break;

				case MaskRomId.NX12P88A:
					regs.Set(TBFSReg, OFF);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_128K);
					regs.Set(rams, RAMS_16K);
					break;

				case MaskRomId.NX11M24B:
				case MaskRomId.NX11M22A:
				case MaskRomId.NX11M23A:
				case MaskRomId.NX11M24A:
				case MaskRomId.NX11M25A:
				case MaskRomId.NX11S21A:
				case MaskRomId.NX11S22A:
					regs.Set(ldo33LightEn, 0);
					// The high PAx_ON byte keeps only its low four bits set. portAtoPwrOn records
					// the same value so that a reset pin at foot 8–15 clears its bit without
					// re-enabling the others.
					regs.Set(paxOnH, 0b00001111);
					portAtoPwrOn = 0b00001111;
					regs.Set(pbxOnL, 0b00111111);
					regs.Set(pbxOnH, 0);
					regs.Set(pcxOn, 0);
					regs.Set(tmr2Set, 0);
					regs.Set(iicSet, 0);
					regs.Set(uart1Set, 0);
					regs.Set(sdcSet, 0);
					regs.Set(pwm0Set, 0);
					regs.Set(pwm1Set, 0);
					regs.Set(spi1Set, 0);
					regs.Set(adcSet, 0);
					regs.Set(dac1IpUse, 0);
					regs.Set(lineInUse, 0);
					regs.Set(capSet, 0);
					regs.Set(TBFSReg, 0);
					regs.Set(TPPWRSReg, 0);
					regs.Set(roms, ROMS_32K);
					regs.Set(rams, RAMS_4K);
					regs.Set(ppLour, 0);
					break;

				case MaskRomId.NX11P21A:
					// Same pattern as the NX11M group, with 0b11001111 kept for the high PAx_ON
					// byte and mirrored in portAtoPwrOn.
					regs.Set(paxOnH, 0b11001111);
					portAtoPwrOn = 0b11001111;
					regs.Set(pbxOnL, 0b00001111);
					regs.Set(pbxOnH, 0);
					regs.Set(pcxOn, 0);
					regs.Set(tmr2Set, 0);
					regs.Set(iicSet, 0);
					regs.Set(uart1Set, 0);
					regs.Set(sdcSet, 0);
					regs.Set(pwm0Set, 0);
					regs.Set(pwm1Set, 0);
					regs.Set(spi1Set, 0);
					regs.Set(adcSet, 0);
					regs.Set(dac1IpUse, 0);
					regs.Set(lineInUse, 0);
					regs.Set(capSet, 0);
					regs.Set(useLdoStableb, 0);
					regs.Set(newPFD, 0);
					regs.Set(ostCnt, 0x8);
					regs.Set(roms, ROMS_32K);
					regs.Set(rams, RAMS_4K);
					regs.Set(slowLdoSel, 0);
					regs.Set(TBFSReg, 0);
					regs.Set(TPPWRSReg, 0);
					regs.Set(ppLour, 0);
					break;

				case MaskRomId.NX11P22A:
					regs.Set(pbxOnH, RESET);
					regs.Set(pcxOn, RESET);
					regs.Set(tmr2Set, RESET);
					regs.Set(iicSet, RESET);
					regs.Set(uart1Set, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, RESET);
					regs.Set(spi1Set, RESET);
					regs.Set(adcSet, RESET);
					regs.Set(dac1IpUse, RESET);
					regs.Set(lineInUse, RESET);
					regs.Set(TBFSReg, ON);
					regs.Set(TPPWRSReg, RESET);
					regs.Set(roms, ROMS_32K);
					regs.Set(rams, RAMS_4K);
					break;

				case MaskRomId.NX13P34A:
					regs.Set(pcxOn, RESET);
					regs.Set(sdcSet, RESET);
					regs.Set(pwm1Set, RESET);
					regs.Set(dac1IpUse, RESET);
					regs.Set(TBFSReg, OFF);
					regs.Set(TPPWRSReg, ON);
					regs.Set(roms, ROMS_64K);
					regs.Set(rams, RAMS_6K);
					break;
			}

			regs.Set(TrimdIHrc, 91);

			// The NX12M/NX13M 5x bodies use LDO33_VSEL alone: V33 writes 1 and every other LDO
			// voltage writes 0.
			if (_mask.Id == MaskRomId.NX12M52A ||
				_mask.Id == MaskRomId.NX12M53A ||
				_mask.Id == MaskRomId.NX12M54A ||
				_mask.Id == MaskRomId.NX12M55A ||
				_mask.Id == MaskRomId.NX13M52A ||
				_mask.Id == MaskRomId.NX13M53A ||
				_mask.Id == MaskRomId.NX13M54A ||
				_mask.Id == MaskRomId.NX13M55A)
			{
				regs.Set(ldo33Vsel, _mask.LDO33Voltage == LdoVoltage.V33 ? LDO33_V33 : LDO33_V18);
			}
			else if (!_mask.Supports(HardwareFunction.SPI0_VDD))
			{
				// Bodies without SPI0_VDD always get LDO33_VSEL = 1, whatever LDO33Voltage says.
				regs.Set(ldo33Vsel, LDO33_V33);
			}
			else
			{
				// Three levels are spread over two bits (LDO33_VSEL/LDO33_VSEL0): V33 = 1/1, V25 =
				// 1/0, V18 = 0/1. ConvertBack decodes these same pairs; any other LdoVoltage
				// writes neither bit.
				switch (_mask.LDO33Voltage)
				{
					case LdoVoltage.V33:
						regs.Set(ldo33Vsel, 0b01);
						regs.Set(ldo33VSel0, 0b01);
						break;
					case LdoVoltage.V25:
						regs.Set(ldo33Vsel, 0b01);
						regs.Set(ldo33VSel0, 0b00);
						break;
					case LdoVoltage.V18:
						regs.Set(ldo33Vsel, 0b00);
						regs.Set(ldo33VSel0, 0b01);
						break;
				}

			}

			// Inverted as in the HALT_MODE constants: ENABLE writes 0, and any other switch value
			// writes 1.
			regs.Set(lvrCon, _mask.LvrInHaltMode == OptionSwitch.ENABLE ? HALT_MODE_ON : HALT_MODE_OFF);
			// Only OptionSwitch.DISABLE writes 0; any other value counts as enabled, and the WDT
			// line below follows the same rule.
			regs.Set(lvrEn, _mask.LVREnable == OptionSwitch.DISABLE ? DISABLE : ENABLE);
			regs.Set(wdtEn, _mask.WDTEnable == OptionSwitch.DISABLE ? DISABLE : ENABLE);
			// Anything other than CMOS is encoded as TTL.
			regs.Set(inputVoltage, _mask.InputVoltage == InputVoltageLevel.CMOS ? CMOS : TTL);

			// For every reset-capable Nx1 pin typed RESET, RESET_PIN is written 0 and that pin's
			// PAx_ON bit is cleared. Feet 0–7 replace the low byte with a single-bit-cleared mask;
			// higher feet clear bit Feet % 8 of portAtoPwrOn in the high byte.
			foreach (MicronPin pin in _mask.Pins)
			{
				if (pin is Nx1MicronPin nx1pin && nx1pin.Supports(MicronPinFunction.RESET))
				{
					if (nx1pin.Type == MicronPinType.RESET)
					{
						regs.Set(resetPin, RESET);
						if (nx1pin.Feet < 8)
						{
							regs.Set(paxOnL, _bitMask[nx1pin.Feet]);
						}
						else
						{
							// Example: Feet 10 on an NX11M22A gives 0b00001111 & _bitMask[2]
							// (0b11111011) = 0b00001011, so the body's port limits survive.
							uint pins = (portAtoPwrOn & _bitMask[nx1pin.Feet % 8]);
							regs.Set(paxOnH, pins);
						}
					}
				}
			}

			// Values of some registers are fixed
			regs.Set(checkBit0, ZERO);
			// These writes come after all option-dependent steps, so no earlier branch can change
			// the check bits.
			regs.Set(checkBit1, ONE);
			regs.Set(checkBit2, ZERO);
			regs.Set(checkBit3, ONE);
			regs.Set(checkBit4, ONE);
			regs.Set(checkBit5, ZERO);
			// FIFO sizes, UART0_SET, slow_mode_offb and MCP_ONB are likewise written 0 for every
			// body.
			regs.Set(spi0FifoSize, ZERO);
			regs.Set(spi1FifoSize, ZERO);
			regs.Set(uart0Set, ZERO);
			regs.Set(slowModeOffB, ZERO);
			regs.Set(McpOnb, ZERO);

			// LVR trim value
			regs.Set(trimdLvr, LvrVoltageConverter.Convert(_mask.LvrVoltage));

			return regs.ToBytes();
		}

		/// <summary>
		/// Decodes the block at index, with 0x164 given to RegisterHelper as the base, into the
		/// captured _mask and returns that same instance, so earlier references see the changes.
		/// _mask.Id steers several branches and is not read from the block, so it must already name
		/// the right body. ROM/RAM sizes and port bytes are not decoded.
		/// </summary>
		public IMaskRom ConvertBack(byte[] block, int index)
		{
			RegisterHelper regs = new RegisterHelper(block, index, 0x164, false);

			var VDD_object = regs.Get(vddSel);
			// Every VDD_SEL value other than VDD_30 decodes as V4_5.
			_mask.VDD = VDD_object == VDD_30 ? VddVoltage.V3_0 : VddVoltage.V4_5;

			var XTAL_SEL_object = regs.Get(xtalSel);
			// Decoding: 0 gives IRC for both oscillators, 3 gives IRC high with E_LXT low, 2 gives
			// E_HXT, and any other value gives E_XT.
			if (XTAL_SEL_object == XTAL_SEL_INTERNAL)
			{
				_mask.HighOsc = OscMode.IRC;
				_mask.LowOsc = OscMode.IRC;
			}
			else if (XTAL_SEL_object == XTAL_SEL_EXT_32768)
			{
				_mask.HighOsc = OscMode.IRC;
				_mask.LowOsc = OscMode.E_LXT;
			}
			else
			{
				_mask.HighOsc = XTAL_SEL_object == XTAL_SEL_EXT_16M_12M ? OscMode.E_HXT : OscMode.E_XT;
				_mask.LowOsc = OscMode.IRC;
			}

			var CPU_FSEL_object = regs.Get(cpuFsel);
			var IHRC_DIVB_Object = regs.Get(ihrcDivb);
			if (_mask.HighOsc == OscMode.IRC)
			{
				if (CPU_FSEL_object == CPU_FSEL_32MHZ)
				{
					// Example: FSEL 1 with IHRC_DIVB 0 (DIV2) decodes as 16 MHz, mirroring
					// Convert's clock table.
					_mask.SystemClock = IHRC_DIVB_Object == IHRC_DIVB_DIV1 ? SystemClock.CLOCK_32MHZ : SystemClock.CLOCK_16MHZ;
				}
				else if (CPU_FSEL_object == CPU_FSEL_24MHZ)
				{
					_mask.SystemClock = IHRC_DIVB_Object == IHRC_DIVB_DIV1 ? SystemClock.CLOCK_24MHZ : SystemClock.CLOCK_12MHZ;
				}
			}
			else if (_mask.HighOsc == OscMode.E_HXT)
			{
				//M52 M53 only support 16M/12M HXT
				if (regs.Get(qpllUse) == QPLL_USE_ENABLE)
				{
					// With E_HXT only QPLL_USE is consulted: enabled reads as 24 MHz, otherwise 12
					// MHz.
					_mask.SystemClock = SystemClock.CLOCK_24MHZ;
				}
				else
				{
					_mask.SystemClock = SystemClock.CLOCK_12MHZ;
				}
			}
			else
			{
				// E_XT always decodes as 8 MHz, without reading CPU_FSEL or IHRC_DIVB.
				_mask.SystemClock = SystemClock.CLOCK_8MHZ;
			}

			// The SPI-flash voltage is decoded only for the same body set Convert writes it for.
			// Any TRIMD_LDO outside the five spiFlashVoltage codes, such as trimdLdo_3_0V (0xFF),
			// becomes UNKNOWN, and other bodies keep their current SpiFlashVoltage.
			if (IsMcpBody() || _mask.Id == MaskRomId.NX11P21A || _mask.Id == MaskRomId.NX11S21A || _mask.Id == MaskRomId.NX11S22A)
			{
				var TrimdLdo_object = regs.Get(trimdLdo);
				switch (TrimdLdo_object)
				{
					case spiFlashVoltage_2_5V:
						_mask.SpiFlashVoltage = Voltage.V2_5;
						break;
					case spiFlashVoltage_2_7V:
						_mask.SpiFlashVoltage = Voltage.V2_7;
						break;
					case spiFlashVoltage_2_8V:
						_mask.SpiFlashVoltage = Voltage.V2_8;
						break;
					case spiFlashVoltage_3_0V:
						_mask.SpiFlashVoltage = Voltage.V3_0;
						break;
					case spiFlashVoltage_3_3V:
						_mask.SpiFlashVoltage = Voltage.V3_3;
						break;
					default:
						_mask.SpiFlashVoltage = Voltage.UNKNOWN;
						break;
				}
			}

			// First pass: LDO33_VSEL 0 means V18, and anything else means V33.
			var LDO33_VSEL_object = regs.Get(ldo33Vsel);
			_mask.LDO33Voltage = LDO33_VSEL_object == LDO33_V18 ? LdoVoltage.V18 : LdoVoltage.V33;
			if (_mask.Id == MaskRomId.NX12M52A ||
				_mask.Id == MaskRomId.NX12M53A ||
				_mask.Id == MaskRomId.NX12M54A ||
				_mask.Id == MaskRomId.NX12M55A ||
				_mask.Id == MaskRomId.NX13M52A ||
				_mask.Id == MaskRomId.NX13M53A ||
				_mask.Id == MaskRomId.NX13M54A ||
				_mask.Id == MaskRomId.NX13M55A)
			{
				// On the 5x bodies a 0 bit is read back as V25, not V18.
				if (_mask.LDO33Voltage == LdoVoltage.V18)
				{
					_mask.LDO33Voltage = LdoVoltage.V25;
				}
			}
			else
			{
				// LDO33_VSEL0 = 0 turns either first-pass result into V25, which undoes Convert's
				// pairs: 1/1 gives V33, 1/0 gives V25, and 0/1 gives V18.
				var LDO33_V33_object = regs.Get(ldo33VSel0);
				if (LDO33_V33_object == LDO33_V18)
				{
					_mask.LDO33Voltage = LdoVoltage.V25;
				}
			}

			var HALT_MODE_object = regs.Get(lvrCon);
			// Inverse of Convert's mapping: 0 means LVR stays active in halt mode.
			_mask.LvrInHaltMode = HALT_MODE_object == HALT_MODE_ON ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

			var LVR_EN_object = regs.Get(lvrEn);
			_mask.LVREnable = LVR_EN_object == DISABLE ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
			var WDT_EN_object = regs.Get(wdtEn);
			_mask.WDTEnable = WDT_EN_object == DISABLE ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
			var CMOS_TTL_object = regs.Get(inputVoltage);
			_mask.InputVoltage = CMOS_TTL_object == CMOS ? InputVoltageLevel.CMOS : InputVoltageLevel.TTL;
			var RESET_PIN = regs.Get(resetPin);
			// RESET_PIN 0 retypes every reset-capable Nx1 pin as RESET; a nonzero value leaves all
			// pin types unchanged.
			if (RESET_PIN == RESET)
			{
				foreach (MicronPin pin in _mask.Pins)
				{
					if (pin is Nx1MicronPin nx1pin && nx1pin.Supports(MicronPinFunction.RESET))
					{
						nx1pin.Type = MicronPinType.RESET;
					}
				}
			}

			// The trim byte goes through the reverse table, so an unlisted byte yields
			// LvrVoltage.UNKNOWN.
			_mask.LvrVoltage = LvrVoltageConverter.Convert((byte)regs.Get(trimdLvr));

			return _mask;
		}

		#region Helper functions
		/// <summary>
		/// True for the thirteen listed NX11M, NX12M and NX13M ids; a new array is built on each
		/// call.
		/// </summary>
		private bool IsMcpBody()
		{
			return new MaskRomId[]{
					MaskRomId.NX11M22A,
					MaskRomId.NX11M23A,
					MaskRomId.NX11M24A,
					MaskRomId.NX11M24B,
					MaskRomId.NX11M25A,
					MaskRomId.NX12M52A,
					MaskRomId.NX12M53A,
					MaskRomId.NX12M54A,
					MaskRomId.NX12M55A,
					MaskRomId.NX13M52A,
					MaskRomId.NX13M53A,
					MaskRomId.NX13M54A,
					MaskRomId.NX13M55A
				}.Any(body => body == _mask.Id);
			#endregion
		}

		/// <summary>
		/// Two-way table between LvrVoltage values and TRIMD_LVR bytes. Each byte is the voltage's
		/// digits written as hex, e.g. V21 maps to 0x21, and UNKNOWN maps to 0x00.
		/// </summary>
		internal static class LvrVoltageConverter
		{
			/// <summary>
			/// The UNKNOWN entry must stay, because both Convert overloads fall back to it.
			/// </summary>
			private static readonly Dictionary<LvrVoltage, byte> COLLECTION = new Dictionary<LvrVoltage, byte>()
			{
				{LvrVoltage.UNKNOWN,    0x00 },
				{LvrVoltage.V30,    0x30 },
				{LvrVoltage.V29,    0x29 },
				{LvrVoltage.V28,    0x28 },
				{LvrVoltage.V27,    0x27 },
				{LvrVoltage.V26,    0x26 },
				{LvrVoltage.V25,    0x25 },
				{LvrVoltage.V24,    0x24 },
				{LvrVoltage.V23,    0x23 },
				{LvrVoltage.V22,    0x22 },
				{LvrVoltage.V21,    0x21 },
				{LvrVoltage.V20,    0x20 },
				{LvrVoltage.V19,    0x19 },
				{LvrVoltage.V18,    0x18 },
				{LvrVoltage.V17,    0x17 },
				{LvrVoltage.V16,    0x16 },
			};

			private static LvrVoltage DEFAULT_VALUE { get { return LvrVoltage.UNKNOWN; } }

			/// <summary>
			/// A voltage missing from the table falls back to UNKNOWN's byte 0x00 instead of
			/// throwing KeyNotFoundException.
			/// </summary>
			internal static byte Convert(LvrVoltage value)
			{
				return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
			}

			/// <summary>
			/// Reverse lookup by linear scan. The stored bytes are distinct, so at most one key
			/// matches; an unlisted byte such as 0x31 returns UNKNOWN.
			/// </summary>
			internal static LvrVoltage Convert(byte value)
			{
				if (COLLECTION.ContainsValue(value))
				{
					foreach (KeyValuePair<LvrVoltage, byte> item in COLLECTION)
					{
						if (item.Value == value)
						{
							return item.Key;
						}
					}
				}
				return DEFAULT_VALUE;
			}
		}
	}
}
