/*
 * Fallback feature set for chips without their own implementation: all five feature flags are off,
 * encoding stays enabled, and the ROM size unit stays "words".
 */
using System;



namespace Quaneno.VoiceEncoder.Core
{
	/// <summary>
	/// NullFunction
	/// </summary>
	internal class NullFunction : AbstractFunction
	{
		internal override Boolean ConfigureDownload
		{
			get { return false; }
		}

		internal override Boolean Demo
		{
			get { return false; }
		}

		internal override Boolean RampUpDown
		{
			get { return false; }
		}

		internal override Boolean SPIEncoder
		{
			get { return false; }
		}

		internal override Boolean ProgramRomSize
		{
			get { return false; }
		}

		internal override Boolean Encode
		{
			get { return true; }
		}
	}
}
