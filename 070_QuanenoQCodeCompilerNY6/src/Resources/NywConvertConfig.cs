/*
 * Adds an EnableSplit flag to the wave-to-V6x settings. Equality needs a matching flag and then
 * the base comparison of Factor, NoiseFilter and Optimizer, and the hash folds in the flag and the
 * type name.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	class NywConvertConfig : Wav2V6xConvertConfig
	{
		public bool EnableSplit;

		public override bool Equals (object obj)
		{
			NywConvertConfig other = obj as NywConvertConfig;
			if (other == null) {
				return false;
			}
			if (this.EnableSplit != other.EnableSplit) {
				return false;
			}
			return base.Equals (obj);
		}

		public override int GetHashCode ()
		{
			return HashCodeHelper.GetHashCode(base.GetHashCode(), EnableSplit, "NywConvertConfig".GetHashCode());
		}
	}
}
