/*
 * Declares one operation over an IMaskRom and PropertyMap, returning bool with an error string by
 * reference.
 */
using Quaneno.Core;

namespace Asm.Api.Bingen
{
	internal interface IBinGen
	{
		bool Execute(IMaskRom mask, PropertyMap map, ref string lastError);
	}
}
