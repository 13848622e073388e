/*
 * Merges a set of tool names into the tool list stored in a RIFF-based bin file and writes the
 * result to the output path. Execute loads the whole input into memory. It first runs the same
 * merge on the embedded SPI data through a temp file and two BinFileManager calls, then reloads
 * the bytes. It then reads the existing tool chunk, decrypting it in place when the encrypted
 * variant is present. If every requested tool is already listed, the input file is copied as is;
 * otherwise the old tool chunk is cut out and a new encrypted one is appended.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class AnnexationToolInformationAction : IBinFileAction<bool>
    {
        #region Protected/Internal Property
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected string[] Tools { get; }
        #endregion

        #region Constructor
        /// <summary>
        /// Tools may be empty, or null when a null array is passed; Execute then returns false
        /// without touching any file.
        /// </summary>
        internal AnnexationToolInformationAction(string binFilePath, string outBinFilePath, params string[] tools)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            Tools = tools;
        }
        #endregion

        #region Public method
        public bool Execute()
        {
            // With nothing to merge there is no output to produce, so OutBinFilePath is left as it
            // is.
            if (Tools == null || Tools.Length < 1)
            {
                return false;
            }

            BinaryReader binFileReader = null;
            RiffFileWriter writer = null;

            string tempDirectory = string.Empty;
            bool isOutputMoving = false;

            try
            {
                binFileReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                // The file is read in one go and its FileStream closed before BinFileManager later
                // opens the same path; from here on the bytes are worked on in memory.
                byte[] buffer = new byte[binFileReader.BaseStream.Length];

                binFileReader.Read(buffer, 0, (int)binFileReader.BaseStream.Length);
                binFileReader.Close();
                binFileReader = null;

                tempDirectory = TempFileManager.CreateTempDirectory();

                QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo();

                // A MemoryStream built on an existing array writes straight into that array, so
                // the in-place decryption below also changes buffer.
                binFileReader = new BinaryReader(new MemoryStream(buffer));
                RiffChunkCollection chunks = RiffFileManager.ReadHeader(binFileReader.BaseStream).Chunks;

                RiffChunk toolChunk;

                if (chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.SPIData_Encrypt), out toolChunk))
                {
                    // The encrypted SPI chunk is decrypted and written back over its own bytes, so
                    // toolChunk can then be read like the plain chunk; the stream position is
                    // restored afterwards.
                    long oldPos = binFileReader.BaseStream.Position;
                    binFileReader.BaseStream.Position = toolChunk.StreamPosition;
                    byte[] encryptChunkData = new byte[toolChunk.Length];

                    binFileReader.Read(encryptChunkData, 0, toolChunk.Length);
                    Cryptor.Decrypt(encryptChunkData);
                    binFileReader.BaseStream.Position = toolChunk.StreamPosition;
                    binFileReader.BaseStream.Write(encryptChunkData, 0, toolChunk.Length);
                    binFileReader.BaseStream.Position = oldPos;
                }
                else
                {
                    // If neither SPI chunk exists, toolChunk stays null and the nested merge is
                    // skipped.
                    chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.SPIData), out toolChunk);
                }

                if (toolChunk != null)
                {
                    // The embedded SPI data is saved as a temp .bin file, and the same tool merge
                    // is run on it with that temp file as both input and output.
                    string tempFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.BIN));
                    byte[] spiData = new QuanenoRiffBytes(binFileReader, toolChunk).Bytes;
                    File.WriteAllBytes(tempFilePath, spiData);

                    if (!BinFileManager.AnnexationToolInformation(tempFilePath, tempFilePath, Tools))
                    {
                        return false;
                    }

                    spiData = File.ReadAllBytes(tempFilePath);

                    // BinFileSPIDataChange rebuilds the outer file with the updated SPI data into
                    // the same temp path, which then replaces buffer and chunks, so the tool chunk
                    // below is looked up in that new layout.
                    if (!BinFileManager.BinFileSPIDataChange(BinFilePath, tempFilePath, tempFilePath))
                    {
                        return false;
                    }

                    binFileReader = new BinaryReader(new FileStream(tempFilePath, FileMode.Open, FileAccess.Read));
                    buffer = new byte[binFileReader.BaseStream.Length];

                    binFileReader.Read(buffer, 0, (int)binFileReader.BaseStream.Length);
                    binFileReader.Close();
                    binFileReader = null;

                    binFileReader = new BinaryReader(new MemoryStream(buffer));
                    chunks = RiffFileManager.ReadHeader(binFileReader.BaseStream).Chunks;
                }

                // Same decrypt-in-place step as for the SPI chunk: afterwards toolChunk points at
                // plain tool data inside buffer, whichever variant was found.
                if (chunks.TryGetChunk(EnumEx.GetDescription(ChunkId.Tools_Encrypt), out toolChunk))
                {
                    long oldPos = binFileReader.BaseStream.Position;
                    binFileReader.BaseStream.Position = toolChunk.StreamPosition;
                    byte[] encryptChunkData = new byte[toolChunk.Length];

                    binFileReader.Read(encryptChunkData, 0, toolChunk.Length);

                    Cryptor.Decrypt(encryptChunkData);
                    binFileReader.BaseStream.Position = toolChunk.StreamPosition;
                    binFileReader.BaseStream.Write(encryptChunkData, 0, toolChunk.Length);
                    binFileReader.BaseStream.Position = oldPos;
                }
                else
                {
                    chunks.TryGetChunk(EnumEx.GetDescription(ChunkId.Tools), out toolChunk);
                }

                // With no tool chunk, toolInfo stays the empty instance created earlier, so every
                // requested tool counts as missing.
                if (toolChunk != null)
                {
                    toolInfo = new QuanenoRiffToolInfo(binFileReader, toolChunk);
                }

                // Example: with stored tools {A, B}, a request for {B} takes this branch, while
                // {B, C} adds only C, so the list becomes {A, B, C} with no duplicates.
                if (Tools.All(tool => toolInfo.Tools.Contains(tool)))
                {
                    binFileReader.Close();
                    binFileReader = null;

                    // When input and output are the same path nothing is written; otherwise the
                    // input file is copied over any existing output.
                    if (BinFilePath != OutBinFilePath)
                    {
                        if (File.Exists(OutBinFilePath))
                        {
                            File.Delete(OutBinFilePath);
                        }

                        File.Copy(BinFilePath, OutBinFilePath, true);
                    }

                    return true;
                }
                else
                {
                    foreach (var tool in Tools)
                    {
                        if (!toolInfo.Tools.Contains(tool))
                        {
                            toolInfo.Tools.Add(tool);
                        }
                    }
                }

                // The old tool chunk is cut out so the file keeps a single one; StreamPosition
                // marks the start of the chunk body, so its header begins CHUNK_HEADER_SIZE bytes
                // earlier and both go together.
                List<byte> bufferList = buffer.ToList();

                if (toolChunk != null)
                {
                    bufferList.RemoveRange((int)(toolChunk.StreamPosition - RiffFileManager.CHUNK_HEADER_SIZE), toolChunk.Length + RiffFileManager.CHUNK_HEADER_SIZE);
                }

                string tempOutFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.BIN));
                writer = new RiffFileWriter(tempOutFilePath);

                // The remaining bytes are written first, so position marks where the new chunk's
                // header starts.
                writer.Write(bufferList.ToArray(), 0, bufferList.Count);
                long position = writer.Position;
                int chunkSize = writer.WriteChunkBy(toolInfo.GetChunkId(), toolInfo);

                // WriteChunkBy returns header plus body size, so only the body, which starts
                // CHUNK_HEADER_SIZE bytes after position, is read back, encrypted and written over
                // itself, leaving the header plain.
                byte[] encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = position + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

                Cryptor.Encrypt(encryptChunkBuffer);

                writer.Position = position + RiffFileManager.CHUNK_HEADER_SIZE;
                writer.Write(encryptChunkBuffer, 0, encryptChunkBuffer.Length);

                writer.Close();
                writer = null;

                binFileReader.Close();
                binFileReader = null;

                // File.Move does not replace an existing target, so any old output is deleted
                // first.
                if (File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }

                isOutputMoving = true;
                File.Move(tempOutFilePath, OutBinFilePath);

                return true;
            }
            catch
            {
                // Any exception returns false; only a failed move removes the output file, so an
                // untouched output or the input file itself is kept.
                if (isOutputMoving && File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }

                return false;
            }
            finally
            {
                if (binFileReader != null)
                {
                    binFileReader.Close();
                }

                if (writer != null)
                {
                    writer.Close();
                }

                // Runs on every exit, so temp files left by the early false returns are removed
                // too.
                IOUtils.SafeDeleteDirectory(tempDirectory);
            }
        }
        #endregion
    }
}
