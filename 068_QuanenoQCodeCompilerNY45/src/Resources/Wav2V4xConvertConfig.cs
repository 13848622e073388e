/*
 * WAV-to-V4x settings default to noise filtering on, Composite frames and the Slightly optimizer,
 * with marks off.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Wav2V4xConvertConfig : AbstractWavConvertConfig
	{
		public override bool Equals(object obj)
		{
			Wav2V4xConvertConfig wav2V4xConvertConfig = obj as Wav2V4xConvertConfig;
			// All four fields here and the inherited factor must match; the hash combines the same
			// values, so equal configs hash equally.
			return !(wav2V4xConvertConfig == null) && wav2V4xConvertConfig.NoiseFilter == this.NoiseFilter && wav2V4xConvertConfig.FrameSize == this.FrameSize && wav2V4xConvertConfig.Optimizer == this.Optimizer && wav2V4xConvertConfig.EnableMarks == this.EnableMarks && base.Equals(obj);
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
				"Wav2V4xConvertConfig".GetHashCode()
			});
		}

		public bool NoiseFilter = true;

		public NY4VoiceFrameSize FrameSize = NY4VoiceFrameSize.Composite;

		public NoiseFilterEqOptimizerType Optimizer = NoiseFilterEqOptimizerType.Slightly;

		/// <summary>
		/// Marks default to off, as the field has no initializer.
		/// </summary>
		public bool EnableMarks;
	}
}
