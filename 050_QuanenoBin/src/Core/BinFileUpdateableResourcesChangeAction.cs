/*
 * Rebuilds the embedded-flash image of an NX7 bin file, placing new user-defined resource data at
 * the bin's EmbeddedFlashUserDefinedDataStartAddress, and writes a new bin with refreshed info,
 * transfer-info and image chunks. Execute checks the inputs and checks the new image size against
 * the chip's OTP body. It then assembles the image from the existing Ev raw data up to the start
 * address plus the resource bytes, and recomputes the info checksum over that plaintext image
 * before encrypting it. The old info, Ev data and transfer-info chunks are cut from an in-memory
 * copy of the source. The rest goes to a temp file, three new chunks are appended, and the file is
 * moved to the output path.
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
    internal class BinFileUpdateableResourcesChangeAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected byte[] UpdateableResourceData { get; }
        /// <summary>
        /// Serialized as its own chunk in the output; Execute sets its UserDefinedDataStartAddress,
        /// so the caller's object is changed.
        /// </summary>
        protected QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo EmbeddedFlashUserDefinedDataTransferInformation { get; }

        internal BinFileUpdateableResourcesChangeAction(string binFilePath, string outBinFilePath, byte[] updateableResourceData, QuanenoRiffEmbeddedFlashUserDefinedDataTransferInfo embeddedFlashUserDefinedDataTransferInformation)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath = outBinFilePath;
            this.UpdateableResourceData = updateableResourceData;
            this.EmbeddedFlashUserDefinedDataTransferInformation = embeddedFlashUserDefinedDataTransferInformation;
        }

        public bool Execute()
        {
            string tempDirectoryPath = string.Empty;
            BinaryReader binRd = null;
            RiffFileWriter fileWr = null;
            bool outBinFileReplaced = false;

            var binFileResult = BinFileManager.Read(this.BinFilePath);
            // Any of these returns false before a file is opened: unreadable or
            // non-BaseViewBinFile input, missing resource data or transfer info, a chip family
            // other than NX7, or no start-address option.
            if (!(binFileResult.BinFile is BaseViewBinFile binFile) || !binFileResult.IsReadOk || this.UpdateableResourceData == null || this.EmbeddedFlashUserDefinedDataTransferInformation == null || binFile == null || binFileResult.BinFile.Chip.ChipFamily != ChipFamily.NX7 || !binFile.TryGetOption(OptionItem.EmbeddedFlashUserDefinedDataStartAddress, out Option<uint> embeddedFlashUserDefinedDataStartAddressOption))
            {
                return false;
            }

            Otp body = OtpManager.GetBody(binFileResult.BinFile.Chip.ChipName);
            // The image size is the start address plus the resource length, e.g. start 0x8000
            // (32768) with 4096 resource bytes gives 36864, which must not exceed the body's NVR
            // plus ROM size.
            long imageLength = embeddedFlashUserDefinedDataStartAddressOption.Value + this.UpdateableResourceData.Length;
            if (body == null || body.NvrSizeInByte + body.RomSizeInByte < imageLength)
            {
                return false;
            }

            var embeddedFlashBinBufferResult = binFileResult.BinFile.GetRawData(RawDataType.Ev);
            if (!embeddedFlashBinBufferResult.Ok)
            {
                return false;
            }

            try
            {
                var newEmbeddedFlashAppBin = new byte[imageLength];
                // Only the bytes of the current Ev image below the start address are kept, and the
                // resource data replaces everything after them; an Ev buffer shorter than the
                // start address makes BlockCopy throw, and the catch turns that into false.
                Buffer.BlockCopy(embeddedFlashBinBufferResult.Buffer.ToArray(), 0, newEmbeddedFlashAppBin, 0, (int)embeddedFlashUserDefinedDataStartAddressOption.Value);
                Buffer.BlockCopy(this.UpdateableResourceData, 0, newEmbeddedFlashAppBin, (int)embeddedFlashUserDefinedDataStartAddressOption.Value, this.UpdateableResourceData.Length);

                this.EmbeddedFlashUserDefinedDataTransferInformation.UserDefinedDataStartAddress = embeddedFlashUserDefinedDataStartAddressOption.Value;

                binRd = new BinaryReader(new FileStream(this.BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] sourceBuffer = new byte[binRd.BaseStream.Length];
                binRd.Read(sourceBuffer, 0, (int)binRd.BaseStream.Length);
                binRd.Close();
                binRd = null;

                // A MemoryStream over sourceBuffer writes through to that array, so the decryption
                // below changes sourceBuffer itself; the info chunk is removed before the buffer
                // is copied out, so the decrypted info does not reach the output.
                binRd = new BinaryReader(new MemoryStream(sourceBuffer));
                RiffFileHeader fileHeader = RiffFileManager.ReadHeader(binRd.BaseStream);
                RiffChunkCollection chunks = fileHeader.Chunks;
                List<RiffChunk> removeChunk = new List<RiffChunk>();

                if (chunks.TryGetChunk(BinFileChunkId.Info_Encrypt.GetDescription(), out RiffChunk binFileInfoChunk))
                {
                    long readPosition = binRd.BaseStream.Position;
                    // The encrypted info body is decrypted in place so QuanenoRiffBinFileInfo can
                    // parse it, and the stream position is restored afterwards.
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
                // Where and Select run lazily per element, so each Select sees the chunk found by
                // the TryGetChunk just before it; when both encrypted and plain forms exist, both
                // are removed.
                removeChunk.AddRange(new BinFileChunkId[] { BinFileChunkId.EvData_Encrypt, BinFileChunkId.EvData }.Where(chunkId => chunks.TryGetChunk(chunkId.GetDescription(), out evDataChunk)).Select(chunkId => evDataChunk));
                RiffChunk embeddedFlashUserDefinedDataTransferInformationChunk = null;
                removeChunk.AddRange(new ChunkId[] { ChunkId.EmbeddedFlashUserDefinedDataTransferInfo_Encrypt, ChunkId.EmbeddedFlashUserDefinedDataTransferInfo }.Where(chunkId => chunks.TryGetChunk(chunkId.GetDescription(), out embeddedFlashUserDefinedDataTransferInformationChunk)).Select(chunkId => embeddedFlashUserDefinedDataTransferInformationChunk));
                // Removing a range shifts every later byte, so each StreamPosition stays valid
                // only while no chunk in front of it has been removed; the sort and reverse set
                // the removal order for the loop below.
                removeChunk.Sort();
                removeChunk.Reverse();
                // The checksum is taken over the plaintext image, before the encryption that
                // follows.
                binFileInfo.Checksum = OptionFactory.CalculateCodeChecksum(newEmbeddedFlashAppBin, binFileInfo.CodeChecksumVersion);

                // Encrypt versions above 1 pass the bin's major and minor version to
                // Cryptor.Encrypt; any other version passes null.
                if (binFile.QuanenoInfo.EncryptVer > 1)
                {
                    Cryptor.Encrypt(newEmbeddedFlashAppBin, new Quaneno.Core.Version(binFile.QuanenoInfo.Version.MajorNumber, binFile.QuanenoInfo.Version.MinorNumber, 0, 0));
                }
                else
                {
                    Cryptor.Encrypt(newEmbeddedFlashAppBin, null);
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

                // WriteChunkBy returns the chunk size with its 8-byte header, so each body is read
                // back from position + 8 for length - 8 bytes, encrypted and written over itself;
                // the transfer-info chunk uses whatever ID the object reports.
                long position = fileWr.Position;
                int length = fileWr.WriteChunkBy(this.EmbeddedFlashUserDefinedDataTransferInformation.GetChunkId(), this.EmbeddedFlashUserDefinedDataTransferInformation);
                var buf = new BinaryReader(fileWr.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(length - 8);
                Cryptor.Encrypt(buf, null);
                fileWr.Position = position + 8;
                fileWr.Write(buf, 0, buf.Length);
                position = fileWr.Position;
                length = fileWr.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(binFileInfo));
                buf = new BinaryReader(fileWr.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(length - 8);
                Cryptor.Encrypt(buf, null);
                fileWr.Position = position + 8;
                fileWr.Write(buf, 0, buf.Length);
                // The image was already encrypted above, so this chunk is written without the
                // read-back step.
                fileWr.WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), new QuanenoRiffBytes(newEmbeddedFlashAppBin));

                fileWr.Close();
                fileWr = null;

                binRd.Close();
                binRd = null;

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                // Set only after the old output is gone, so the catch deletes the output path only
                // when the move itself fails.
                outBinFileReplaced = true;
                File.Move(filePath, this.OutBinFilePath);
            }
            catch
            {
                if (outBinFileReplaced && File.Exists(this.OutBinFilePath))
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

            // Reached only when the try block completes, since the catch returns false.
            return true;
        }
    }
}
