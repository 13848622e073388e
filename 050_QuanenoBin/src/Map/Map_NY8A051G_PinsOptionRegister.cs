/*
 * Starts from the full 051F pin map, then removes the small-sink option from PB0, PB1 and PB2,
 * leaving it only on PB3 to PB5.
 */
namespace Quaneno.Bin.Map;

using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

internal class Map_NY8A051G_PinsOptionRegister : Map_NY8A051F_PinsOptionRegister
{
	internal Map_NY8A051G_PinsOptionRegister()
	{
		PinType[] pinTypes = [PinType.PB0, PinType.PB1, PinType.PB2];

		foreach (PinType pinType in pinTypes)
		{
			Remove(pinType, OptionItem.SmallSink);
		}
	}
}
