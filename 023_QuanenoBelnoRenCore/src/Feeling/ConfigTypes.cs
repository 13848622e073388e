/*
 * Configuration items of the Feeling family, most labelled by a short NameDisplay key such as FOSC
 * or WDTEN.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Feeling
{
	internal enum ConfigTypes
	{
		[NameDisplay("IC Body")]
		IcBody,
		[NameDisplay("FOSC")]
		Oscillator_Frequency,
		[NameDisplay("LVDT")]		
		Internal_LVR,
		[NameDisplay("PWRT")]		
		Internal_StartupTime,
		[NameDisplay("WDT")]		
		Internal_WDTTimeBase,
		[NameDisplay("OSCOUT")]		
		Internal_InstructionClockOutput,
		[NameDisplay("RSTBIN")]		
		Internal_Reset,
		[NameDisplay("WDTEN")]		
		Internal_WDT,
		[NameDisplay("PROTECT")]		
		Protect,
		[NameDisplay("OSCD")]		
        Internal_InstructionClock,
		[NameDisplay("COUT")]		
        Cout,
		[NameDisplay("PMOD")]		
        Pmod,
		[NameDisplay("RDPORT")]		
        Internal_ReadOutputData,
		[NameDisplay("SCHMTT")]		
        Schmitt,        
		[NameDisplay("T0CKIN")]		
		Timer0ClockInput,
		/// <summary>
		/// OpenDrain shows IOA5OD for the six bodies in the first list and IOB3OD for the ten in
		/// the second; the lists do not overlap.
		/// </summary>
		[NameDisplay("IOA5OD", new object[]{IcBodyTypes.FM8PB56B_1ST, IcBodyTypes.FM8PB56B_2ND, IcBodyTypes.AT8PB56B_1ST, IcBodyTypes.AT8PB56B_2ND, IcBodyTypes.AT8PE56M, IcBodyTypes.FM8PE56M})]
		[NameDisplay("IOB3OD", new object[]{IcBodyTypes.FM8PB53B_1ST, IcBodyTypes.FM8PB53B_2ND, IcBodyTypes.FM8PB53B_3RD, IcBodyTypes.FM8PE53M, IcBodyTypes.AT8PB53B, IcBodyTypes.AT8PE53M, IcBodyTypes.FM8P513CM, IcBodyTypes.AT8P513CM, IcBodyTypes.AT8PE513M, IcBodyTypes.FM8PE513M})]
		OpenDrain,
		[NameDisplay("VDD")]		
		Internal_Voltage,
		[NameDisplay("RCT")]
		RCT,
		/// <summary>
		/// These last two members carry no NameDisplay attribute.
		/// </summary>
		Internal_Oscillator_Frequency,
		Internal_Hight_IRC_Frequency,
	}
}
