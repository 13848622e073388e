/*
 * Converts an NY6 mask ROM's option settings into a packed register block, and decodes such a
 * block back into the same mask ROM object. Convert walks the NY6 pins in list order and gives
 * each one a six-field I/O slot, starting at address 48. It then clears the enable field of every
 * slot left up to address 71 and encodes the chip-wide options, many of them as fixed values.
 * ConvertBack reuses the same slot walk and register layout, so pins are decoded by their position
 * in the current pin list. Both methods move the shared static IoRegs addresses and reset them to
 * 48 before walking.
 */
using System;

namespace Quaneno.Core
{
	/// <summary>
	/// Bound to one NY6 mask ROM for its lifetime: Convert reads options from that object, and
	/// ConvertBack writes decoded options into it and returns it.
	/// </summary>
	internal class NY6ConfigBlockConverter : IConfigBlockConverter
	{
		/// <summary>
		/// The Register arguments read as address, starting bit, bit count and label. Fields
		/// sharing an address sit side by side: address 81, for example, holds a 4-bit field at bit
		/// 0 and 1-bit fields at bits 4 and 5.
		/// </summary>
		private static readonly Register HvdNeedTrimReg = new Register(30, 0, 1, "HVD Need Trim");
		private static readonly Register VddValueReg = new Register(31, 0, 8, "VDD Value");
		/// <summary>
		/// Ten bits wide, so it can hold values up to 1023; Convert writes the fixed value 602
		/// here.
		/// </summary>
		private static readonly Register PassReg = new Register(47, 0, 10, "PASS");
		private static readonly Register LvdLevelSelectReg = new Register(77, 8, 1, "LVD Level Selection");
		/// <summary>
		/// The five bits give codes 0 to 31, which matches the 32 frequency cases in both switch
		/// statements.
		/// </summary>
		private static readonly Register IrFrequencyReg = new Register(80, 0, 5, "IR Frequency");
		private static readonly Register IrCarryReg = new Register(80, 5, 1, "IR Carry");
		private static readonly Register IrEnableReg = new Register(80, 6, 1, "IR Enable");
		private static readonly Register PhCounterFuncEnableReg = new Register(80, 7, 1, "PH Counter Function Enable");
		private static readonly Register ConstSinkOutputCurrentReg = new Register(81, 0, 4, "Output Constant Sink Current Option");
		private static readonly Register ConstSinkCurrentDcmEnableReg = new Register(81, 4, 1, "Constant Sink Current DCM Enable");
		private static readonly Register PullHighResistorReg = new Register(81, 5, 1, "Input Pull-High Resistor");
		private static readonly Register AudOp1Reg = new Register(82, 0, 7, "AUDOP1 Register");
		private static readonly Register PwmBufferReg = new Register(83, 0, 4, "PWM Buffer Option");
		private static readonly Register AudOp2Reg = new Register(83, 4, 2, "AUDOP2 Register");
		private static readonly Register AudOp3Reg = new Register(84, 0, 8, "AUDOP3 Register");
		private static readonly Register PtrReg = new Register(85, 0, 2, "PRT Register");
		private static readonly Register LvrEnableReg = new Register(85, 2, 1, "LVR Enable");
		private static readonly Register OscTypeReg = new Register(85, 3, 1, "OSC Type");
		private static readonly Register HaltSlowModeLvrEnableReg = new Register(85, 4, 1, "HALT/SLOW mode LVR Enable");
		private static readonly Register FqtOptionRegister = new Register(85, 5, 1, "FQT Register");
		private static readonly Register SpiEnableReg = new Register(86, 0, 1, "SPI Enable");
		private static readonly Register VddReg = new Register(86, 1, 1, "VDD");
		private static readonly Register SpiSystemClockReg = new Register(86, 2, 2, "SPI System Clock");
		private static readonly Register SpiSupplyVddEnableReg = new Register(86, 4, 1, "SPI Supply VDD Enable");
		private static readonly Register SpiPlayModeEnableReg = new Register(86, 5, 1, "SPI Play Mode Enable");
		private static readonly Register SpiLdoVoltage = new Register(86, 7, 1, "SPI LDO Voltage");
		private static readonly Register CompEnableReg = new Register(87, 0, 1, "COMP Enable");
		private static readonly Register PowerOkReg = new Register(87, 1, 1, "Power OK Enable");
		private static readonly Register TrimPowerOkReg = new Register(87, 2, 2, "Trim PowerOK");
		private static readonly Register MemLockFunctionReg = new Register(87, 4, 1, "Memory Lock Function");
		private static readonly Register UseLddaMixerReg = new Register(87, 5, 1, "Used LDDA & Mixer");
		private static readonly Register LvrOpReg = new Register(88, 0, 8, "LVROP Register");
		private static readonly Register RmOpReg = new Register(89, 0, 8, "RMOP Register");
		/// <summary>
		/// Template for one pin's slot, with all six fields starting at address 48. Convert and
		/// ConvertBack rewrite Address as they step from pin to pin. Because the array is static,
		/// every converter instance shares these Register objects, and after a call they still hold
		/// the address reached.
		/// </summary>
		private static readonly Register[] IoRegs = new Register[]
		{
			new Register(48, 0, 2, "Type"),
			new Register(48, 2, 1, "Pull-High"),
			new Register(48, 3, 1, "Large Sink"),
			new Register(48, 4, 1, "Constant Sink"),
			new Register(48, 5, 1, "IO Enable"),
			new Register(48, 6, 1, "Register PH")
		};

