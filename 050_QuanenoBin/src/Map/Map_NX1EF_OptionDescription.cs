/*
 * Gives NX1EF display text for the InOut value on both SPI function options, labelling it GPIO;
 * each option gets its own dictionary.
 */
namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core;
	using Quaneno.Bin.Core.Options;
	using System.Collections.Generic;

	internal class Map_NX1EF_OptionDescription : AbstractOptionDescription
	{
		internal Map_NX1EF_OptionDescription()
		{
			this[OptionItem.SPI0Function] = new Dictionary<dynamic, string>
			{
				{PinIoModeType.InOut, "GPIO"},
			};
			this[OptionItem.SPI1Function] = new Dictionary<dynamic, string>
			{
				{PinIoModeType.InOut, "GPIO"},
			};
		}
	}
}
