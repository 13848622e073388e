/*
 * Configuration items of the Alpha family, each labelled by NameDisplay with a second argument
 * listing IcBodyTypes values, or an empty array where no chip is named.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum ConfigTypes
	{		
		[NameDisplay("Ic Body", new object[0])]
		IcBody,		
		[NameDisplay("Client", new object[0])]
		Client,
		[NameDisplay("Compiler Tool", new object[0])]
		CompilerTool,
		[NameDisplay("Asm Tool", new object[0])]
		AsmTool,
		[NameDisplay("Clock Source", new object[]{ IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
		ClockSource,		
		/// <summary>
		/// Osc carries two NameDisplay attributes whose chip lists do not overlap: "Timer Osc" for
		/// AM8EB150X, AM8EB151X and AM8EB153X, "Osc" for the other four bodies.
		/// </summary>
		[NameDisplay("Timer Osc", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X})]
		[NameDisplay("Osc", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
		Osc,
		[NameDisplay("System OSC", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
		SystemOsc,
		[NameDisplay("Internal RC Frequency", new object[]{IcBodyTypes.AM8EC704X, IcBodyTypes.AM8EC711X})]
		[NameDisplay("IRC/EXT-R", new object[]{IcBodyTypes.AM8EB150X, IcBodyTypes.AM8EB151X, IcBodyTypes.AM8EB153X, IcBodyTypes.AM8EB156X, IcBodyTypes.AM8EB157X})]
		IrcExtr,
		[NameDisplay("Watchdog", new object[0])]
		WDTAndWDTEvent,
		[NameDisplay("Instuction Cycle", new object[0])]
		InstructionClock,
		[NameDisplay("Low Voltage Reset", new object[0])]
		LVRVoltage,
		/// <summary>
		/// "{0}" here is a composite-format placeholder, and this attribute names no chips.
		/// </summary>
		[NameDisplay("Reset/{0}", new object[0])]
		Reset,
		[NameDisplay("Protect", new object[0])]
		Protect,
		[NameDisplay("Voltage", new object[0])]
		Voltage,
	}
};
