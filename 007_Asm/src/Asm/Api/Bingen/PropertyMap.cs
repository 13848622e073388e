using System.Collections.Generic;

namespace Asm.Api.Bingen
{
	/// <summary>
	/// Named settings handed to a binary generator, by property name.
	/// </summary>
	internal class PropertyMap : Dictionary<string, string>
	{
	}
}
