/*
 * Makes a limited-write-count copy of a bin file at a second path and reports success as a bool.
 * Execute reads and checks the source through BinFileManager and rejects unsuitable files. An
 * old-format file outside chip family 224 is wrapped whole into a LimitWriteTimeBinFile. For other
 * files, the RIFF data is rewritten: the info chunk is removed, then an encrypted limit chunk and
 * an encrypted info chunk marked Limit are appended. Any exception deletes the partial output and
 * returns false.
 */
namespace Quaneno.Bin.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// 限制燒錄次數的 BinFile 轉換 Action
    /// </summary>
    internal class LimitWriteTimeBinFileConvertAction : IBinFileAction<bool>
    {
        /// <summary>
        /// 取得 BinFile 的路徑
        /// </summary>
        protected string BinFilePath { get; }

        /// <summary>
        ///  取得限制燒錄次數的 BinFile 路徑
        /// </summary>
        protected string LimitWriteTimeBinFilePath { get; }

        /// <summary>
        /// 取得 FileID
        /// </summary>
        protected string FileID { get; }

        /// <summary>
        /// 取得 Agent
        /// </summary>
        protected string Agent { get; }

        /// <summary>
        /// 初始化 LimitWriteTimeBinFileConvertAction 類別的新執行個體。
        /// </summary>
        internal LimitWriteTimeBinFileConvertAction(
            string binFilePath,
            string limitWriteTimeBinFilePath,
            string fileID,
            string agent)
        {
            this.BinFilePath = binFilePath;
            this.LimitWriteTimeBinFilePath = limitWriteTimeBinFilePath;
            this.FileID = fileID;
            this.Agent = agent;
        }

        /// <summary>
        /// Both handles start null so the finally block closes only what was opened.
        /// </summary>
        public bool Execute()
        {
            BinaryReader binaryReader = null;
            RiffFileWriter riffFileWriter = null;
            try
            {
                BinFileResult result = BinFileManager.Read(this.BinFilePath);
                Option<bool> option;
                // Rejects the file if the read failed, it is not a BaseViewBinFile, it is outside
                // family 224 and lacks OTP support, it is in family 224 with the past-format
                // option missing or true, or it already carries a FileId.
                if (!result.IsReadOk
                    || !(result.BinFile is BaseViewBinFile)
                    || ((int)result.BinFile.Chip.ChipFamily != 224 && !result.BinFile.IsSupportOtp)
                    || ((int)result.BinFile.Chip.ChipFamily == 224
                        && (!result.BinFile.TryGetOption<bool>(OptionItem.IsPastBinFileFormat, out option) || option.Value))
                    || !string.IsNullOrEmpty(result.BinFile.FileId))
                {
                    return false;
                }

                // Deletes any existing output first, so a stale file at that path is not left
                // looking like a new result.
                if (File.Exists(this.LimitWriteTimeBinFilePath))
                {
                    File.Delete(this.LimitWriteTimeBinFilePath);
                }

                // Reads the whole source into memory; the length is cast to int, so the file must
                // fit in an int-sized array.
                binaryReader = new BinaryReader(new FileStream(this.BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] bufferData = new byte[binaryReader.BaseStream.Length];
                binaryReader.Read(bufferData, 0, (int)binaryReader.BaseStream.Length);

                // Limit metadata recorded in the output: the source checksum and size, the
                // caller's agent and file ID, and both paths.
                BinFileLimitInfo limitInfo = new BinFileLimitInfo
                                                 {
                                                     Checksum = result.BinFile.Checksum,
                                                     FileSize = (int)result.BinFile.FileSize,
                                                     Agent = this.Agent,
                                                     FileId = this.FileID,
                                                     FilePath = this.BinFilePath,
                                                     NewFilePath = this.LimitWriteTimeBinFilePath
                                                 };

                Option<bool> isOld;
                // Past-format files outside family 224 skip the chunk rewrite, and their raw bytes
                // become EvData in a new limit file.
                if ((int)result.BinFile.Chip.ChipFamily != 224 && result.BinFile.TryGetOption<bool>(OptionItem.IsPastBinFileFormat, out isOld) && isOld.Value)
                {
                    // 驗證和計算
                    uint checksum = bufferData.Aggregate(0u, (current, data) => current + data);
                    // The checksum is the byte sum masked to 24 bits, as six uppercase hex digits:
                    // a sum of 0x1234567 gives "234567". Overflow of the uint does not change the
                    // low 24 bits.
                    BinFileInfo info = new BinFileInfo
                                           {
                                               Checksum = string.Format("{0:X6}", checksum & 0xFFFFFF),
                                               Chip = result.BinFile.Chip.ChipName,
                                               ChipSeries = result.BinFile.Chip.ChipSeries,
                                               Client = result.BinFile.Client,
                                               Limit = true,
                                               License = false
                                           };
                    LimitWriteTimeBinFile newBinFile = new LimitWriteTimeBinFile(info) { EvData = bufferData, LimitInfo = limitInfo };
                    // The finally block still closes the file reader on this early return.
                    new LimitWriteTimeBinFileWriter(this.LimitWriteTimeBinFilePath, newBinFile).Close();
                    return true;
                }

                // Closes the file reader and reads from a MemoryStream over bufferData, so the
                // decryption write below changes only the in-memory copy, never the source file.
                binaryReader.Close();
                binaryReader = new BinaryReader(new MemoryStream(bufferData));
                RiffChunkCollection chunks = RiffFileManager.ReadHeader(binaryReader.BaseStream).Chunks;
                RiffChunk chunk;
                if (chunks.TryGetChunk(BinFileChunkId.Info_Encrypt.GetDescription(), out chunk))
                {
                    long streamPosition = binaryReader.BaseStream.Position;
                    // Jumps to the chunk payload, decrypts it, writes it back in place, then
                    // restores the position so the info parser below reads plain data.
                    binaryReader.BaseStream.Position = chunk.StreamPosition;
                    byte[] chunkData = new byte[chunk.Length];
                    binaryReader.Read(chunkData, 0, chunk.Length);
                    // The encrypted info chunk is decrypted in the buffer so
                    // QuanenoRiffBinFileInfo can parse it as plain data.
                    Cryptor.Decrypt(chunkData, null);
                    binaryReader.BaseStream.Position = chunk.StreamPosition;
                    binaryReader.BaseStream.Write(chunkData, 0, chunk.Length);
                    binaryReader.BaseStream.Position = streamPosition;
                }
                else
                {
                    // Falls back to the plain info chunk when no encrypted one exists.
                    chunks.TryGetChunk(BinFileChunkId.Info.GetDescription(), out chunk);
                }

                BinFileInfo originalInfo = new QuanenoRiffBinFileInfo(binaryReader, chunk).BinFileInfo;
                
                // 更新 BinFileInfo
                originalInfo.Limit = true;
                // Resets ChipSeries to OriginalChipSeries so the info in the output carries the
                // original series.
                if (originalInfo.ChipSeries != originalInfo.OriginalChipSeries)
                {
                    originalInfo.ChipSeries = originalInfo.OriginalChipSeries;
                }


                // 移除舊的 BinFile Info
                List<byte> newBinFileData = bufferData.ToList();
                // StreamPosition points at the payload, and the 8-byte RIFF header (id and size)
                // sits just before it. With StreamPosition 100 and Length 40, bytes 92 to 139 (48
                // bytes) are removed.
                newBinFileData.RemoveRange((int)(chunk.StreamPosition - 8), chunk.Length + 8);

                riffFileWriter = new RiffFileWriter(this.LimitWriteTimeBinFilePath);
                riffFileWriter.Write(newBinFileData.ToArray(), 0, newBinFileData.Count);

                // 寫入 Limit Info
                long position = riffFileWriter.Position;
                // chunkLength includes the 8-byte header: the payload is read back from position+8
                // with length chunkLength-8, encrypted, and written over itself.
                int chunkLength = riffFileWriter.WriteChunkBy(BinFileChunkId.Limit.GetDescription(), new QuanenoRiffBinFileLimitInfo(limitInfo));
                byte[] chunkData1 = new BinaryReader(riffFileWriter.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(chunkLength - 8);
                Cryptor.Encrypt(chunkData1, null);
                riffFileWriter.Position = position + 8;
                riffFileWriter.Write(chunkData1, 0, chunkData1.Length);

                // 寫入加密的 BinFile Info
                riffFileWriter.Position = riffFileWriter.BaseStream.Length;
                position = riffFileWriter.Position;
                chunkLength = riffFileWriter.WriteChunkBy(BinFileChunkId.Info_Encrypt.GetDescription(), new QuanenoRiffBinFileInfo(originalInfo));
                chunkData1 = new BinaryReader(riffFileWriter.BaseStream) { BaseStream = { Position = position + 8 } }.ReadBytes(chunkLength - 8);
                Cryptor.Encrypt(chunkData1, null);
                riffFileWriter.Position = position + 8;
                riffFileWriter.Write(chunkData1, 0, chunkData1.Length);
                riffFileWriter.Close();
                // Cleared after closing so the finally block does not close it a second time.
                riffFileWriter = null;
                return true;
            }
            catch
            {
                // On any failure, removes the partly written output so no incomplete limit file
                // remains.
                if (File.Exists(this.LimitWriteTimeBinFilePath))
                {
                    File.Delete(this.LimitWriteTimeBinFilePath);
                }

                return false;
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
                if (riffFileWriter != null)
                {
                    riffFileWriter.Close();
                }
            }
        }
    }
}
