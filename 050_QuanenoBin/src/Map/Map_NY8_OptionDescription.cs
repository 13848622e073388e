/*
 * Supplies NY8 display labels for four options, each dictionary keyed by an enum value through
 * dynamic keys.
 */
namespace Quaneno.Bin.Map
{
	using Quaneno.Bin.Core;
	using Quaneno.Bin.Core.Options;
	using System.Collections.Generic;

	internal class Map_NY8_OptionDescription : AbstractOptionDescription
	{
		internal Map_NY8_OptionDescription()
		{
			// Six divider steps, each label naming its divisor, so T116 reads as "div 16".
			this[OptionItem.HighIRCFrequencyDivider] = new Dictionary<dynamic, string>
			{
				{DivideType.T11, "div 1"},
				{DivideType.T12, "div 2"},
				{DivideType.T14, "div 4"},
				{DivideType.T18, "div 8"},
				{DivideType.T116, "div 16"},
				{DivideType.T132, "div 32"},
			};
			this[OptionItem.InputVoltageSchmittTrigger] = new Dictionary<dynamic, string>
			{
				{SwitchType.Disabled, "Disable (0.5VDD)"},
			};
			this[OptionItem.PinIOMode] = new Dictionary<dynamic, string>
			{
				{PinIoModeType.InOut, "IO"},
			};
			// Only the K455 value gets a label, and that label shows a range rather than a single
			// frequency.
			this[OptionItem.External_OscillatorClock] = new Dictionary<dynamic, string>
			{
				{OscillatorClockType.K455, "455K ~ 6MHz"},
			};
		}
	}
}
