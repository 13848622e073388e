/*
 * Replaces the external chunks of a RIFF bin file with a supplied list and writes the result to
 * the output path. Execute reads the whole file and drops past-format files. It checks the
 * limit-version chunk so a file limit higher than any supplied one is kept, and it removes every
 * existing chunk whose id matches a supplied chunk in plain or "x" form. It then appends each
 * supplied chunk with its data encrypted. The result is written to a temp directory and moved over
 * the output. The return is true only when the move completes.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class ExternalChunkChangeAction : IBinFileAction<bool>
    {
        protected string BinFilePath { get; }

        protected string OutBinFilePath { get; }

        protected List<IExternalRiffSerializable> ExternalChunkList { get; }

        #region constructor
        internal ExternalChunkChangeAction(string binFilePath, string outBinFilePath, List<IExternalRiffSerializable> externalChunkList)
        {
            this.BinFilePath = binFilePath;
            this.OutBinFilePath = outBinFilePath;
            this.ExternalChunkList = externalChunkList;
        }
        #endregion

        #region Public 成員函式
        /// <summary>
        /// 執行 Action
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            BinaryReader binaryReader = null;
            RiffFileWriter riffFileWriter = null;
            string tempDirectoryPath = string.Empty;
            bool isOutputMoving = false;
            try
            {
                var readResult = BinFileManager.Read(BinFilePath);
                Option<bool> isPastBinFormatOption;
                if (!readResult.IsReadOk ||
                    (readResult.BinFile.TryGetOption(OptionItem.IsPastBinFileFormat, out isPastBinFormatOption) &&
                    isPastBinFormatOption.Value))
                {
                    return false;
                }

                // The source is read fully into memory and closed before any writing, so the
                // output path may be the same as the input path.
                binaryReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] readBuffer = new byte[binaryReader.BaseStream.Length];
                binaryReader.Read(readBuffer, 0, (int)binaryReader.BaseStream.Length);
                binaryReader.Close();
                binaryReader = null;

                // A copy is wrapped here so that the in-place decryption below changes only this
                // stream, while readBuffer, which the output is built from, keeps the original
                // bytes.
                binaryReader = new BinaryReader(new MemoryStream(readBuffer.ToArray()));
                RiffFileHeader riffFileHeader = RiffFileManager.ReadHeader(binaryReader.BaseStream);
                var riffChunkCollections = riffFileHeader.Chunks;
                RiffChunk riffChunk = null;
                List<RiffChunk> externalRiffChunkList = new List<RiffChunk>();
                List<IExternalRiffSerializable> externalChunkList = this.ExternalChunkList;
                // With a null or empty list no chunks are removed or added, so the output is a
                // byte copy of the input.
                if (this.ExternalChunkList != null && this.ExternalChunkList.Count > 0)
                {
                    ulong maxLimitVersion = 0;
                    List<string> chunkNames = new List<string>();

                    foreach (var chunk in this.ExternalChunkList.OfType<QuanenoRiffBinFileReaderLimitInfo>())
                    {
                        if (chunk.LimitVersion > maxLimitVersion)
                        {
                            maxLimitVersion = chunk.LimitVersion;
                            if (maxLimitVersion != 0 && chunkNames.Count == 0)
                            {
                                chunkNames.Add(chunk.GetChunkId());
                                // Each id has a plain and an "x" form that differ in the first
                                // character: "xABC" pairs with " ABC", and "ABCD" pairs with
                                // "xBCD". Only the first limit item that raises the maximum above
                                // zero supplies names.
                                chunkNames.Add(chunkNames[chunkNames.Count - 1].StartsWith("x") ? " " + chunk.GetChunkId().Substring(1, 3) : "x" + chunk.GetChunkId().Substring(1, 3));
                            }
                        }
                    }

                    // The list is copied so that removals below leave this.ExternalChunkList
                    // intact, which lets the loop at the removal iterate the original while
                    // removing from the copy.
                    externalChunkList = this.ExternalChunkList.ToList();

                    if (chunkNames.Count != 0)
                    {
                        // Because the LINQ is lazy, Where stores each match in riffChunk and
                        // Select yields that same object, so riffChunk and chunk are the same
                        // inside the loop.
                        foreach (var chunk in chunkNames.Where(id => riffChunkCollections.TryGetChunk(id, out riffChunk)).Select(id => riffChunk))
                        {
                            // An encrypted chunk is decrypted in the memory stream and marked, so
                            // the limit info below reads plain bytes and is not decrypted twice.
                            if (chunk.IdentifierAsString.StartsWith("x") && !chunk.FinallyDecrypt)
                            {
                                long streamPointer = binaryReader.BaseStream.Position;
                                byte[] chunkBuffer = new byte[riffChunk.Length];
                                binaryReader.BaseStream.Position = chunk.StreamPosition;
                                binaryReader.Read(chunkBuffer, 0, riffChunk.Length);
                                Cryptor.Decrypt(chunkBuffer);
                                binaryReader.BaseStream.Position = chunk.StreamPosition;
                                binaryReader.BaseStream.Write(chunkBuffer, 0, chunkBuffer.Length);
                                binaryReader.BaseStream.Position = streamPointer;
                                chunk.FinallyDecrypt = true;
                            }

                            // If the file's own limit version is higher than every supplied one,
                            // all limit items are dropped from the copy, so the file's limit chunk
                            // is neither removed nor replaced. Only the first chunk found is
                            // checked, because of the break.
                            if (new QuanenoRiffBinFileReaderLimitInfo(binaryReader, chunk).LimitVersion > maxLimitVersion)
                            {
                                foreach (var riffBinFileReaderLimitInfo in this.ExternalChunkList.OfType<QuanenoRiffBinFileReaderLimitInfo>())
                                {
                                    externalChunkList.Remove(riffBinFileReaderLimitInfo);
                                }
                                break;
                            }
                        }
                    }


                    chunkNames = new List<string>();
                    foreach (var chunk in externalChunkList)
                    {
                        chunkNames.Add(chunk.GetChunkId());
                        chunkNames.Add(chunkNames[chunkNames.Count - 1].StartsWith("x") ? " " + chunk.GetChunkId().Substring(1, 3) : "x" + chunk.GetChunkId().Substring(1, 3));
                    }

                    // Distinct keeps one entry per id, and only ids that exist in the file produce
                    // chunks to remove.
                    externalRiffChunkList.AddRange(chunkNames.Distinct().Where(id => riffChunkCollections.TryGetChunk(id, out riffChunk)).Select(id => riffChunk));
                }

                // Each removal shifts later bytes left, so chunks must be removed from the highest
                // StreamPosition down for the remaining offsets to stay valid.
                externalRiffChunkList.Sort();
                externalRiffChunkList.Reverse();
                var readbuffer = readBuffer.ToList();
                foreach (var externalChunk in externalRiffChunkList)
                {
                    // StreamPosition points at chunk data, so the 8-byte header before it is
                    // removed too: data at 100 with length 20 removes bytes 92 through 119.
                    readbuffer.RemoveRange((int)externalChunk.StreamPosition - 8, externalChunk.Length + 8);
                }
                tempDirectoryPath = TempFileManager.CreateTempDirectory();
                string tempFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectoryPath, EnumEx.GetFileTypeExtension(FileType.Bin));
                riffFileWriter = new RiffFileWriter(tempFilePath);
                riffFileWriter.Write(readbuffer.ToArray(), 0, readbuffer.Count);
                if (this.ExternalChunkList != null && this.ExternalChunkList.Count > 0)
                {
                    foreach(var chunk in externalChunkList)
                    {
                        // Each chunk is written in plain form, its data after the 8-byte header is
                        // read back, and that data is encrypted and written over itself in place,
                        // leaving the header unencrypted.
                        long now = riffFileWriter.Position;
                        int length = riffFileWriter.WriteChunkBy(chunk.GetChunkId(), chunk);
                        BinaryReader reader = new BinaryReader(riffFileWriter.BaseStream);
                        reader.BaseStream.Position = now + 8;
                        byte[] buffer = reader.ReadBytes(length - 8);
                        Cryptor.Encrypt(buffer);
                        riffFileWriter.Position = now + 8;
                        riffFileWriter.Write(buffer, 0, buffer.Length);
                    }
                }
                riffFileWriter.Close();
                riffFileWriter = null;
                binaryReader.Close();
                binaryReader = null;

                if (File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }

                // Set just before the move so that the catch deletes the output only for failures
                // at this point, not for earlier ones that never touched it.
                isOutputMoving = true;
                File.Move(tempFilePath, this.OutBinFilePath);
                return true;
            }
            catch
            {
                // A failed move deletes the output file it left behind; the temp directory is
                // always removed in finally.
                if (isOutputMoving && File.Exists(this.OutBinFilePath))
                {
                    File.Delete(this.OutBinFilePath);
                }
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
                IOUtils.SafeDeleteDirectory(tempDirectoryPath);
            }
            // Reached only after the catch has handled an exception.
            return false;
        }
        #endregion
    }
}
