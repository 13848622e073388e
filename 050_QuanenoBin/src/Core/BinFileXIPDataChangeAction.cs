/*
 * Replaces the XIP portion of an NX1001A bin's SPI image and writes a bin whose info and Ev data
 * chunks are rebuilt from the result. Execute checks chip family, series and format, then lets
 * NX1SPIFunction.XIPDataChange build a new SPI image from the current SPI raw data. It zeroes one
 * word near the end of that image and recomputes the info checksum over it before encrypting it.
 * The old info and Ev data chunks are cut from an in-memory copy of the source and the rest goes
 * to a temp file. An encrypted info chunk and an EvData_Encrypt chunk holding the new image are
 * appended, and the temp file replaces the output.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class BinFileXIPDataChangeAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected byte[] XIPData { get; }
        /// <summary>
        /// Padding and IgnoreMaxFlashSize are handed unchanged to XIPDataChange; IgnoreMaxFlashSize
        /// defaults to true.
        /// </summary>
        protected uint Padding { get; }
        protected bool IgnoreMaxFlashSize { get; }

        internal BinFileXIPDataChangeAction(string binFilePath, string outBinFilePath, byte[] xipData, uint padding, bool ignoreMaxFlashSize = true)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath = outBinFilePath;
            this.XIPData = xipData;
            this.Padding = padding;
            this.IgnoreMaxFlashSize = ignoreMaxFlashSize;
        }

        public bool Execute()
        {
            string tempDirectoryPath = string.Empty;
            bool outFileWritten = false;
            BinaryReader binRd = null;
            RiffFileWriter fileWr = null;

            var binFileResult = BinFileManager.Read(this.BinFilePath);
            // Requires a readable BaseViewBinFile of family NX1 and series NX1001A whose
            // IsPastBinFileFormat option exists and is false; a bin lacking that option is
            // rejected, as is null XIP data.
            if (!(binFileResult.BinFile is BaseViewBinFile binFile) || !binFileResult.IsReadOk || this.XIPData == null || binFile == null || binFileResult.BinFile.Chip.ChipFamily != ChipFamily.NX1 || binFileResult.BinFile.Chip.ChipSeries != ChipSeries.NX1001A || !binFileResult.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out Option<bool> isPastBinFileFormatOption) || isPastBinFileFormatOption.Value)
            {
                return false;
            }

            var spiBinBufferResult = binFileResult.BinFile.GetRawData(RawDataType.SPI);
            if (!spiBinBufferResult.Ok)
            {
                return false;
            }

            try
            {
                var newSpiBin = NX1SPIFunction.XIPDataChange(spiBinBufferResult.Buffer.ToArray(), this.XIPData, this.Padding, this.IgnoreMaxFlashSize);
                // Zeroes the four bytes that start 16 from the end of the new image, e.g. bytes
                // 4080..4083 of a 4096-byte image; this runs before the checksum, so the checksum
                // covers the zeroed bytes.
                Buffer.BlockCopy(BitConverter.GetBytes(0u), 0, newSpiBin, newSpiBin.Length - 16, 4);

                binRd = new BinaryReader(new FileStream(this.BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] sourceBuffer = new byte[binRd.BaseStream.Length];
                binRd.Read(sourceBuffer, 0, (int)binRd.BaseStream.Length);
                binRd.Close();
                binRd = null;

                // A MemoryStream over sourceBuffer writes through to that array, so the decrypted
                // info lands in sourceBuffer; the info chunk is among the removed ranges and is
                // not copied to the output.
                binRd = new BinaryReader(new MemoryStream(sourceBuffer));
                RiffFileHeader fileHeader = RiffFileManager.ReadHeader(binRd.BaseStream);
                RiffChunkCollection chunks = fileHeader.Chunks;
                List<RiffChunk> removeChunk = new List<RiffChunk>();

                if (chunks.TryGetChunk(BinFileChunkId.Info_Encrypt.GetDescription(), out RiffChunk binFileInfoChunk))
                {
                    long readPosition = binRd.BaseStream.Position;
                    binRd.BaseStream.Position = binFileInfoChunk.StreamPosition;
                    byte[] infoBuffer = new byte[binFileInfoChunk.Length];
                    binRd.Read(infoBuffer, 0, binFileInfoChunk.Length);
                    Cryptor.Decrypt(infoBuffer, null);
                    binRd.BaseStream.Position = binFileInfoChunk.StreamPosition;
                    binRd.BaseStream.Write(infoBuffer, 0, binFileInfoChunk.Length);
                    binRd.BaseStream.Position = readPosition;
                }
                else
                {
                    chunks.TryGetChunk(BinFileChunkId.Info.GetDescription(), out binFileInfoChunk);
                }
                BinFileInfo binFileInfo = new QuanenoRiffBinFileInfo(binRd, binFileInfoChunk).BinFileInfo;
                removeChunk.Add(binFileInfoChunk);

                RiffChunk evDataChunk = null;
                // Where and Select run lazily, so each Select returns the chunk that the preceding
                // TryGetChunk just found; both encrypted and plain Ev chunks are removed when both
                // exist.
                removeChunk.AddRange(new BinFileChunkId[] { BinFileChunkId.EvData_Encrypt, BinFileChunkId.EvData }.Where(chunkId => chunks.TryGetChunk(chunkId.GetDescription(), out evDataChunk)).Select(chunkId => evDataChunk));
                // Removals shift later bytes, so positions stay valid only while no chunk before
                // them has been removed; the sort and reverse set the removal order used below.
                removeChunk.Sort();
                removeChunk.Reverse();
                // The checksum covers the new SPI image in plaintext, before it is encrypted.
                binFileInfo.Checksum = OptionFactory.CalculateCodeChecksum(newSpiBin, binFileInfo.CodeChecksumVersion);

                // Encrypt versions above 1 pass the major and minor version to Cryptor.Encrypt;
                // any other version passes null.
                if (binFile.QuanenoInfo.EncryptVer > 1)
                {
                    Cryptor.Encrypt(newSpiBin, new Quaneno.Core.Version(binFile.QuanenoInfo.Version.MajorNumber, binFile.QuanenoInfo.Version.MinorNumber, 0, 0));
                }
                else
                {
                    Cryptor.Encrypt(newSpiBin, null);
                }

                var buffer = sourceBuffer.ToList();
                foreach (var chunk in removeChunk)
                {
                    buffer.RemoveRange((int)(chunk.StreamPosition - 8), chunk.Length + 8);
                }

                tempDirectoryPath = TempFileManager.CreateTempDirectory();
                string filePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, FileType.PastBin.GetFileTypeExtension());
                fileWr = new RiffFileWriter(filePath);
                fileWr.Write(buffer.ToArray(), 0, buffer.Count);

                long position = fileWr.Position;
                // The returned length includes the 8-byte header, so the body spans position + 8
                // for length - 8 bytes; e.g. written at 2048 with length 136, bytes 2056..2183 are
                // encrypted and rewritten.
                int length = fileWr.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(binFileInfo));
                var buf = new BinaryReader(fileWr.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(length - 8);
                Cryptor.Encrypt(buf, null);
                fileWr.Position = position + 8;
                fileWr.Write(buf, 0, buf.Length);
                // The new SPI image goes into the Ev data chunk already encrypted, so no read-back
                // is needed.
                fileWr.WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), new QuanenoRiffBytes(newSpiBin));

                fileWr.Close();
                fileWr = null;

                binRd.Close();
                binRd = null;

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                // Raised after the old output is deleted, so only a failed move makes the catch
                // delete the output path.
                outFileWritten = true;
                File.Move(filePath, this.OutBinFilePath);
            }
            catch
            {
                if (outFileWritten && File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }

                return false;
            }
            finally
            {
                if (fileWr != null)
                {
                    fileWr.Close();
                }

                if (binRd != null)
                {
                    binRd.Close();
                }

                IOUtils.SafeDeleteDirectory(tempDirectoryPath);
            }

            return true;
        }
    }
}
