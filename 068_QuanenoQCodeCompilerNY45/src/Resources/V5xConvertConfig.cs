/*
 * Has no settings, so any two V5xConvertConfig objects are equal and share one hash.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class V5xConvertConfig : ResourceConvertConfig
	{
		public override bool Equals(object obj)
		{
			return obj is V5xConvertConfig;
		}

		public override int GetHashCode()
		{
			return "V5xConvertConfig".GetHashCode();
		}
	}
}
