/*
 * NYW-to-V5x settings add only a marks flag; equality needs an Nyw2V5xConvertConfig with the same
 * flag, split flag and factor, and the hash combines the same values.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Nyw2V5xConvertConfig : AbstractNywConvertConfig
	{
		public override bool Equals(object obj)
		{
			if (!(obj is Nyw2V5xConvertConfig))
			{
				return false;
			}
			Nyw2V5xConvertConfig nyw2V5xConvertConfig = obj as Nyw2V5xConvertConfig;
			return this.EnableMarks == nyw2V5xConvertConfig.EnableMarks && base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				this.EnableMarks,
				"Nyw2V5xConvertConfig".GetHashCode()
			});
		}

		public bool EnableMarks;
	}
}
