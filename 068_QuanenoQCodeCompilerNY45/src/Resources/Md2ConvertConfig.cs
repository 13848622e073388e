/*
 * Carries no settings, so every Md2ConvertConfig equals every other and all share one hash.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Md2ConvertConfig : ResourceConvertConfig
	{
		public override bool Equals(object obj)
		{
			return obj is Md2ConvertConfig;
		}

		public override int GetHashCode()
		{
			return "Md2ConvertConfig".GetHashCode();
		}
	}
}
