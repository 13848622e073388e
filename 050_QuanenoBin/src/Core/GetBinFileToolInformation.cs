/*
 * Reads the list of tool names recorded in a RIFF bin file. Execute loads the file into memory and
 * parses the RIFF header. It prefers the encrypted tools chunk, which it decrypts in the memory
 * buffer, and falls back to the plain tools chunk. It then parses the chunk with
 * QuanenoRiffToolInfo. A file with neither chunk returns true with an empty list, and any
 * exception returns false with an empty list.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class GetBinFileToolInformation : IBinFileAction<Tuple<bool, List<string>>>
    {
        protected string BinFilePath { get; }
        internal GetBinFileToolInformation(string binFilePath)
        {
            BinFilePath = binFilePath;
        }

        public Tuple<bool, List<string>> Execute()
        {
            BinaryReader binaryReader = null;
            List<string> quanenoTools = new List<string>();
            try
            {
                binaryReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] readBuffer = new byte[binaryReader.BaseStream.Length];
                binaryReader.Read(readBuffer, 0, (int)binaryReader.BaseStream.Length);

                binaryReader.Close();
                binaryReader = null;

                // The memory stream wraps readBuffer directly, so the decryption below overwrites
                // those bytes and leaves the file on disk untouched.
                binaryReader = new BinaryReader(new MemoryStream(readBuffer));
                RiffFileHeader riffFileHeader = RiffFileManager.ReadHeader(binaryReader.BaseStream);
                var riffChunkCollections = riffFileHeader.Chunks;
                RiffChunk info;
                if (riffChunkCollections.TryGetChunk(ChunkId.Tools_Encrypt.GetDescription(), out info))
                {
                    // The stream position is saved and restored around the in-place decryption, so
                    // it is unchanged when QuanenoRiffToolInfo reads.
                    long streamPointer = binaryReader.BaseStream.Position;
                    binaryReader.BaseStream.Position = info.StreamPosition;
                    byte[] chunkBuffer = new byte[info.Length];
                    binaryReader.Read(chunkBuffer, 0, info.Length);
                    Cryptor.Decrypt(chunkBuffer);
                    binaryReader.BaseStream.Position = info.StreamPosition;
                    binaryReader.BaseStream.Write(chunkBuffer, 0, info.Length);
                    binaryReader.BaseStream.Position = streamPointer;
                }
                else
                {
                    // If the plain chunk is also absent, info stays null and the tool list stays
                    // empty.
                    riffChunkCollections.TryGetChunk(ChunkId.Tools.GetDescription(), out info);
                }

                if (info != null)
                {
                    QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo(binaryReader, info);
                    quanenoTools = toolInfo.Tools;
                }
                binaryReader.Close();
                binaryReader = null;
                return Tuple.Create(true, quanenoTools);
            }
            catch
            {
                return Tuple.Create(false, new List<string>());
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
            }
        }
    }
}