		private NY6MaskRom _maskRom;

		/// <summary>
		/// Slots run from 48 to 71 inclusive, which is room for 24 pins; the fill loop in Convert
		/// uses the literal 71.
		/// </summary>
		private const int LastIoAddress = 71;

		private const uint PassFixValue = 602u;

		private const uint VddValue30 = 48u;

		private const uint VddValue45 = 69u;

		private const uint IoNormal = 3u;

		private const uint IoComp = 2u;

		private const uint IoReset = 1u;

		private const uint IoIr = 0u;

		private const uint Enable = 1u;

		private const uint Disable = 0u;

		/// <summary>
		/// The codes fall as the named frequency rises: 31 for the first name down to 0 for
		/// FQ_1000, the same order the IR frequency switches use.
		/// </summary>
		private const uint FQ_31_24 = 31u;

		private const uint FQ_32_25 = 30u;

		private const uint FQ_33_33 = 29u;

		private const uint FQ_34_48 = 28u;

		private const uint FQ_35_72 = 27u;

		private const uint FQ_37_04 = 26u;

		private const uint FQ_38_46 = 25u;

		private const uint FQ_40 = 24u;

		private const uint FQ_41_67 = 23u;

		private const uint FQ_43_48 = 22u;

		private const uint FQ_45_46 = 21u;

		private const uint FQ_47_62 = 20u;

		private const uint FQ_50 = 19u;

		private const uint FQ_52_63 = 18u;

		private const uint FQ_55_56 = 17u;

		private const uint FQ_58_82 = 16u;

		private const uint FQ_62_5 = 15u;

		private const uint FQ_66_67 = 14u;

		private const uint FQ_71_43 = 13u;

		private const uint FQ_76_92 = 12u;

		private const uint FQ_83_33 = 11u;

		private const uint FQ_90_9 = 10u;

		private const uint FQ_100 = 9u;

		private const uint FQ_111_1 = 8u;

		private const uint FQ_125 = 7u;

		private const uint FQ_142_9 = 6u;

		private const uint FQ_166_7 = 5u;

		private const uint FQ_200 = 4u;

		private const uint FQ_250 = 3u;

		private const uint FQ_333_3 = 2u;

		private const uint FQ_500 = 1u;

		private const uint FQ_1000 = 0u;

		private const uint IrCarryLow = 0u;

		private const uint IrCarryHigh = 1u;

		private const uint ConstSinkOutCurrent = 4u;

		private const uint PullHighRStrong = 1u;

		private const uint PullHighRWeak = 0u;

		private const uint AudOp1 = 63u;

		private const uint AudOp2 = 3u;

		private const uint AudOp3 = 89u;

		private const uint PwmNormal = 3u;

		private const uint PwmUltra = 15u;

		private const uint Ptr18Bit = 0u;

		private const uint Ptr21Bit = 3u;

		private const uint OscTypeSc = 0u;

		private const uint OscTypeRc = 1u;

		private const uint FuseTrim = 0u;

