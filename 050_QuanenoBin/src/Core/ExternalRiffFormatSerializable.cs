/*
 * Base for chunk payloads that serialize themselves and report their chunk identifier as the
 * GetDescription text of the subclass's ChunkId.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	public abstract class ExternalRiffFormatSerializable : IExternalRiffSerializable, IRiffFormatSerializable
	{
		internal abstract ChunkId ChunkId { get; }

		public abstract long Serialize(RiffFileWriter writer);

		public string GetChunkId()
		{
			return ChunkId.GetDescription();
		}
	}
}
