/*
 * Replaces a bin file's configuration: the configure bytes go into the reserved ROM area of the EV
 * data, the code checksum is recomputed, and the config, external and info chunks are swapped for
 * new encrypted ones. Execute first loads the file through BinFileManager.Read to check chip
 * family, format and reserved-area size and to get the plain EV and EEPROM data. It then reworks
 * the raw RIFF bytes, patching the EV chunk in place before any chunk is cut out. New chunks are
 * appended in the order config block info, external chunks, info, and the temp file is moved to
 * the output path.
 */
using Quaneno.Bin.Utils;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class BinFileConfigurationChangeAction : IBinFileAction<bool>
    {
        #region Protected/Internal Property
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected AbstractConfigureFile Configure { get; }
        #endregion

        #region Constructor
        internal BinFileConfigurationChangeAction(string binFilePath, string outBinFilePath, AbstractConfigureFile configure)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            Configure = configure;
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

                // Each of these returns false with no file written: an unreadable file, a non-view
                // bin file, the past file format, a chip family other than the configure's, or no
                // configure data.
                if (!binFileResult.IsReadOk ||
                    viewBinFile == null ||
                   (binFileResult.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out isPastBinFileFormat) && isPastBinFileFormat.Value) ||
                    binFileResult.BinFile.Chip.ChipFamily != Configure.ChipFamily ||
                    Configure.Data == null)
                {
                    return false;
                }

                // The NY8 path covers only NY8A/NY8B chips whose name differs from the
                // configure's. It then needs the configure's mask part number among the bodies
                // listed for the file's OTP part number, and later rewrites chip name and series
                // in the info.
                bool isNY8 = new ChipFamily[] { ChipFamily.NY8A, ChipFamily.NY8B }.Any(family => family == binFileResult.BinFile.Chip.ChipFamily) &&
                             binFileResult.BinFile.Chip.ChipName != Configure.ChipName;

                if (isNY8)
                {
                    if (BinFileUtility.NY8ChangeBodyList(binFileResult.BinFile.Chip.OtpPN).Any(body => body == Configure.MaskPartNumber))
                    {
                        isNY8 = true;
                    }
                    else
                    {
                        return false;
                    }
                }

                IMicronMaskRom maskRom = MaskRomManager.GetBody(Configure.ChipName) as IMicronMaskRom;

                // Reserved addresses count 2-byte words, so the byte capacity is twice the range.
                // Example: start 0x100 and end 0x110 give 32 bytes, so 32 bytes of data fit and 33
                // return false; a body that is not an IMicronMaskRom returns false too.
                if (maskRom == null || ((maskRom.ReservedRomEndAddress - maskRom.ReservedRomStartAddress) * 2) < Configure.Data.Length)
                {
                    return false;
                }

                binFileReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] buffer = new byte[binFileReader.BaseStream.Length];

                binFileReader.Read(buffer, 0, (int)binFileReader.BaseStream.Length);
                binFileReader.Close();
                binFileReader = null;

                binFileReader = new BinaryReader(new MemoryStream(buffer));
                RiffFileHeader binFileHeader = RiffFileManager.ReadHeader(binFileReader.BaseStream);
                RiffChunkCollection chunks = binFileHeader.Chunks;
                RiffChunk chunk = null;

                // Where stores the found chunk in the shared variable chunk and Select reads it
                // back. This pairs correctly because LINQ passes each id through Where and then
                // Select before taking the next, and ToList runs it at once.
                List<RiffChunk> waitDeleteChunk = new ChunkId[]
                            {
                                ChunkId.ConfigBlockInfo,
                                ChunkId.ConfigBlock_Encrypt,
                                ChunkId.OtherConfigBlockData,
                                ChunkId.OtherConfigBlockData_Encrypt
                            }.Where(id => chunks.TryGetChunk(EnumEx.GetDescription(id), out chunk)).Select(id => chunk).ToList();

                if (Configure.ExternalChunkList != null && Configure.ExternalChunkList.Count > 0)
                {
                    List<string> externalChunkIdList = new List<string>();

                    // Reader version limit chunks are left out of the deletion list, so any limit
                    // chunk already in the file stays.
                    foreach (var externalChunk in Configure.ExternalChunkList.Where(externalChunk => new ChunkId[]
                    {
                        ChunkId.BinFileReaderVersionLimit,
                        ChunkId.BinFileReaderVersionLimit_Encrypt,
                    }.All(id => externalChunk.GetChunkId() != id.GetDescription())))
                    {
                        externalChunkIdList.Add(externalChunk.GetChunkId());
                        // Each external id is queued with a counterpart that swaps its first
                        // character between "x" and a space and keeps characters 1 to 3: "xAB1"
                        // pairs with " AB1" and the reverse. Ids shorter than four characters
                        // throw, and Execute returns false.
                        externalChunkIdList.Add(externalChunkIdList[externalChunkIdList.Count - 1].StartsWith("x") ? $" {externalChunk.GetChunkId().Substring(1, 3)}" : $"x{externalChunk.GetChunkId().Substring(1, 3)}");
                    }

                    // Only ids present in the file add a chunk, using the same Where/Select
                    // pairing as above.
                    waitDeleteChunk.AddRange(externalChunkIdList.Where(id => chunks.TryGetChunk(id, out chunk)).Select(id => chunk));
                }

                long oldPos;

                // Decrypting the info chunk in place lets QuanenoRiffBinFileInfo read plain data;
                // the chunk itself is cut out later and written anew.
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
                // Each RemoveRange shifts every later byte forward, so chunks have to be removed
                // from the back of the buffer first; the reversed sort gives that order as long as
                // RiffChunk compares by stream position.
                waitDeleteChunk.Add(chunk);
                waitDeleteChunk.Sort();
                waitDeleteChunk.Reverse();

                RiffChunk evDataChunk;

                if (!chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.EvData_Encrypt), out evDataChunk))
                {
                    chunks.TryGetChunk(EnumEx.GetDescription(BinFileChunkId.EvData), out evDataChunk);
                }

                // EV and EEPROM bytes come from the parsed bin file rather than from buffer;
                // EEPROM is null when it can't be obtained.
                byte[] evBuffer = binFileResult.BinFile.GetRawData(RawDataType.Ev).Buffer.ToArray();
                BinBufferResult binBufferResult = binFileResult.BinFile.GetRawData(RawDataType.EEPROM);
                byte[] eepromData = binBufferResult.Ok ? binBufferResult.Buffer.ToArray() : null;

                // Configure.Data starts at byte offset ReservedRomStartAddress * 2; with start
                // 0x100 it fills bytes from 0x200 on, inside the range checked above.
                for (int i = 0; i < Configure.Data.Length; i++)
                {
                    evBuffer[i + maskRom.ReservedRomStartAddress * 2] = Configure.Data[i];
                }

                byte[] totalBuffer = null;

                if (eepromData != null)
                {
                    totalBuffer = new byte[evBuffer.Length + eepromData.Length];

                    Buffer.BlockCopy(evBuffer, 0, totalBuffer, 0, evBuffer.Length);
                    Buffer.BlockCopy(eepromData, 0, totalBuffer, evBuffer.Length, eepromData.Length);
                }

                // The checksum covers EV followed by EEPROM when there is EEPROM, otherwise EV
                // alone, and is taken on the plain bytes before encryption.
                info.Checksum = Factory.OptionFactory.CalculateCodeChecksum(totalBuffer ?? evBuffer, info.CodeChecksumVersion);

                if (isNY8)
                {
                    info.Chip = Configure.ChipName;
                    info.ChipSeries = Configure.ChipSeries;
                }

                // Files with EncryptVer above 1 use the version-based Encrypt, built from the
                // file's major and minor numbers with zeros for the rest; others use the plain
                // overload.
                if (viewBinFile.QuanenoInfo.EncryptVer > 1)
                {
                    Cryptor.Encrypt(evBuffer, new Quaneno.Core.Version(viewBinFile.QuanenoInfo.Version.MajorNumber, viewBinFile.QuanenoInfo.Version.MinorNumber, 0, 0));
                }
                else
                {
                    Cryptor.Encrypt(evBuffer);
                }

                // The encrypted EV bytes overwrite the EV chunk body at its original offset; this
                // must come before the removal loop, while buffer still has the layout that
                // StreamPosition refers to.
                for (int i = 0; i < evBuffer.Length; i++)
                {
                    buffer[evDataChunk.StreamPosition + i] = evBuffer[i];
                }

                List<byte> bufferList = buffer.ToList();

                // Each removal cuts the chunk header, CHUNK_HEADER_SIZE bytes before
                // StreamPosition, together with its body.
                foreach (var deleteChunk in waitDeleteChunk)
                {
                    bufferList.RemoveRange((int)(deleteChunk.StreamPosition - RiffFileManager.CHUNK_HEADER_SIZE), deleteChunk.Length + RiffFileManager.CHUNK_HEADER_SIZE);
                }

                tempDirectory = TempFileManager.CreateTempDirectory();

                string tempOutFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.BIN));
                writer = new RiffFileWriter(tempOutFilePath);

                // Each appended chunk follows one pattern: oldPos marks its header, WriteChunkBy
                // returns header plus body size, and the body is read back, encrypted and written
                // over itself so only the header stays plain.
                writer.Write(bufferList.ToArray(), 0, bufferList.Count);
                oldPos = writer.Position;
                int chunkSize = writer.WriteChunkBy(Configure.InternalConfigBlockInfo.GetChunkId(), Configure.InternalConfigBlockInfo);

                byte[] encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

                Cryptor.Encrypt(encryptChunkBuffer);

                writer.Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE;
                writer.Write(encryptChunkBuffer, 0, encryptChunkBuffer.Length);

                if (Configure.ExternalChunkList != null && Configure.ExternalChunkList.Count > 0)
                {
                    // Every external chunk is written here, reader version limit ones included,
                    // even though those were not removed above.
                    foreach (var externalChunk in Configure.ExternalChunkList)
                    {
                        oldPos = writer.Position;
                        chunkSize = writer.WriteChunkBy(externalChunk.GetChunkId(), externalChunk);

                        encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

                        Cryptor.Encrypt(encryptChunkBuffer);

                        writer.Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE;
                        writer.Write(encryptChunkBuffer, 0, encryptChunkBuffer.Length);
                    }
                }

                oldPos = writer.Position;
                // The info chunk is written under the encrypted id whatever variant the input had,
                // carrying the new checksum and, on the NY8 path, the new chip name and series.
                chunkSize = writer.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(info));

                encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = oldPos + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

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

                // Runs on every exit; the temp directory is created late, so after an early
                // failure tempDirectory may still be empty.
                IOUtils.SafeDeleteDirectory(tempDirectory);
            }
        }
        #endregion
    }
}