		private const uint Vdd30 = 0u;

		private const uint Vdd45 = 1u;

		private const uint SystemClock1M = 3u;

		private const uint SystemClock8M = 0u;

		private const uint SystemClock4M = 1u;

		private const uint SystemClock2M = 2u;

		private const uint Ldo33V = 0u;

		private const uint TrimPowerOk = 3u;

		private const uint LvrOp = 243u;

		private const uint RmOp = 126u;

		private const uint HvdEnable = 0u;

		private const uint HvdDisable = 1u;

		public NY6ConfigBlockConverter(IMaskRom maskRom)
		{
			// The as cast yields null both for a null argument and for any other IMaskRom type, so
			// either case throws here.
			_maskRom = maskRom as NY6MaskRom;
			if (_maskRom == null)
			{
				throw new ArgumentException("Ny6ConfigBlockConverter: not NY6");
			}
		}

		public byte[] Convert()
		{
			// The 30 and 89 match the lowest and highest addresses in the register table above
			// (HvdNeedTrimReg and RmOpReg).
			RegisterHelper registerHelper = new RegisterHelper(30, 89, 1023u, true);
			bool hasIr = false;
			bool hasConstantSink = false;
			bool hasComp = false;
			// The slot addresses are reset to 48 first, because the previous call left them
			// pointing past its last slot.
			Register[] ioRegs = IoRegs;
			foreach (Register register in ioRegs)
			{
				register.Address = 48;
			}
			// Only NY6MicronPin entries take a slot; other pin types are skipped without moving
			// the addresses.
			foreach (MicronPin pin in _maskRom.Pins)
			{
				NY6MicronPin ny6Pin = pin as NY6MicronPin;
				if (ny6Pin != null)
				{
					// The two-bit Type field gets IR_TX 0, RESET 1, COMP 2, and 3 for every other
					// pin type. The IR and COMP cases also set the flags that later turn on
					// IrEnableReg and CompEnableReg.
					switch (ny6Pin.Type)
					{
					case MicronPinType.IR_TX:
						registerHelper.Set(IoRegs[0], 0u);
						hasIr = true;
						break;
					case MicronPinType.RESET:
						registerHelper.Set(IoRegs[0], 1u);
						break;
					case MicronPinType.COMP:
						registerHelper.Set(IoRegs[0], 2u);
						hasComp = true;
						break;
					default:
						registerHelper.Set(IoRegs[0], 3u);
						break;
					}
					registerHelper.Set(IoRegs[1], (uint)((ny6Pin.PullHigh == OptionSwitch.ENABLE) ? 1 : 0));
					registerHelper.Set(IoRegs[2], (uint)((ny6Pin.LargeSink == OptionSwitch.ENABLE) ? 1 : 0));
					// Every pin given a slot here is marked enabled; slots without a pin are
					// cleared by the loop after this one.
					registerHelper.Set(IoRegs[4], 1u);
					bool constantSink = ny6Pin.ConstantSink == OptionSwitch.ENABLE;
					if (constantSink)
					{
						hasConstantSink = true;
					}
					registerHelper.Set(IoRegs[3], (uint)(constantSink ? 1 : 0));
					registerHelper.Set(IoRegs[5], (uint)((ny6Pin.RegisterPH == OptionSwitch.ENABLE) ? 1 : 0));
					// All six fields move to the next address together, so the following pin's
					// slot starts one address higher.
					ioRegs = IoRegs;
					foreach (Register ioReg in ioRegs)
					{
						int address = ioReg.Address;
						ioReg.Address = address + 1;
					}
				}
			}
			// Clears IO Enable in each slot not taken by a pin. j only counts; the register
			// addresses advance in step with it. With 10 NY6 pins, addresses 48 to 57 are used and
			// j runs from 58 to 71, clearing 14 slots. With more than 23 pins, the start address
			// is already past 71 and the loop does not run.
			for (int j = IoRegs[0].Address; j <= 71; j++)
			{
				registerHelper.Set(IoRegs[4], 0u);
				ioRegs = IoRegs;
				foreach (Register unusedReg in ioRegs)
				{
					int address = unusedReg.Address;
					unusedReg.Address = address + 1;
				}
			}
			switch (_maskRom.IrFrequency)
			{
			case IrFreq.FREQ_31_25:
				registerHelper.Set(IrFrequencyReg, 31u);
				break;
			case IrFreq.FREQ_32_26:
				registerHelper.Set(IrFrequencyReg, 30u);
				break;
			case IrFreq.FREQ_33_33:
				registerHelper.Set(IrFrequencyReg, 29u);
				break;
			case IrFreq.FREQ_34_48:
				registerHelper.Set(IrFrequencyReg, 28u);
				break;
			case IrFreq.FREQ_35_71:
				registerHelper.Set(IrFrequencyReg, 27u);
				break;
			case IrFreq.FREQ_37_04:
				registerHelper.Set(IrFrequencyReg, 26u);
				break;
			case IrFreq.FREQ_38_46:
				registerHelper.Set(IrFrequencyReg, 25u);
				break;
			case IrFreq.FREQ_40:
				registerHelper.Set(IrFrequencyReg, 24u);
				break;
			case IrFreq.FREQ_41_67:
				registerHelper.Set(IrFrequencyReg, 23u);
				break;
			case IrFreq.FREQ_43_48:
				registerHelper.Set(IrFrequencyReg, 22u);
				break;
			case IrFreq.FREQ_45_46:
				registerHelper.Set(IrFrequencyReg, 21u);
				break;
			case IrFreq.FREQ_47_62:
				registerHelper.Set(IrFrequencyReg, 20u);
				break;
			case IrFreq.FREQ_50:
				registerHelper.Set(IrFrequencyReg, 19u);
				break;
			case IrFreq.FREQ_52_63:
				registerHelper.Set(IrFrequencyReg, 18u);
				break;
			case IrFreq.FREQ_55_56:
				registerHelper.Set(IrFrequencyReg, 17u);
				break;
			case IrFreq.FREQ_58_82:
				registerHelper.Set(IrFrequencyReg, 16u);
				break;
			case IrFreq.FREQ_62_50:
				registerHelper.Set(IrFrequencyReg, 15u);
				break;
			case IrFreq.FREQ_66_67:
				registerHelper.Set(IrFrequencyReg, 14u);
				break;
			case IrFreq.FREQ_71_43:
				registerHelper.Set(IrFrequencyReg, 13u);
				break;
			case IrFreq.FREQ_76_92:
				registerHelper.Set(IrFrequencyReg, 12u);
				break;
			case IrFreq.FREQ_83_33:
				registerHelper.Set(IrFrequencyReg, 11u);
				break;
			case IrFreq.FREQ_90_91:
				registerHelper.Set(IrFrequencyReg, 10u);
				break;
			case IrFreq.FREQ_100:
				registerHelper.Set(IrFrequencyReg, 9u);
				break;
			case IrFreq.FREQ_111_11:
				registerHelper.Set(IrFrequencyReg, 8u);
				break;
			case IrFreq.FREQ_125:
				registerHelper.Set(IrFrequencyReg, 7u);
				break;
			case IrFreq.FREQ_142_86:
				registerHelper.Set(IrFrequencyReg, 6u);
				break;
			case IrFreq.FREQ_166_67:
				registerHelper.Set(IrFrequencyReg, 5u);
				break;
			case IrFreq.FREQ_200:
				registerHelper.Set(IrFrequencyReg, 4u);
				break;
			case IrFreq.FREQ_250:
				registerHelper.Set(IrFrequencyReg, 3u);
				break;
			case IrFreq.FREQ_333_33:
				registerHelper.Set(IrFrequencyReg, 2u);
				break;
			case IrFreq.FREQ_500:
				registerHelper.Set(IrFrequencyReg, 1u);
				break;
			case IrFreq.FREQ_1000:
				registerHelper.Set(IrFrequencyReg, 0u);
				break;
			// Any frequency not listed falls back to 26, the same code as FREQ_37_04.
			default:
				registerHelper.Set(IrFrequencyReg, 26u);
				break;
			}
			// IrCarry POS encodes as 0 and any other value as 1. ConvertBack reads 0 back as POS
			// and anything else as NEG.
			registerHelper.Set(IrCarryReg, (uint)((_maskRom.IrCarry == IrCarry.POS) ? 0 : 1));
			registerHelper.Set(IrEnableReg, (uint)(hasIr ? 1 : 0));
			// Only DISABLE gives 0, so any other OptionSwitch value enables the counter; the same
			// pattern applies to the pull-high resistor (only WEAK gives 0) and to SPI enable.
			registerHelper.Set(PhCounterFuncEnableReg, (uint)((_maskRom.PhCounterFunction == OptionSwitch.DISABLE) ? 0 : 1));
			// Set if at least one pin has constant sink enabled.
			registerHelper.Set(ConstSinkCurrentDcmEnableReg, (uint)(hasConstantSink ? 1 : 0));
			registerHelper.Set(PullHighResistorReg, (uint)((_maskRom.PullHightResistor == PullHighR.WEAK) ? 0 : 1));
			// V4_5 stores 69 and every other VddVoltage stores 48.
			registerHelper.Set(VddValueReg, (uint)((_maskRom.VddVoltage == VddVoltage.V4_5) ? 69 : 48));
			// 1, 2 and 4 MHz map to codes 3, 2 and 1; any other clock source falls to code 0,
			// which ConvertBack reads as CLOCK_8MHZ.
			switch (_maskRom.SpiClockSource)
			{
			case SystemClock.CLOCK_1MHZ:
				registerHelper.Set(SpiSystemClockReg, 3u);
				break;
			case SystemClock.CLOCK_2MHZ:
				registerHelper.Set(SpiSystemClockReg, 2u);
				break;
			case SystemClock.CLOCK_4MHZ:
				registerHelper.Set(SpiSystemClockReg, 1u);
				break;
			default:
				registerHelper.Set(SpiSystemClockReg, 0u);
				break;
			}
			registerHelper.Set(SpiLdoVoltage, 0u);
			registerHelper.Set(CompEnableReg, (uint)(hasComp ? 1 : 0));
			bool isNy6ca = _maskRom.Series == ChipSeries.NY6CA;
			// NY6CA series chips get 3 in the two-bit field; every other series gets 0.
			registerHelper.Set(PtrReg, (uint)(isNy6ca ? 3 : 0));
			registerHelper.Set(PwmBufferReg, (uint)((_maskRom.PwmCurrent == PwmCurrent.ULTRA) ? 15 : 3));
			registerHelper.Set(SpiEnableReg, (uint)((_maskRom.SpiEnable == OptionSwitch.DISABLE) ? 0 : 1));
			registerHelper.Set(SpiSupplyVddEnableReg, (uint)((_maskRom.SpiSupplyVdd == OptionSwitch.ENABLE) ? 1 : 0));
			registerHelper.Set(SpiPlayModeEnableReg, (uint)((_maskRom.SpiPlayMode == OptionSwitch.ENABLE) ? 1 : 0));
			registerHelper.Set(PowerOkReg, (uint)((_maskRom.PowerOk == OptionSwitch.ENABLE) ? 1 : 0));
			// Always the opposite of PowerOkReg: enabling PowerOk writes 0 here and disabling it
			// writes 1.
			registerHelper.Set(HvdNeedTrimReg, (uint)((_maskRom.PowerOk == OptionSwitch.ENABLE) ? 0 : 1));
			registerHelper.Set(MemLockFunctionReg, (uint)((_maskRom.MemLockFunction == OptionSwitch.ENABLE) ? 1 : 0));
			registerHelper.Set(UseLddaMixerReg, 0u);
			// The LVD level bit is written only for NY6P025A; for other IDs it keeps whatever the
			// RegisterHelper started with.
			if (_maskRom.Id == MaskRomId.NY6P025A)
			{
				registerHelper.Set(LvdLevelSelectReg, (uint)((_maskRom.LvdSelectSet1 != 0) ? 1 : 0));
			}
			// From here to the return, each field gets a fixed value that does not depend on the
			// mask ROM; ConvertBack does not decode these fields.
			registerHelper.Set(VddReg, 0u);
			registerHelper.Set(PassReg, 602u);
			registerHelper.Set(ConstSinkOutputCurrentReg, 4u);
			registerHelper.Set(AudOp1Reg, 63u);
			registerHelper.Set(AudOp2Reg, 3u);
			registerHelper.Set(AudOp3Reg, 89u);
			registerHelper.Set(LvrEnableReg, 1u);
			registerHelper.Set(OscTypeReg, 1u);
			registerHelper.Set(HaltSlowModeLvrEnableReg, 0u);
			registerHelper.Set(FqtOptionRegister, 0u);
			registerHelper.Set(TrimPowerOkReg, 3u);
			registerHelper.Set(LvrOpReg, 243u);
			registerHelper.Set(RmOpReg, 126u);
			return registerHelper.ToBytes();
		}

