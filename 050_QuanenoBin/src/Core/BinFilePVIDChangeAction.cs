/*
 * Changes the PID and VID stored in the EV data of an NY8A/NY8B bin file and writes the result to
 * the output path. Execute checks the file through BinFileManager.Read and takes the plain EV
 * bytes from it. It patches four bytes, recomputes the code checksum and re-encrypts the EV data
 * into the raw file bytes at the chunk's original offset. The info chunk is then cut out, the rest
 * written to a temp file, a new encrypted info chunk appended and the temp file moved to the
 * output path.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class BinFilePVIDChangeAction : IBinFileAction<bool>
    {
        #region Protected/Internal Property
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected ushort PID { get; }
        protected ushort VID { get; }
        #endregion

        #region Constructor
        internal BinFilePVIDChangeAction(string binFilePath, string outBinFilePath, ushort pID, ushort vID)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            PID = pID;
            VID = vID;
        }
        #endregion

        #region Public method
        public bool Execute()
        {
            BinaryReader binFileReader = null;
            RiffFileWriter writer = null;

            string tempDirectory = string.Empty;
            bool isOutputMoving = false;

            try
            {
                BinFileResult binFileResult = BinFileManager.Read(BinFilePath);
                BaseViewBinFile viewBinFile = binFileResult.BinFile as BaseViewBinFile;

                Option<bool> isPastBinFileFormat;

                // Unreadable or non-view files, the past file format, files with a write-time
                // limit and chip families other than NY8A/NY8B all return false with nothing
                // written.
                if (!binFileResult.IsReadOk ||
                    viewBinFile == null ||
                   (binFileResult.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out isPastBinFileFormat) && isPastBinFileFormat.Value) ||
                    binFileResult.BinFile.IsLimitWriteTime ||
                    new ChipFamily[] { ChipFamily.NY8A, ChipFamily.NY8B }.All(family => family != binFileResult.BinFile.Chip.ChipFamily))
                {
                    return false;
                }

                binFileReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] buffer = new byte[binFileReader.BaseStream.Length];

                binFileReader.Read(buffer, 0, (int)binFileReader.BaseStream.Length);
                binFileReader.Close();
                binFileReader = null;

                binFileReader = new BinaryReader(new MemoryStream(buffer));
                RiffChunkCollection chunks = RiffFileManager.ReadHeader(binFileReader.BaseStream).Chunks;

                long oldPos;
                RiffChunk chunk;

                // Decrypting the info chunk in place inside buffer lets it be parsed as plain
                // data; the chunk is cut out before writing, so this plain copy does not reach the
                // output.
                if (chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.Info_Encrypt), out chunk))
                {
                    oldPos = binFileReader.BaseStream.Position;
                    binFileReader.BaseStream.Position = chunk.StreamPosition;
                    byte[] encryptChunkData = new byte[chunk.Length];

                    binFileReader.Read(encryptChunkData, 0, chunk.Length);
                    Cryptor.Decrypt(encryptChunkData);

                    binFileReader.BaseStream.Position = chunk.StreamPosition;
                    binFileReader.BaseStream.Write(encryptChunkData, 0, chunk.Length);
                    binFileReader.BaseStream.Position = oldPos;
                }
                else
                {
                    chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.Info), out chunk);
                }

                BinFileInfo info = new QuanenoRiffBinFileInfo(binFileReader, chunk).BinFileInfo;

                // Only the info chunk is replaced; the EV chunk is patched in place instead of
                // being removed.
                List<RiffChunk> waitDeleteChunk = new List<RiffChunk>() { chunk };
                waitDeleteChunk.Sort();
                waitDeleteChunk.Reverse();

                RiffChunk evDataChunk;

                if (!chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.EvData_Encrypt), out evDataChunk))
                {
                    chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.EvData), out evDataChunk);
                }

                // EV and EEPROM bytes come from the parsed file, not from buffer; EEPROM is null
                // when it can't be obtained.
                byte[] evBuffer = binFileResult.BinFile.GetRawData(RawDataType.Ev).Buffer.ToArray();
                BinBufferResult binBufferResult = binFileResult.BinFile.GetRawData(RawDataType.EEPROM);
                byte[] eepromData = binBufferResult.Ok ? binBufferResult.Buffer.ToArray() : null;

                // Each ID is stored inverted (XOR 0xFFFF) in 10 bits: the low 8 in one byte, bits
                // 8–9 in the low two bits of the next, whose upper six bits the 0xFC mask keeps.
                // Example: PID 0x0123 inverts to 0xFEDC, so byte 28 becomes 0xDC and byte 29 gets
                // 0b10; higher bits are dropped.
                evBuffer[28] = (byte)((PID ^ 0xFFFF) & 0xFF);
                evBuffer[29] &= 0xFC;
                evBuffer[29] |= (byte)(((PID ^ 0xFFFF) >> 8) & 0x03);
                evBuffer[30] = (byte)((VID ^ 0xFFFF) & 0xFF);
                evBuffer[31] &= 0xFC;
                evBuffer[31] |= (byte)(((VID ^ 0xFFFF) >> 8) & 0x03);

                byte[] totalBuffer = null;

                if (eepromData != null)
                {
                    totalBuffer = new byte[evBuffer.Length + eepromData.Length];

                    Buffer.BlockCopy(evBuffer, 0, totalBuffer, 0, evBuffer.Length);
                    Buffer.BlockCopy(eepromData, 0, totalBuffer, evBuffer.Length, eepromData.Length);
                }

                // The checksum covers the patched EV followed by EEPROM when there is EEPROM,
                // otherwise EV alone, and is taken before encryption.
                info.Checksum = Factory.OptionFactory.CalculateCodeChecksum(totalBuffer ?? evBuffer, info.CodeChecksumVersion);

                // Files with EncryptVer above 1 use the version-based Encrypt, built from the
                // file's major and minor numbers; others use the plain overload.
                if (viewBinFile.QuanenoInfo.EncryptVer > 1)
                {
                    Cryptor.Encrypt(evBuffer, new Quaneno.Core.Version(viewBinFile.QuanenoInfo.Version.MajorNumber, viewBinFile.QuanenoInfo.Version.MinorNumber, 0, 0));
                }
                else
                {
                    Cryptor.Encrypt(evBuffer);
                }

                // Written back before the removal loop, while buffer still has the layout that
                // StreamPosition refers to.
                for (int i = 0; i < evBuffer.Length; i++)
                {
                    buffer[evDataChunk.StreamPosition + i] = evBuffer[i];
                }

                List<byte> bufferList = buffer.ToList();

                foreach (var deleteChunk in waitDeleteChunk)
                {
                    // The header, CHUNK_HEADER_SIZE bytes before StreamPosition, is removed
                    // together with the body.
                    bufferList.RemoveRange((int)(deleteChunk.StreamPosition - RiffFileManager.CHUNK_HEADER_SIZE), deleteChunk.Length + RiffFileManager.CHUNK_HEADER_SIZE);
                }

                tempDirectory = TempFileManager.CreateTempDirectory();

                string tempOutFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.BIN));
                writer = new RiffFileWriter(tempOutFilePath);

                // The remaining bytes go first; the info chunk is appended under the encrypted id,
                // and its body is read back, encrypted and written over itself, leaving the header
                // plain.
                writer.Write(bufferList.ToArray(), 0, bufferList.Count);
                oldPos = writer.Position;
                int chunkSize = writer.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(info));

                byte[] encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

                Cryptor.Encrypt(encryptChunkBuffer);

                writer.Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE;
                writer.Write(encryptChunkBuffer, 0, encryptChunkBuffer.Length);

                writer.Close();
                writer = null;

                binFileReader.Close();
                binFileReader = null;

                // File.Move does not overwrite, so an existing output is deleted first; when both
                // paths are equal this deletes the input, whose bytes are already in memory.
                if (File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }

                // Set right before the move, so the catch deletes the output only for a failure at
                // the move.
                isOutputMoving = true;
                File.Move(tempOutFilePath, OutBinFilePath);

                return true;
            }
            catch
            {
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

                // Runs on every exit; after an early false return tempDirectory may still be
                // empty.
                IOUtils.SafeDeleteDirectory(tempDirectory);
            }
        }
        #endregion
    }
}
