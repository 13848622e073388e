/*
 * Rewrites an NY8B or NY8B_QFN48 bin file so that the last 32 bytes of its EV data become the
 * caller's configuration bytes, then saves the result to the output path. The file is first
 * checked through BinFileManager.Read, then its raw bytes are copied into memory, and all edits
 * happen on that copy. The EV block is patched, its checksum is recomputed and it is re-encrypted
 * in place. The old info chunk is cut out and a freshly encrypted one is appended at the end. The
 * result is built in a temp file and moved over the output path, and any rejection or exception
 * yields false.
 */
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY8BinFileConfigurationChangeAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected byte[] ConfigurationDatas { get; }

        internal NY8BinFileConfigurationChangeAction(string binFilePath, string outBinFilePath, byte[] configurationDatas)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath = outBinFilePath;
            this.ConfigurationDatas = configurationDatas;
        }

        public bool Execute()
        {
            string tempTarget = string.Empty;
            // Only a configuration of exactly 32 bytes is accepted, because it replaces exactly
            // the last 32 EV bytes.
            if (this.ConfigurationDatas == null || this.ConfigurationDatas.Length != 32)
            {
                return false;
            }
            BinaryReader fileStream = null;
            RiffFileWriter fileWriter = null;
            bool isOutputMoving = false;
            try
            {
                BinFileResult readResult = BinFileManager.Read(this.BinFilePath);
                BaseViewBinFile viewBinFile = readResult.BinFile as BaseViewBinFile;
                // The file is rejected unless it reads cleanly as a BaseViewBinFile with an empty
                // FileId and a chip family of NY8B or NY8B_QFN48, and has no write-count limit.
                if (!readResult.IsReadOk || viewBinFile == null || !string.IsNullOrEmpty(readResult.BinFile.FileId) || new[] { ChipFamily.NY8B, ChipFamily.NY8B_QFN48 }.All(family => family != readResult.BinFile.Chip.ChipFamily) || readResult.BinFile.IsLimitWriteTime)
                {
                    return false;
                }

                // The whole file is loaded into datas and the file handle is closed at once, so
                // every later change touches only the in-memory copy.
                fileStream = new BinaryReader(new FileStream(this.BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] datas = new byte[fileStream.BaseStream.Length];
                fileStream.Read(datas, 0, (int)fileStream.BaseStream.Length);
                fileStream.Close();
                fileStream = null;

                // A MemoryStream built over datas writes back into that same array, so the
                // in-place decrypt below changes datas directly.
                fileStream = new BinaryReader(new MemoryStream(datas));
                RiffChunkCollection chunks = RiffFileManager.ReadHeader(fileStream.BaseStream).Chunks;
                if (chunks.TryGetChunk(BinFileChunkId.Info_Encrypt.GetDescription(), out RiffChunk infoChunk))
                {
                    long position = fileStream.BaseStream.Position;
                    // The encrypted info chunk body is decrypted in place so that
                    // QuanenoRiffBinFileInfo can parse it. The stream position is restored
                    // afterwards.
                    fileStream.BaseStream.Position = infoChunk.StreamPosition;
                    byte[] buffer = new byte[infoChunk.Length];
                    fileStream.Read(buffer, 0, infoChunk.Length);
                    Cryptor.Decrypt(buffer);
                    fileStream.BaseStream.Position = infoChunk.StreamPosition;
                    fileStream.BaseStream.Write(buffer, 0, infoChunk.Length);
                    fileStream.BaseStream.Position = position;
                }
                else
                {
                    // This falls back to a plain info chunk. If neither chunk exists, infoChunk
                    // stays null, the later removal step throws, and the catch returns false.
                    chunks.TryGetChunk(BinFileChunkId.Info.GetDescription(), out infoChunk);
                }
                BinFileInfo binFileInfo = new QuanenoRiffBinFileInfo(fileStream, infoChunk).BinFileInfo;

                if (!chunks.TryGetChunk(BinFileChunkId.EvData_Encrypt.GetDescription(), out RiffChunk evChunk))
                {
                    chunks.TryGetChunk(BinFileChunkId.EvData.GetDescription(), out evChunk);
                }
                byte[] ev = readResult.BinFile.GetRawData(RawDataType.Ev).Buffer.ToArray();
                if (ev.Length < 32)
                {
                    return false;
                }
                BinBufferResult eepromData = readResult.BinFile.GetRawData(RawDataType.EEPROM);
                byte[] eepromBuffer = eepromData.Ok ? eepromData.Buffer.ToArray() : null;
                // The tail of ev is overwritten from ConfigurationDatas. For example, with
                // ev.Length 100, ev[68] through ev[99] take ConfigurationDatas[0] through
                // ConfigurationDatas[31].
                for (int index = ev.Length - 32; index < ev.Length; index++)
                {
                    ev[index] = this.ConfigurationDatas[index - ev.Length + 32];
                }
                byte[] sumData = null;
                // When EEPROM data exists, the checksum covers EV followed by EEPROM in one
                // buffer. Otherwise it covers EV alone.
                if (eepromBuffer != null)
                {
                    sumData = new byte[ev.Length + eepromBuffer.Length];
                    Buffer.BlockCopy(ev, 0, sumData, 0, ev.Length);
                    Buffer.BlockCopy(eepromBuffer, 0, sumData, ev.Length, eepromBuffer.Length);
                }
                binFileInfo.Checksum = OptionFactory.CalculateCodeChecksum(sumData ?? ev, binFileInfo.CodeChecksumVersion);
                // When EncryptVer is above 1, encryption is keyed with the file's major and minor
                // version numbers, and the other two version parts are zero.
                if (viewBinFile.QuanenoInfo.EncryptVer > 1)
                {
                    Cryptor.Encrypt(ev, new Quaneno.Core.Version(((ProductVersion)viewBinFile.QuanenoInfo.Version).MajorNumber, ((ProductVersion)viewBinFile.QuanenoInfo.Version).MinorNumber, 0, 0));
                }
                else
                {
                    Cryptor.Encrypt(ev);
                }
                // The encrypted EV is written over the EV chunk's bytes before the info chunk is
                // removed. Removing it first would shift the data and make evChunk.StreamPosition
                // stale.
                for (int index = 0; index < ev.Length; index++)
                {
                    datas[evChunk.StreamPosition + index] = ev[index];
                }

                var saveDatas = datas.ToList();
                // The 8 bytes before the chunk body (its id and size) are removed together with
                // the body. For example, a chunk at position 200 with length 40 removes bytes 192
                // through 239.
                saveDatas.RemoveRange((int)(infoChunk.StreamPosition - 8L), infoChunk.Length + 8);
                tempTarget = TempFileManager.CreateTempDirectory();
                string outFile = TempFileManager.RequestDirectoryTempFilePath(tempTarget, default(FileType).GetFileTypeExtension());
                fileWriter = new RiffFileWriter(outFile);
                fileWriter.Write(saveDatas.ToArray(), 0, saveDatas.Count);
                // A new info chunk is appended at the end. Then its body, which is the chunk
                // length minus the 8-byte header, is read back, encrypted and written over the
                // plain body.
                fileWriter.Position = fileWriter.BaseStream.Length;
                long startPosition = fileWriter.Position;
                int chunkLength = fileWriter.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(binFileInfo));
                BinaryReader reader = new BinaryReader(fileWriter.BaseStream);
                reader.BaseStream.Position = startPosition + 8L;
                byte[] needEncryptData = reader.ReadBytes(chunkLength - 8);
                Cryptor.Encrypt(needEncryptData);
                fileWriter.Position = startPosition + 8L;
                fileWriter.Write(needEncryptData, 0, needEncryptData.Length);
                fileWriter.Close();
                fileWriter = null;
                fileStream.Close();
                fileStream = null;
                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                // The flag is set just before the move, so the catch deletes the output only if
                // the move itself was reached.
                isOutputMoving = true;
                File.Move(outFile, this.OutBinFilePath);
                return true;
            }
            catch
            {
                // A failed move deletes the output file it left behind.
                if (isOutputMoving && File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
                return false;
            }
            finally
            {
                fileStream?.Close();
                fileWriter?.Close();
                IOUtils.SafeDeleteDirectory(tempTarget);
            }
        }
    }
}
