/*
 * Base settings for WAV-sourced encoding: only the encoding factor, which defaults to Quad, takes
 * part in equality and hashing, and subclasses chain to these methods to add their own fields.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class AbstractWavConvertConfig : ResourceConvertConfig
	{
		public override bool Equals(object obj)
		{
			AbstractWavConvertConfig abstractWavConvertConfig = obj as AbstractWavConvertConfig;
			return !(abstractWavConvertConfig == null) && abstractWavConvertConfig.Factor == this.Factor;
		}

		public override int GetHashCode()
		{
			return HashCodeHelper.GetHashCode(new object[]
			{
				this.Factor,
				"AbstractWavConvertConfig".GetHashCode()
			});
		}

		public VoiceEncodingFactor Factor = VoiceEncodingFactor.Quad;
	}
}
