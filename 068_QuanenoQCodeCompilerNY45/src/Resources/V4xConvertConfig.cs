/*
 * Has no settings, so any two V4xConvertConfig objects are equal and share one hash.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class V4xConvertConfig : ResourceConvertConfig
	{
		public override bool Equals(object obj)
		{
			return obj is V4xConvertConfig;
		}

		public override int GetHashCode()
		{
			return "V4xConvertConfig".GetHashCode();
		}
	}
}
