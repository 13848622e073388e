/*
 * Lists the single MiconDesign chip body; UNKNOWN has no value, so it takes 1.
 */
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.MiconDesign{
	internal enum ConfigTypes 
	{
		[NameDisplay("Ic Body")]
		IcBody = 0,
		
	}
	internal enum IcBodyTypes 
	{
		[ChipInformation(FamilyType.MiconDesign, true), NameDisplay("MDT10P509")]
		MDT10P509 = 0,
		
		UNKNOWN
	}
		
}
