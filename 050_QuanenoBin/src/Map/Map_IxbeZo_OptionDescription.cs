namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core;
	using Quaneno.Bin.Core.Options;
	using System.Collections.Generic;

	/// <summary>
	/// IxbeZo only relabels the InOut pin mode as "IO".
	/// </summary>
	internal class Map_IxbeZo_OptionDescription : AbstractOptionDescription
	{
		internal Map_IxbeZo_OptionDescription()
		{
			this[OptionItem.PinIOMode] = new Dictionary<dynamic, string>
			{
				{PinIoModeType.InOut, "IO"},
			};
		}
	}
}
