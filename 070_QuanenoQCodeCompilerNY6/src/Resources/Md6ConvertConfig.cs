/*
 * Conversion settings for Md6 sources with two flags. Two configs are equal when both flags match,
 * and the hash mixes a type-name hash, both flags and a constant, so equal configs hash alike.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class Md6ConvertConfig : ResourceConvertConfig
	{
		public bool OnSpi;
		public bool OKON;

		public override bool Equals (object obj)
		{
			if (!(obj is Md6ConvertConfig)) {
				return false;
			}
			var conf = obj as Md6ConvertConfig;
			return this.OnSpi == conf.OnSpi && this.OKON == conf.OKON;
		}

		public override int GetHashCode ()
		{
			return HashCodeHelper.GetHashCode("Md6ConvertConfig".GetHashCode(), OnSpi, OKON, 103319);
		}
	}
}
