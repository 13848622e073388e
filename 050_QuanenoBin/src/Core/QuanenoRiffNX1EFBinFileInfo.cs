/*
 * A variant of absQuanenoRiffNyasmBinFileInfo that adds no chunk data: its Load reads nothing, and
 * its Write writes nothing and reports zero bytes.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class QuanenoRiffNX1EFBinFileInfo : absQuanenoRiffNyasmBinFileInfo
	{
		internal QuanenoRiffNX1EFBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo) { }

		internal QuanenoRiffNX1EFBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk) { }

		protected override void Load(BinaryReader reader, RiffChunk infoChunk) { }
		
		protected override long Write(RiffFileWriter writer) { return 0; }
	}
}
