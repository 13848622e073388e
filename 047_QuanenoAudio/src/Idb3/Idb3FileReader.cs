/*
 * Reads an idb3 RIFF container. On initialisation it takes the file information from the plain or
 * encrypted info chunk, then reads the raw bytes of the plain or encrypted data chunk. A missing
 * data chunk raises a FormatException.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.Audio.Idb3
{
	class Idb3FileReader : QuanenoRiffFileReader
	{
		internal Idb3FileInfo FileInfo { get; private set; }

        internal byte[] Data { get; private set; }

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno idb3 file format."); 

		public Idb3FileReader(string fileName) : base(fileName)
		{
		}

		public Idb3FileReader(Stream inStream, bool releaseStream = true)
			: base(inStream, releaseStream)
		{
		}

		protected override void Init()
		{
			// When both the plain and the encrypted chunk exist, the encrypted one is read last
			// and its result is kept.
			var infoIds = new ChunkId[] { ChunkId.Info, ChunkId.Info_Encrypt };
			foreach (var infoId in infoIds)
			{
				if (Chunks.TryGetChunk(infoId.GetDescription(), out var chunk))
				{
					FileInfo = new QuanenoRiffIdb3FileInfo(BinaryReader, chunk).FileInfo;
				}
			}

            if (Info == null) { throw ErrorMessageException; }

			var dataIds = new ChunkId[] { ChunkId.Data, ChunkId.Data_Encrypt };
			foreach (var dataId in dataIds)
			{
				if (Chunks.TryGetChunk(dataId.GetDescription(), out var chunk))
				{
					Data = GetChunkData(chunk);
				}
			}

			if (Data == null) { throw ErrorMessageException; }
		}
	}
}
