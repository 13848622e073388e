/*
 * Option sets for the Feeling configuration, each member labelled with a NameDisplay attribute.
 * Every value is set explicitly, so a number cast to one of these enums maps to the same member
 * whatever the declaration order. The startup-time set combines entries from the timing list, and
 * the frequency set expands the oscillator list.
 */
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Feeling{
	internal enum PmodTypes 
	{
		[NameDisplay("Non-power saving")]
		NonPS = 0,
		[NameDisplay("Power saving")]
		PS = 1,
		
	}
	/// <summary>
	/// Members come in enable/disable pairs per pin: even values enable, odd values disable, and
	/// value / 2 picks the pin, e.g. Disabled_IOB3 = 3 gives 3 / 2 = 1, the IOB3/RSTB pair.
	/// </summary>
	internal enum OpenDrainTypes 
	{
		[NameDisplay("Enabled IOA5 open-drain output")]
		Enabled_IOA5 = 0,
		[NameDisplay("Disabled IOA5 open-drain output")]
		Disabled_IOA5 = 1,
		[NameDisplay("Enabled IOB3/RSTB open-drain output")]
		Enabled_IOB3 = 2,
		[NameDisplay("Disabled IOB3/RSTB open-drain output")]
		Disabled_IOB3 = 3,
		
	}
	internal enum SchmittTypes 
	{
		[NameDisplay("With Schmitt-tigger")]
		WST = 0,
		[NameDisplay("Without Schmitt-tigger")]
		WOST = 1,
		
	}
	internal enum VoltageTypes 
	{
		[NameDisplay("High")]
		High = 0,
		[NameDisplay("Low")]
		Low = 1,
		
	}
	internal enum RstbinTypes 
	{
		[NameDisplay("IOB3")]
		IOB3 = 0,
		[NameDisplay("IOA5")]
		IOA5 = 1,
		[NameDisplay("RSTB")]
		RSTB = 2,
		
	}
	internal enum OscoutTypes 
	{
		[NameDisplay("OSCO")]
		OSCO = 0,
		[NameDisplay("IOA6")]
		IOA6 = 1,
		[NameDisplay("IOB4")]
		IOB4 = 2,
		[NameDisplay("NO OSCO")]
		NO_OSCO = 3,
		
	}
	internal enum T0ClockInTypes 
	{
		[NameDisplay("T0CKI")]
		T0CKI = 0,
		[NameDisplay("Both T0CKI & IOA4")]
		T0CKI_IOA4 = 1,
		
	}
	internal enum OscillatorClockType 
	{
		[NameDisplay("4M Hz")]
		Hz_4M = 0,
		[NameDisplay("8M Hz")]
		Hz_8M = 1,
		[NameDisplay("1M Hz")]
		Hz_1M = 2,
		[NameDisplay("445K Hz")]
		Hz_445K = 3,
		
	}
	internal enum TimeType 
	{
		[NameDisplay("18mS")]
		S_18M = 0,
		[NameDisplay("4.5mS")]
		S_4_5M = 1,
		[NameDisplay("228mS")]
		S_288M = 2,
		[NameDisplay("72mS")]
		S_72M = 3,
		[NameDisplay("140uS")]
		S_140U = 4,
		
	}
	/// <summary>
	/// Zero means Enabled here, so a default-initialised SwitchType field reads as Enabled.
	/// </summary>
	internal enum SwitchType 
	{
		[NameDisplay("Enabled")]
		Enabled = 0,
		[NameDisplay("Disabled")]
		Disabled = 1,
		
	}
	/// <summary>
	/// Values 0 to 3 keep PWRT equal to WDT, and 4 to 7 repeat the same WDT times in the same order
	/// with PWRT at 140uS, so Unequal_S_4_5M = 5 matches Equal_S_4_5M = 5 - 4 = 1.
	/// </summary>
	internal enum StartupTimeTimeType 
	{
		[NameDisplay("PWRT=WDT=18mS")]
		Equal_S_18M = 0,
		[NameDisplay("PWRT=WDT=4.5mS")]
		Equal_S_4_5M = 1,
		[NameDisplay("PWRT=WDT=228mS")]
		Equal_S_288M = 2,
		[NameDisplay("PWRT=WDT=72mS")]
		Equal_S_72M = 3,
		[NameDisplay("PWRT=140uS, WDT=18mS")]
		Unequal_S_18M = 4,
		[NameDisplay("PWRT=140uS, WDT=4.5mS")]
		Unequal_S_4_5M = 5,
		[NameDisplay("PWRT=140uS, WDT=228mS")]
		Unequal_S_228M = 6,
		[NameDisplay("PWRT=140uS, WDT=72mS")]
		Unequal_S_72M = 7,
		
	}
	internal enum InstructionClockType 
	{
		[NameDisplay("4 oscillator periods")]
		T4 = 0,
		[NameDisplay("2 oscillator periods")]
		T2 = 1,
		[NameDisplay("8 oscillator periods")]
		T8 = 2,
		
	}
	internal enum OscillatorType 
	{
		[NameDisplay("ERC")]
		ERC = 0,
		[NameDisplay("HF")]
		HF = 1,
		[NameDisplay("XT")]
		XT = 2,
		[NameDisplay("LF")]
		LF = 3,
		[NameDisplay("IRC")]
		IRC = 4,
		[NameDisplay("ERIC")]
		ERIC = 5,
		
	}
	/// <summary>
	/// The single IRC entry of OscillatorType becomes four entries in OscillatorClockType order, so
	/// each IRC value is 4 plus that clock value (8M: 4 + 1 = 5), and ERIC moves from 5 to 8.
	/// </summary>
	internal enum OscillatorFrequencyType 
	{
		[NameDisplay("ERC")]
		ERC = 0,
		[NameDisplay("HF")]
		HF = 1,
		[NameDisplay("XT")]
		XT = 2,
		[NameDisplay("LF")]
		LF = 3,
		[NameDisplay("IRC 4M")]
		IRC_Hz_4M = 4,
		[NameDisplay("IRC 8M")]
		IRC_Hz_8M = 5,
		[NameDisplay("IRC 1M")]
		IRC_Hz_1M = 6,
		[NameDisplay("IRC 455K")]
		IRC_Hz_455K = 7,
		[NameDisplay("ERIC")]
		ERIC = 8,
		
	}
	internal enum ProtectType 
	{
		[NameDisplay("NO")]
		NO = 0,
		[NameDisplay("YES")]
		YES = 1,
		
	}
	/// <summary>
	/// Zero is Disabled, 1 is the sleep-controlled 2.0V level, and 2 to 11 list fixed levels rising
	/// from 1.8V to 3.6V.
	/// </summary>
	internal enum LvdtTypes 
	{
		[NameDisplay("Disabled")]
		Disabled = 0,
		[NameDisplay("2.0V, controlled by Sleep")]
		V_20_Sleep = 1,
		[NameDisplay("1.8V")]
		V_18 = 2,
		[NameDisplay("1.9V")]
		V_19 = 3,
		[NameDisplay("2.0V")]
		V_20 = 4,
		[NameDisplay("2.2V")]
		V_22 = 5,
		[NameDisplay("2.3V")]
		V_23 = 6,
		[NameDisplay("2.4V")]
		V_24 = 7,
		[NameDisplay("2.6V")]
		V_26 = 8,
		[NameDisplay("2.8V")]
		V_28 = 9,
		[NameDisplay("3.0V")]
		V_30 = 10,
		[NameDisplay("3.6V")]
		V_36 = 11,
		
	}
	internal enum ReadOutputDataType 
	{
		[NameDisplay("From registers")]
		Register = 0,
		[NameDisplay("Form pins")]
		IoPort = 1,
		
	}
		
}
