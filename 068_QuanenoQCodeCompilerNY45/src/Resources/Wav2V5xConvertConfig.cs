/*
 * WAV-to-V5x settings add just a marks flag, which joins the inherited factor in both equality and
 * hashing.
 */
namespace Quaneno.QCode.Compiler.NY45.Resources
{
	internal class Wav2V5xConvertConfig : AbstractWavConvertConfig
	{
		public override bool Equals(object obj)
		{
			Wav2V5xConvertConfig wav2V5xConvertConfig = obj as Wav2V5xConvertConfig;
			// Equality compares the base settings and the marks flag.
			return !(wav2V5xConvertConfig == null) && base.Equals(obj) && wav2V5xConvertConfig.EnableMarks == this.EnableMarks;
		}

		public override int GetHashCode()
		{
			// The type name's hash is mixed in next to the base hash and the flag.
			return HashCodeHelper.GetHashCode(new object[]
			{
				base.GetHashCode(),
				this.EnableMarks,
				"Wav2V5xConvertConfig".GetHashCode()
			});
		}

		public bool EnableMarks;
	}
}
