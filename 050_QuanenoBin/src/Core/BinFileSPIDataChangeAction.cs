/*
 * Replaces the SPI data chunk of a RIFF-based bin file with the bytes of a separate SPI file and
 * writes the result to the output path. The source is read fully into memory and its existing SPI
 * chunk is cut out, trying the encrypted ID first and then the plain one. The rest is copied to a
 * temp file, and a new SPIData_Encrypt chunk holding the SPI file's bytes is appended with its
 * body encrypted in place. The temp file is then moved over the output path, and the temp
 * directory is removed in every outcome.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class BinFileSPIDataChangeAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }
        protected string SPIBinFilePath { get; }
        protected string OutBinFilePath { get; }

        internal BinFileSPIDataChangeAction(string binFilePath, string spiBinFilePath, string outBinFilePath)
        {
            this.BinFilePath = binFilePath;
            this.SPIBinFilePath = spiBinFilePath;
            this.OutBinFilePath = outBinFilePath;
        }

        public bool Execute()
        {
            BinaryReader binRd = null;
            RiffFileWriter fileWr = null;
            string tempDirectoryPath = string.Empty;
            bool isMoving = false;

            try
            {
                var binFileResult = BinFileManager.Read(this.BinFilePath);
                // Fails without touching any file when the SPI file is missing, the bin cannot be
                // read, or the bin has the IsPastBinFileFormat option set to true; a bin without
                // that option passes.
                if (!File.Exists(this.SPIBinFilePath) || !binFileResult.IsReadOk || (binFileResult.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out Option<bool> isPastBinFileFormatOption) && isPastBinFileFormatOption.Value))
                {
                    return false;
                }

                binRd = new BinaryReader(new FileStream(this.BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] sourceBuffer = new byte[binRd.BaseStream.Length];
                binRd.Read(sourceBuffer, 0, (int)binRd.BaseStream.Length);
                binRd.Close();
                binRd = null;

                // The header is parsed from an in-memory copy, so chunk StreamPosition values
                // index straight into sourceBuffer.
                binRd = new BinaryReader(new MemoryStream(sourceBuffer));
                RiffChunkCollection chunks = RiffFileManager.ReadHeader(binRd.BaseStream).Chunks;
                RiffChunk chunk = null;
                foreach (var chunkId in new BinFileChunkId[] { BinFileChunkId.SPIData_Encrypt, BinFileChunkId.SPIData })
                {
                    if (chunks.TryGetChunk(chunkId.GetDescription(), out chunk))
                    {
                        break;
                    }
                }

                var buffer = sourceBuffer.ToList();
                if (chunk != null)
                {
                    // StreamPosition points at the chunk body, after the 8-byte RIFF header of ID
                    // and size, so the removed range starts 8 earlier and spans Length + 8; e.g. a
                    // body at 200 of length 64 removes bytes 192..263.
                    buffer.RemoveRange((int)(chunk.StreamPosition - 8), chunk.Length + 8);
                }

                tempDirectoryPath = TempFileManager.CreateTempDirectory();
                string filePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, FileType.PastBin.GetFileTypeExtension());
                fileWr = new RiffFileWriter(filePath);
                fileWr.Write(buffer.ToArray(), 0, buffer.Count);

                var data = File.ReadAllBytes(this.SPIBinFilePath);
                // WriteChunkBy returns the chunk size including its 8-byte header, so the body is
                // read back from position + 8 for length - 8 bytes, passed through Cryptor.Encrypt
                // and written over itself; e.g. a chunk at 1000 with length 520 rewrites bytes
                // 1008..1519.
                long position = fileWr.Position;
                int length = fileWr.WriteChunkBy(BinFileChunkId.SPIData_Encrypt.GetDescription(), new QuanenoRiffBytes(data));
                var buf = new BinaryReader(fileWr.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(length - 8);
                Cryptor.Encrypt(buf, null);
                fileWr.Position = position + 8;
                fileWr.Write(buf, 0, buf.Length);

                fileWr.Close();
                fileWr = null;

                binRd.Close();
                binRd = null;

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                // The flag is raised only after any old output has been deleted, so the catch
                // removes the output path only when the move itself fails.
                isMoving = true;
                File.Move(filePath, this.OutBinFilePath);

                return true;
            }
            catch
            {
                if (isMoving && File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }

                return false;
            }
            finally
            {
                if (binRd != null)
                {
                    binRd.Close();
                }

                if (fileWr != null)
                {
                    fileWr.Close();
                }

                IOUtils.SafeDeleteDirectory(tempDirectoryPath);
            }
        }
    }
}
