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
			// The channel test only checks that this list has no channel missing from the other,
			// so [1] equals [1,2] one way but not the other; order and duplicates are ignored.
			return !(abstractTelrevanConvertConfig == null) && abstractTelrevanConvertConfig.Factor == this.Factor && !this.channels.Except(abstractTelrevanConvertConfig.GetUsedChannels()).Any<int>() && abstractTelrevanConvertConfig.MaskedChannel == this.MaskedChannel;
		}

		public override int GetHashCode()
		{
			// The channel hash follows list order, so equal configs whose channels are listed
			// differently can hash differently.
			int hashCode = HashCodeHelper.GetHashCode(this.channels.Select((int o) => (object)o).ToArray<object>());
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
