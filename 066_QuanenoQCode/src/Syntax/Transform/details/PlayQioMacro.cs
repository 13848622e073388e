/*
 * Holds one play macro request, made up of voice index, channel and S-mode flag, with a debugger
 * label showing voice and channel.
 */
using System.Diagnostics;

namespace Quaneno.QCode.Syntax.Transform.details
{
	[DebuggerDisplay("PlayQioMacro V{VoiceIndex} ch{Channel}")]
	internal class PlayQioMacro
	{
		public int Channel;
		public bool SMode;
		public int VoiceIndex;

		public PlayQioMacro(int voiceIndex, int channel, bool sMode)
		{
			VoiceIndex = voiceIndex;
			this.Channel = channel;
			SMode = sMode;
		}
	}
}
