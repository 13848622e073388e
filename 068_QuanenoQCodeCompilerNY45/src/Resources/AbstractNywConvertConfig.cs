/*
 * Adds a split flag to the WAV encoding settings for NYW sources; equality and hashing cover the
 * flag and the inherited factor, so the two stay consistent.
 */
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class AbstractNywConvertConfig : AbstractWavConvertConfig
	{
		public bool EnableSplit;

		public override bool Equals(object obj)
		{
			AbstractNywConvertConfig abstractNywConvertConfig = obj as AbstractNywConvertConfig;
			return !(abstractNywConvertConfig == null) && abstractNywConvertConfig.EnableSplit == this.EnableSplit && base.Equals(abstractNywConvertConfig);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				this.EnableSplit,
				"AbstractNywConvertConfig".GetHashCode()
			});
		}
	}
}
