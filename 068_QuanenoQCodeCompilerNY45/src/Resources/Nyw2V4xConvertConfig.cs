/*
 * Settings for NYW-to-V4x encoding: noise filter, frame size, EQ optimizer and marks, on top of
 * the inherited split flag and factor.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Nyw2V4xConvertConfig : AbstractNywConvertConfig
	{
		public override bool Equals(object obj)
		{
			if (!(obj is Nyw2V4xConvertConfig))
			{
				return false;
			}
			Nyw2V4xConvertConfig nyw2V4xConvertConfig = obj as Nyw2V4xConvertConfig;
			// Every field listed here and both base levels, the split flag and the factor, must
			// match; the hash uses the same fields, so equal configs hash equally.
			return this.NoiseFilter == nyw2V4xConvertConfig.NoiseFilter && this.FrameSize == nyw2V4xConvertConfig.FrameSize && this.Optimizer == nyw2V4xConvertConfig.Optimizer && this.EnableMarks == nyw2V4xConvertConfig.EnableMarks && base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				this.NoiseFilter,
				this.FrameSize,
				this.Optimizer,
				this.EnableMarks,
				"Nyw2V4xConvertConfig".GetHashCode()
			});
		}

		/// <summary>
		/// Here the noise filter and frame size keep their type defaults, unlike the Wav and Telrevan
		/// V4x configs.
		/// </summary>
		public bool NoiseFilter;

		public NY4VoiceFrameSize FrameSize;

		/// <summary>
		/// Optimizer starts at Slightly, as in the other V4x configs.
		/// </summary>
		public NoiseFilterEqOptimizerType Optimizer = NoiseFilterEqOptimizerType.Slightly;

		public bool EnableMarks;
	}
}
