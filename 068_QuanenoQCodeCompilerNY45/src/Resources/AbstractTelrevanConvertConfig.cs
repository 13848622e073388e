using Quaneno.Core;
using Quaneno.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
	/// <summary>
	/// Equality covers the factor, the masked channel and the used channels.
	/// </summary>
	internal abstract class AbstractTelrevanConvertConfig : ResourceConvertConfig
	{
		public IEnumerable<int> GetUsedChannels()
		{
			return this.channels;
		}

		public override bool Equals(object obj)
		{
			AbstractTelrevanConvertConfig abstractTelrevanConvertConfig = obj as AbstractTelrevanConvertConfig;
			// The channel test checks that both lists hold the same set of channels;
			// order and duplicates are ignored.
			return !(abstractTelrevanConvertConfig == null) && abstractTelrevanConvertConfig.Factor == this.Factor && !this.channels.Except(abstractTelrevanConvertConfig.GetUsedChannels()).Any<int>() && !abstractTelrevanConvertConfig.GetUsedChannels().Except(this.channels).Any<int>() && abstractTelrevanConvertConfig.MaskedChannel == this.MaskedChannel;
		}

		public override int GetHashCode()
		{
			// The channel hash uses the distinct channels in sorted order, so equal configs
			// hash alike however their channels are listed.
			int hashCode = HashCodeHelper.GetHashCode(this.channels.Distinct<int>().OrderBy((int o) => o).Select((int o) => (object)o).ToArray<object>());
			return HashCodeHelper.GetHashCode(new object[]
			{
				hashCode,
				this.Factor,
				this.MaskedChannel,
				"AbstractTelrevanConvertConfig".GetHashCode()
			});
		}

		/// <summary>
		/// Replaces rather than adds to the channel list; -1 means no masked channel.
		/// </summary>
		public void SetChannelUsed(IEnumerable<int> channels, int maskedChannel = -1)
		{
			this.channels.Clear();
			this.channels.AddRange(channels);
			this.MaskedChannel = maskedChannel;
		}

		private List<int> channels = new List<int>();

		public int MaskedChannel;

		public VoiceEncodingFactor Factor = VoiceEncodingFactor.Quad;
	}
}
