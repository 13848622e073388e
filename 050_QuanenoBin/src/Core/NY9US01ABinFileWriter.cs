/*
 * Writes an "xqri" chunk built from the file's remote info. It then copies every chunk of the
 * file's source RIFF stream except the info, event-data, "nfmt" and "xqri" chunks. The source
 * stream's position is saved first and restored once the copy finishes.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.Bin.Core
{
    internal class NY9US01ABinFileWriter : BinFileWriter
    {
        internal NY9US01ABinFileWriter(Stream outStream, BaseBinFile binFile) : base(outStream, binFile) { }

        protected override void TryWrite()
        {
            // Any other bin-file type makes this step write nothing at all.
            if (!(BinFile is NY9US01ABinFile ny9US01ABinFile))
            {
                return;
            }

            WriteChunkBy("xqri", new QuanenoRiffQRemoteBinFileInfo(ny9US01ABinFile.QRemoteBinFileInfo));

            if (ny9US01ABinFile.Stream == null)
            {
                return;
            }

            var currentPosition = ny9US01ABinFile.Stream.Position;
            var chunkIds = new string[] { BinFileChunkId.Info.GetDescription(), BinFileChunkId.Info_Encrypt.GetDescription(), BinFileChunkId.EvData.GetDescription(), BinFileChunkId.EvData_Encrypt.GetDescription(), "nfmt", "xqri" };

            // The source is copied into a private MemoryStream because disposing the BinaryReader
            // below also disposes its stream; reading the copy keeps the caller's stream open.
            using (var memoryStream = new MemoryStream())
            {
                ny9US01ABinFile.Stream.Position = 0;
                ny9US01ABinFile.Stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                var chunks = RiffFileManager.ReadHeader(memoryStream).Chunks;

                memoryStream.Position = 0;
                using (var reader = new BinaryReader(memoryStream))
                {
                    foreach (var chunk in chunks)
                    {
                        // The skipped ids include the "xqri" chunk written above, so it is never
                        // emitted twice. Each kept chunk is rewritten as a four-byte ASCII id, a
                        // 32-bit length and its data.
                        if (!chunkIds.Any(id => id == chunk.IdentifierAsString))
                        {
                            reader.BaseStream.Position = chunk.StreamPosition;

                            var chunkData = reader.ReadBytes(chunk.Length);
                            Write(Encoding.ASCII.GetBytes(chunk.IdentifierAsString), 0, 4);
                            WriteValue32(chunkData.Length);
                            WriteStream(new MemoryStream(chunkData));
                        }
                    }

                }
            }

            ny9US01ABinFile.Stream.Position = currentPosition;
        }
    }
}
