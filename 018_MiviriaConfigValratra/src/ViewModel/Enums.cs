/*
 * Enumerations for chip option values. Sink and Function are public. The internal ones each have a
 * None member at -1, outside the zero-based range of their other values.
 */
using Quaneno.Core;


namespace Miviria.Config.Valratra.ViewModel
{
	public enum Sink
	{
		Normal = 0,
		Constant = 1,
		Large = 2
	}

	public enum Function
	{
		InputOutput = 0,
		Reset = 1,
		IrTx = 2
	}

	
	internal enum IrFreq
	{
		None = -1,
		F37_04 = 0x00,
		F38_46 = 0x01,
		F40_00 = 0x02,
		F41_67 = 0x03,
		F43_48 = 0x04,
		F45_46 = 0x05,
		F55_56 = 0x06
	}

	internal enum IrCarrier
	{
		None = -1,
		Low = 0x00,
		High = 0x01
	}

	internal enum Pwm
	{
		None = -1,
		Normal = 0x00,
		Ultra = 0x01
	}

	internal enum Volume
	{
		None = -1,
		V50 = 0x00,
		V66 = 0x01,
		V83 = 0x02,
		V100 = 0x03
	}

	internal enum Clock
	{
		None = -1,
		C2M = 0x0,
		C4M = 0x1
	}

	internal enum Resistor
	{
		None = -1,
		Weak = 0x0,
		Strong = 0x1
	}
}
