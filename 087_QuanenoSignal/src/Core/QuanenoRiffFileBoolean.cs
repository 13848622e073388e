namespace Quaneno.Signal.Core
{
	using System;
	using System.IO;
	using Quaneno.Core;

	/// <summary>
	/// Reads a boolean chunk as a 32-bit value at the chunk's position, nonzero meaning true, then
	/// marks the chunk ended.
	/// </summary>
	internal class QuanenoRiffFileBoolean : IRiffFormatSerializable
	{
		internal QuanenoRiffFileBoolean(BinaryReader reader, RiffChunk chunk)
		{
			reader.BaseStream.Position = chunk.StreamPosition;
			this.Boolean = reader.ReadUInt32() != 0;
			chunk.EndChunk = true;
		}

		internal bool Boolean { get; private set; }

		public long Serialize(RiffFileWriter writer)
		{
			return 0;
		}
	}
}
