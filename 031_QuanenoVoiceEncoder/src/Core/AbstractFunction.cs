/*
 * Defines the feature flags for one chip: subclasses answer five yes/no feature questions. The ROM
 * size unit defaults to "words" and encoding defaults to enabled.
 */
using System;



namespace Quaneno.VoiceEncoder.Core
{
	/// <summary>
	/// AbstractFunction
	/// </summary>
	internal abstract class AbstractFunction
	{
		internal abstract Boolean ConfigureDownload { get; }

		internal abstract Boolean Demo { get; }

		internal abstract Boolean RampUpDown { get; }

		internal abstract Boolean SPIEncoder { get; }

		internal abstract Boolean ProgramRomSize { get; }

		internal virtual String TotalRomSizeUnit
		{
			get { return "words"; }
		}

		internal virtual Boolean Encode
		{
			get { return true; }
		}
	}
}
