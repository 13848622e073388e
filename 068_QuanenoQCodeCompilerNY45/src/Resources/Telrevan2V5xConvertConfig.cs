/*
 * V5x conversion of Telrevan sources adds no settings, so it compares and hashes only the
 * inherited factor, channels and masked channel.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Telrevan2V5xConvertConfig : AbstractTelrevanConvertConfig
	{
		public override bool Equals(object obj)
		{
			return obj is Telrevan2V5xConvertConfig && base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				"Telrevan2V5xConvertConfig".GetHashCode()
			});
		}
	}
}
