/*
 * Registers the PB3 options at address 39: a 2-bit I/O mode, and an input type that a
 * MultiRegister decodes through a 4-bit table from two IntRegisters at that address.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
	using Core;

	internal class Map_NY4_PB3_OptionRegister : BaseOptionRegister
	{
		internal Map_NY4_PB3_OptionRegister()
		{
			// Raw 2 and 3 are both InOut, the default; 0 is Output and 1 is Input.
			this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new()
			{
				{ 0, PinIoModeType.Output },
				{ 1, PinIoModeType.Input },
				{ 2, PinIoModeType.InOut },
				{ 3, PinIoModeType.InOut }
			}, address: 39, length: 2);

			// Every key whose low two bits are 00 is IR; the others take their type from the upper
			// two bits: 00 or 10 Floating, 01 WeakPullHigh, 11 StrongPullHigh. The first
			// IntRegister repeats PinIOMode's arguments.
			this[OptionItem.PinInputType] = new MultiRegister<PinInputType>(PinInputType.Floating,
				new()
				{
					{ 0b_0000, PinInputType.IR },
					{ 0b_0100, PinInputType.IR },
					{ 0b_1000, PinInputType.IR },
					{ 0b_1100, PinInputType.IR },
					{ 0b_0001, PinInputType.Floating },
					{ 0b_0010, PinInputType.Floating },
					{ 0b_0011, PinInputType.Floating },
					{ 0b_1001, PinInputType.Floating },
					{ 0b_1010, PinInputType.Floating },
					{ 0b_1011, PinInputType.Floating },
					{ 0b_0101, PinInputType.WeakPullHigh },
					{ 0b_0110, PinInputType.WeakPullHigh },
					{ 0b_0111, PinInputType.WeakPullHigh },
					{ 0b_1101, PinInputType.StrongPullHigh },
					{ 0b_1110, PinInputType.StrongPullHigh },
					{ 0b_1111, PinInputType.StrongPullHigh },
				},
				new IntRegister(address: 39, length: 2),
				new IntRegister(address: 39, 3, 2));
		}
	}
}