		/// <summary>
		/// Decodes a block produced by Convert into the converter's own mask ROM and returns that
		/// same object, so the pins and options seen earlier are overwritten in place. The index
		/// argument is passed to RegisterHelper along with the block.
		/// </summary>
		public IMaskRom ConvertBack(byte[] block, int index)
		{
			// A 118-byte block gets 31 as the third argument; any other length gets 30.
			RegisterHelper registerHelper = new RegisterHelper(block, index, block.Length == 118 ? 31 : 30, true);
			Register[] ioRegs = IoRegs;
			foreach (Register register in ioRegs)
			{
				register.Address = 48;
			}
			// Reads one slot for each NY6 pin in the current list, in order. The number and order
			// of pins must therefore match the mask ROM the block was built from. IO Enable is
			// never read back.
			foreach (MicronPin pin in _maskRom.Pins)
			{
				NY6MicronPin ny6Pin = pin as NY6MicronPin;
				if (ny6Pin != null)
				{
					uint value = registerHelper.Get(IoRegs[0]);
					switch (value)
					{
					case 0u:
						ny6Pin.Type = MicronPinType.IR_TX;
						break;
					case 1u:
						ny6Pin.Type = MicronPinType.RESET;
						break;
					case 2u:
						ny6Pin.Type = MicronPinType.COMP;
						break;
					// Code 3, or any other code, becomes BIDIR, so a pin whose type was something
					// else before Convert comes back as BIDIR.
					default:
						ny6Pin.Type = MicronPinType.BIDIR;
						break;
					}
					ny6Pin.PullHigh = ((registerHelper.Get(IoRegs[1]) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
					ny6Pin.LargeSink = ((registerHelper.Get(IoRegs[2]) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
					ny6Pin.ConstantSink = ((registerHelper.Get(IoRegs[3]) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
					// Only the exact value 1 enables RegisterPH, while the other pin flags enable
					// on any nonzero value.
					ny6Pin.RegisterPH = ((registerHelper.Get(IoRegs[5]) != 1) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
					ioRegs = IoRegs;
					foreach (Register ioReg in ioRegs)
					{
						int address = ioReg.Address;
						ioReg.Address = address + 1;
					}
				}
			}
			uint irFrequencyValue = registerHelper.Get(IrFrequencyReg);
			switch (irFrequencyValue)
			{
			case 31u:
				_maskRom.IrFrequency = IrFreq.FREQ_31_25;
				break;
			case 30u:
				_maskRom.IrFrequency = IrFreq.FREQ_32_26;
				break;
			case 29u:
				_maskRom.IrFrequency = IrFreq.FREQ_33_33;
				break;
			case 28u:
				_maskRom.IrFrequency = IrFreq.FREQ_34_48;
				break;
			case 27u:
				_maskRom.IrFrequency = IrFreq.FREQ_35_71;
				break;
			case 26u:
				_maskRom.IrFrequency = IrFreq.FREQ_37_04;
				break;
			case 25u:
				_maskRom.IrFrequency = IrFreq.FREQ_38_46;
				break;
			case 24u:
				_maskRom.IrFrequency = IrFreq.FREQ_40;
				break;
			case 23u:
				_maskRom.IrFrequency = IrFreq.FREQ_41_67;
				break;
			case 22u:
				_maskRom.IrFrequency = IrFreq.FREQ_43_48;
				break;
			case 21u:
				_maskRom.IrFrequency = IrFreq.FREQ_45_46;
				break;
			case 20u:
				_maskRom.IrFrequency = IrFreq.FREQ_47_62;
				break;
			case 19u:
				_maskRom.IrFrequency = IrFreq.FREQ_50;
				break;
			case 18u:
				_maskRom.IrFrequency = IrFreq.FREQ_52_63;
				break;
			case 17u:
				_maskRom.IrFrequency = IrFreq.FREQ_55_56;
				break;
			case 16u:
				_maskRom.IrFrequency = IrFreq.FREQ_58_82;
				break;
			case 15u:
				_maskRom.IrFrequency = IrFreq.FREQ_62_50;
				break;
			case 14u:
				_maskRom.IrFrequency = IrFreq.FREQ_66_67;
				break;
			case 13u:
				_maskRom.IrFrequency = IrFreq.FREQ_71_43;
				break;
			case 12u:
				_maskRom.IrFrequency = IrFreq.FREQ_76_92;
				break;
			case 11u:
				_maskRom.IrFrequency = IrFreq.FREQ_83_33;
				break;
			case 10u:
				_maskRom.IrFrequency = IrFreq.FREQ_90_91;
				break;
			case 9u:
				_maskRom.IrFrequency = IrFreq.FREQ_100;
				break;
			case 8u:
				_maskRom.IrFrequency = IrFreq.FREQ_111_11;
				break;
			case 7u:
				_maskRom.IrFrequency = IrFreq.FREQ_125;
				break;
			case 6u:
				_maskRom.IrFrequency = IrFreq.FREQ_142_86;
				break;
			case 5u:
				_maskRom.IrFrequency = IrFreq.FREQ_166_67;
				break;
			case 4u:
				_maskRom.IrFrequency = IrFreq.FREQ_200;
				break;
			case 3u:
				_maskRom.IrFrequency = IrFreq.FREQ_250;
				break;
			case 2u:
				_maskRom.IrFrequency = IrFreq.FREQ_333_33;
				break;
			case 1u:
				_maskRom.IrFrequency = IrFreq.FREQ_500;
				break;
			case 0u:
				_maskRom.IrFrequency = IrFreq.FREQ_1000;
				break;
			default:
				// Reached only for a value outside 0 to 31; it mirrors Convert's default of
				// FREQ_37_04.
				_maskRom.IrFrequency = IrFreq.FREQ_37_04;
				break;
			}
			_maskRom.IrCarry = ((registerHelper.Get(IrCarryReg) == 0) ? IrCarry.POS : IrCarry.NEG);
			_maskRom.PullHightResistor = ((registerHelper.Get(PullHighResistorReg) == 0) ? PullHighR.WEAK : PullHighR.STRONG);
			// The stored enum value is the raw register number cast to VddVoltage: a read of 69
			// gives (VddVoltage)69, and any other value gives (VddVoltage)48.
			_maskRom.VddVoltage = (VddVoltage)((registerHelper.Get(VddValueReg) == VddValue45) ? VddValue45 : VddValue30);
			uint clockValue = registerHelper.Get(SpiSystemClockReg);
			switch (clockValue)
			{
			case 3u:
				_maskRom.SpiClockSource = SystemClock.CLOCK_1MHZ;
				break;
			case 2u:
				_maskRom.SpiClockSource = SystemClock.CLOCK_2MHZ;
				break;
			case 1u:
				_maskRom.SpiClockSource = SystemClock.CLOCK_4MHZ;
				break;
			default:
				_maskRom.SpiClockSource = SystemClock.CLOCK_8MHZ;
				break;
			}
			_maskRom.PhCounterFunction = ((registerHelper.Get(PhCounterFuncEnableReg) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
			_maskRom.PwmCurrent = ((registerHelper.Get(PwmBufferReg) == 15) ? PwmCurrent.ULTRA : PwmCurrent.NORMAL);
			_maskRom.SpiEnable = ((registerHelper.Get(SpiEnableReg) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
			_maskRom.SpiSupplyVdd = ((registerHelper.Get(SpiSupplyVddEnableReg) == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE);
			_maskRom.SpiPlayMode = ((registerHelper.Get(SpiPlayModeEnableReg) == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE);
			_maskRom.PowerOk = ((registerHelper.Get(PowerOkReg) == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE);
			_maskRom.MemLockFunction = ((registerHelper.Get(MemLockFunctionReg) == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE);
			// Read for every series, even though Convert writes this bit only for NY6P025A.
			_maskRom.LvdSelectSet1 = ((registerHelper.Get(LvdLevelSelectReg) == 0) ? OptionSwitch.DISABLE : OptionSwitch.ENABLE);
			return _maskRom;
		}
	}
}
