/*
 * Fills the inherited indexer with one register per option for this chip family. Each register
 * gets a default value, a table from raw bit patterns to option values, an address, a length and
 * sometimes a startBit. The constructor only builds and stores these objects, so the tables below
 * are the whole decoding contract for each option. Addresses 88 and 92 each carry two options,
 * which are told apart only by startBit and length.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
	using Core;

	/// <summary>
	/// Option map for the IxbeZo family. Several fields share a bit position and differ only by
	/// bitOffset, so changing one position or offset can make fields overlap.
	/// </summary>
	internal class Map_IxbeZo_OptionRegister : BaseOptionRegister
	{
		internal Map_IxbeZo_OptionRegister()
		{
			// Only two of the 128 patterns a 7-bit field can hold are listed: 0b_110000 (48)
			// decodes to V30 and 0b_1000101 (69) to V45, and both fit within length 7.
			this[OptionItem.Voltage] = new Register<VoltageType>(VoltageType.V30, new()
			{
				{ 0b_110000, VoltageType.V30 },
				{ 0b_1000101, VoltageType.V45 }
			}, address: 31, length: 7);

			// Four-bit field at startBit 5 of address 89, where 0b_0100 is Normal, 0b_1100 Large
			// and 0b_1111 Ultra; the default Normal matches 0b_0100.
			this[OptionItem.PWM] = new Register<PWMTypes>(PWMTypes.Normal, new()
			{
				{ 0b_0100, PWMTypes.Normal },
				{ 0b_1100, PWMTypes.Large },
				{ 0b_1111, PWMTypes.Ultra }
			}, address: 89, length: 4, startBit: 5);

			// The 5-bit table lists all 32 patterns from 0b_00000 to 0b_11111, each mapped to a
			// distinct value, so every raw value in range decodes; the default K3846 sits at
			// 0b_11001 (25).
			this[OptionItem.IrFrequency] = new Register<IrFrequencyType>(IrFrequencyType.K3846, new()
			{
				{ 0b_00000, IrFrequencyType.K100000 },
				{ 0b_00001, IrFrequencyType.K50000 },
				{ 0b_00010, IrFrequencyType.K33333 },
				{ 0b_00011, IrFrequencyType.K25000 },
				{ 0b_00100, IrFrequencyType.K20000 },
				{ 0b_00101, IrFrequencyType.K16667 },
				{ 0b_00110, IrFrequencyType.K14286 },
				{ 0b_00111, IrFrequencyType.K12500 },
				{ 0b_01000, IrFrequencyType.K11111 },
				{ 0b_01001, IrFrequencyType.K10000 },
				{ 0b_01010, IrFrequencyType.K9091 },
				{ 0b_01011, IrFrequencyType.K8333 },
				{ 0b_01100, IrFrequencyType.K7692 },
				{ 0b_01101, IrFrequencyType.K7143 },
				{ 0b_01110, IrFrequencyType.K6667 },
				{ 0b_01111, IrFrequencyType.K6250 },
				{ 0b_10000, IrFrequencyType.K5882 },
				{ 0b_10001, IrFrequencyType.K5556 },
				{ 0b_10010, IrFrequencyType.K5263 },
				{ 0b_10011, IrFrequencyType.K5000 },
				{ 0b_10100, IrFrequencyType.K4762 },
				{ 0b_10101, IrFrequencyType.K4546 },
				{ 0b_10110, IrFrequencyType.K4348 },
				{ 0b_10111, IrFrequencyType.K4167 },
				{ 0b_11000, IrFrequencyType.K4000 },
				{ 0b_11001, IrFrequencyType.K3846 },
				{ 0b_11010, IrFrequencyType.K3704 },
				{ 0b_11011, IrFrequencyType.K3571 },
				{ 0b_11100, IrFrequencyType.K3448 },
				{ 0b_11101, IrFrequencyType.K3333 },
				{ 0b_11110, IrFrequencyType.K3226 },
				{ 0b_11111, IrFrequencyType.K3125 }
			}, address: 88, length: 5);

			// Shares address 88 with IrFrequency and is placed only by startBit 5, so check both
			// fields' positions together whenever either one changes.
			this[OptionItem.IrCarry] = new Register<IrCarryType>(IrCarryType.High, new()
			{
				{ 0, IrCarryType.Low },
				{ 1, IrCarryType.High }
			}, address: 88, length: 1, startBit: 5);

			// Shares address 92 with LVRHaltMode, using startBit 6 against its 4; raw 0 is M1 and
			// 1 is M2.
			this[OptionItem.OscillatorClock] = new Register<OscillatorClockType>(OscillatorClockType.M1, new()
			{
				{ 0, OscillatorClockType.M1 },
				{ 1, OscillatorClockType.M2 }
			}, address: 92, length: 1, startBit: 6);

			// Two raw bytes, 0b_11000011 and 0b_11111111, both decode to Normal, so the table is
			// not one-to-one; only 0b_00010100 gives High.
			this[OptionItem.PWMSoundQuality] = new Register<QualityType>(QualityType.Normal, new()
			{
				{ 0b_00010100, QualityType.High },
				{ 0b_11000011, QualityType.Normal },
				{ 0b_11111111, QualityType.Normal },
			}, address: 95, length: 8);

			// Polarity is inverted here: raw 0 is Enabled and 1 Disabled, the reverse of
			// LVRHaltMode below.
			this[OptionItem.AudioOutputToBuzzer] = new Register<SwitchType>(SwitchType.Disabled, new()
			{
				{ 0, SwitchType.Enabled },
				{ 1, SwitchType.Disabled },
			}, address: 90, length: 1, startBit: 6);

			// Raw 1 means Enabled; startBit 4 puts it on a different bit of address 92 than
			// OscillatorClock's startBit 6.
			this[OptionItem.LVRHaltMode] = new Register<SwitchType>(SwitchType.Disabled, new()
			{
				{ 0, SwitchType.Disabled },
				{ 1, SwitchType.Enabled },
			}, address: 92, length: 1, startBit: 4);
		}
	}
}
