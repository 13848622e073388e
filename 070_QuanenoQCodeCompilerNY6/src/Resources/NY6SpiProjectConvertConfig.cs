/*
 * SPI flash project settings: they equal only objects of this type when the base comparison also
 * holds, and they fold the type name into the base hash.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class NY6SpiProjectConvertConfig : Quaneno.QCode.Compiler.Resources.SpiFlashProjectConvertConfig
	{
		public override bool Equals (object obj)
		{
			if (!(obj is NY6SpiProjectConvertConfig)) {
				return false;
			}
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return HashCodeHelper.GetHashCode(base.GetHashCode(), "NY6SpiProjectConvertConfig");
		}
	}
}
