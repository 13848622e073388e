/*
 * Voice encoding settings for wave conversion, made of a factor, a noise filter that is on by
 * default, and an optimizer value. Two configs are equal when all three match, and the hash
 * combines them with the type-name hash.
 */
using Quaneno.Core;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class Wav2V6xConvertConfig : ResourceConvertConfig
	{
		/// <summary>
		/// A combined flags value; Equals compares the whole combination, not the single flags.
		/// </summary>
		public VoiceEncodingFactor Factor = VoiceEncodingFactor.S16kHz|VoiceEncodingFactor.Voice;

		public bool NoiseFilter = true;
		public int Optimizer;

		public override bool Equals (object obj)
		{
			var sb = obj as Wav2V6xConvertConfig;
			if (sb == null) {
				return false;
			}
			if (sb.Factor != this.Factor) {
				return false;
			}
			if (sb.NoiseFilter != NoiseFilter) {
				return false;
			}
			if (sb.Optimizer != Optimizer) {
				return false;
			}
			return true;
		}

		public override int GetHashCode ()
		{
			return HashCodeHelper.GetHashCode(Factor, NoiseFilter, Optimizer, "Wav2V6xConvertConfig".GetHashCode());
		}
	}
}
