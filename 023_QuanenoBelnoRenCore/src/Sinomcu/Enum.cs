/*
 * Lists Sinomcu chip bodies; only MC30P6030 carries a ChipInformation tag, and UNKNOWN, given no
 * value, follows MC30P6080 as 5.
 */
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Sinomcu{
	internal enum ConfigTypes 
	{
		[NameDisplay("Ic Body")]
		IcBody = 0,
		
	}
	internal enum IcBodyTypes 
	{
		[ChipInformation(FamilyType.Sinomcu, true), NameDisplay("MC30P6030")]
		MC30P6030 = 0,
		[NameDisplay("MC30P6040")]
		MC30P6040 = 1,
		[NameDisplay("MC30P6060")]
		MC30P6060 = 2,
		[NameDisplay("MC30P6070")]
		MC30P6070 = 3,
		[NameDisplay("MC30P6080")]
		MC30P6080 = 4,
		
		UNKNOWN
	}
		
}
