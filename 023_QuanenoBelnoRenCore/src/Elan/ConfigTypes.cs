/*
 * Configuration items of the Elan family, labelled by NameDisplay and matched by ParsKey keys;
 * either attribute may add an array of IcBodyTypes, and one member may carry several attributes of
 * one kind. Members such as IcBody, InstructionClock and WDT carry no chip list at all. ParsKey
 * string arrays gather alternate spellings of one key, such as "Target Power" and "Target_Power"
 * or "ENWDT", "WATCHDOG" and "ENWDTB".
 */
using System;
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
	internal enum ConfigTypes
	{
		[NameDisplay("Ic Body"), ParsKey(new string[]{"MICRO", "MCU"})]
		IcBody,
		/// <summary>
		/// This list includes EM78P156N_1ST but not EM78P156N_2ND, although the two share a display
		/// name.
		/// </summary>
		[NameDisplay("Target Power", new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78156E, 
			IcBodyTypes.EM78156EL, IcBodyTypes.EM78P156K, IcBodyTypes.EM78P156E, IcBodyTypes.EM78P156EL, IcBodyTypes.EM78P156N_1ST, 
			IcBodyTypes.EM78P447S, IcBodyTypes.EM78P447N, IcBodyTypes.EM78P173N}), ParsKey(new string[]{"Target Power", "Target_Power"})]
		Target_Power,
		/// <summary>
		/// RCOUT has no NameDisplay and two ParsKey attributes with the same chip list, one keyed
		/// by "RCOUT" alone and one by three spellings.
		/// </summary>
		[ParsKey("RCOUT", new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N}), 
			ParsKey(new string[]{"RCOUT","RC OUT","RC_OUT"}, new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		RCOUT,
		/// <summary>
		/// Sut0 through Osc3 give NameDisplay a list holding only UNKNOWN, while their ParsKey
		/// lists name real bodies; SUT0/WDTPS0 and SUT1/WDTPS1 each map to one member.
		/// </summary>
		[NameDisplay("SUT0", new object[]{IcBodyTypes.UNKNOWN}), ParsKey(new string[]{"SUT0", "WDTPS0"}, new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Sut0,
		[NameDisplay("SUT1", new object[]{IcBodyTypes.UNKNOWN}), ParsKey(new string[]{"SUT1", "WDTPS1"}, new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Sut1,
		[NameDisplay("OSC0", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("OSC0", new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Osc0,
		[NameDisplay("OSC1", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("OSC1", new object[]{IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Osc1, 
		/// <summary>
		/// Osc2 leaves EM78P153A out of its list, and Osc3 lists only EM78P173N.
		/// </summary>
		[NameDisplay("OSC2", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("OSC2", new object[]{IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Osc2, 
        [NameDisplay("OSC2", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("OSC3", new object[]{IcBodyTypes.EM78P173N})]
        Osc3, 
		/// <summary>
		/// Oscillator passes NameDisplay an empty array rather than omitting it; its ParsKey list
		/// covers the EM78P156, EM78156 and EM78P447 bodies, both EM78P156N variants included.
		/// </summary>
		[NameDisplay("Oscillator", new object[]{}), 
			ParsKey(new string[]{"OSC", "OSCILLATOR"}, new object[]
            {
                IcBodyTypes.EM78156E, IcBodyTypes.EM78156EL, IcBodyTypes.EM78P156E, IcBodyTypes.EM78P156EL, IcBodyTypes.EM78P156K,  
				IcBodyTypes.EM78P156N_1ST, IcBodyTypes.EM78P156N_2ND, IcBodyTypes.EM78P447N, IcBodyTypes.EM78P447S, 
            })]
		Oscillator,
		[NameDisplay("IRC Frequency", new object[]{IcBodyTypes.EM78P173N})]
		IRC_Frequency,
		[NameDisplay("Inst Clock Output", new object[]{IcBodyTypes.EM78P173N})]
		Inst_Clock_Output,
		[NameDisplay("Clock"), ParsKey(new string[]{"CLKS", "CLOCK"})]
		InstructionClock,
		[NameDisplay("Watchdog"), ParsKey(new string[]{"ENWDT", "WATCHDOG", "ENWDTB"})]
		WDT,
		[NameDisplay("ResetEnable", new object[]{IcBodyTypes.EM78P153, IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N}), 
			ParsKey(new string[]{"RESETEN", "RESETENABLE"}, new object[]{IcBodyTypes.EM78P153, IcBodyTypes.EM78P153A, IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		Reset,
		[NameDisplay("SetUp Time", new object[]{IcBodyTypes.EM78P153B, IcBodyTypes.EM78P153K, IcBodyTypes.EM78P153S, IcBodyTypes.EM78P173N})]
		StartupTime,
		/// <summary>
		/// Rcm0 and Rcm1 follow the Sut0 pattern: an UNKNOWN-only NameDisplay list and a ParsKey
		/// list of just EM78P173N.
		/// </summary>
		[NameDisplay("OSC0", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("RCM0", new object[]{IcBodyTypes.EM78P173N})]
		Rcm0,
		[NameDisplay("OSC0", new object[]{IcBodyTypes.UNKNOWN}), ParsKey("RCM1", new object[]{IcBodyTypes.EM78P173N})]
        Rcm1, 
		/// <summary>
		/// Cycle limits its NameDisplay to EM78P156K and EM78P156N_1ST but gives ParsKey no chip
		/// list.
		/// </summary>
		[NameDisplay("Cycle", new object[]{IcBodyTypes.EM78P156K, IcBodyTypes.EM78P156N_1ST}), ParsKey("CYCLE")]
		Cycle,
		[NameDisplay("Type", new object[]{IcBodyTypes.EM78P447N, IcBodyTypes.EM78P447S}), ParsKey("TYPE", new object[]{IcBodyTypes.EM78P447N, IcBodyTypes.EM78P447S})]
		Type,
		/// <summary>
		/// Either "Frequency" or "HLF" matches this key, for EM78P447N and EM78P447S only.
		/// </summary>
		[NameDisplay("Frequency", new object[]{IcBodyTypes.EM78P447N, IcBodyTypes.EM78P447S}), ParsKey(new string[]{"Frequency", "HLF"}, new object[]{IcBodyTypes.EM78P447N, IcBodyTypes.EM78P447S})]
		Frequency
    }
}
