/*
 * Telrevan-to-V4x settings default to Composite frames, noise filtering on and the Slightly
 * optimizer.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Telrevan2V4xConvertConfig : AbstractTelrevanConvertConfig
	{
		public override bool Equals(object obj)
		{
			if (!(obj is Telrevan2V4xConvertConfig))
			{
				return false;
			}
			Telrevan2V4xConvertConfig telrevan2V4xConvertConfig = obj as Telrevan2V4xConvertConfig;
			// Besides these three fields, the base comparison requires the same factor, masked
			// channel and set of used channels.
			return this.FrameSize == telrevan2V4xConvertConfig.FrameSize && this.NoiseFilter == telrevan2V4xConvertConfig.NoiseFilter && this.Optimizer == telrevan2V4xConvertConfig.Optimizer && base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Here the type name string itself is combined, not its hash code.
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				this.FrameSize,
				this.NoiseFilter,
				this.Optimizer,
				"Telrevan2V4xConvertConfig"
			});
		}

		public NY4VoiceFrameSize FrameSize = NY4VoiceFrameSize.Composite;

		public bool NoiseFilter = true;

		public NoiseFilterEqOptimizerType Optimizer = NoiseFilterEqOptimizerType.Slightly;
	}
}
