/*
 * Lists the selectable chip bodies with their display names and ChipInformation family tags.
 * Values 0 to 7 carry FamilyType.Microchip with true, while HC18E010A and HC18P020 carry
 * FamilyType.Holychip with false. UNKNOWN has no explicit value, so it takes the next number after
 * HC18P020, which is 10.
 */
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Microchip{
	internal enum ConfigTypes 
	{
		[NameDisplay("Ic Body")]
		IcBody = 0,
		
	}
	internal enum IcBodyTypes 
	{
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16F54")]
		PIC16F54 = 0,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16C54")]
		PIC16C54 = 1,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16C55")]
		PIC16C55 = 2,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16C56")]
		PIC16C56 = 3,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16F57")]
		PIC16F57 = 4,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC16C57")]
		PIC16C57 = 5,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC12F508")]
		PIC12F508 = 6,
		[ChipInformation(FamilyType.Microchip, true), NameDisplay("PIC12F509")]
		PIC12F509 = 7,
		[ChipInformation(FamilyType.Holychip, false), NameDisplay("HC18E010A")]
		HC18E010A = 8,
		[ChipInformation(FamilyType.Holychip, false), NameDisplay("HC18P020")]
		HC18P020 = 9,
		
		UNKNOWN
	}
		
}
