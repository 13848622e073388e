/*
 * Reads and writes the limit info chunk: a checksum, a file size, and the Agent, FileId, FilePath
 * and NewFilePath strings, followed by any trailing bytes. The reading constructor seeks to the
 * chunk and reads these in fixed order. It then sets EndChunk and restores the reader position.
 * Serialize writes the same fields in the same order, using BinFiles.WriteString for every string.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffBinFileLimitInfo : IRiffFormatSerializable
    {
        public BinFileLimitInfo BinFileLimitInfo { get; internal set; } = new BinFileLimitInfo();
        internal QuanenoRiffBinFileLimitInfo(BinFileLimitInfo binFileLimitInfo)
        {
            BinFileLimitInfo = binFileLimitInfo;
        }
        /// <summary>
        /// Each instance holds one exception object that is thrown for read failures and for failed
        /// checks alike.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno limit bin file format.");
        internal QuanenoRiffBinFileLimitInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Strings go through BinFiles.ReadString here and are written back with
                // BinFiles.WriteString, so the two helpers must agree on their encoding.
                BinFileLimitInfo.Checksum = BinFiles.ReadString(reader);
                BinFileLimitInfo.FileSize = reader.ReadInt32();
                BinFileLimitInfo.Agent = BinFiles.ReadString(reader);
                BinFileLimitInfo.FileId = BinFiles.ReadString(reader);
                BinFileLimitInfo.FilePath = BinFiles.ReadString(reader);
                BinFileLimitInfo.NewFilePath = BinFiles.ReadString(reader);
                // Any remainder of the chunk after NewFilePath is kept in ExtraData and appended
                // again by Serialize.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    BinFileLimitInfo.ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                // These checks run even after a read failure: any null string or a FileSize of 0
                // rejects the chunk and replaces an earlier exception.
                if (new object[] { BinFileLimitInfo.Checksum, BinFileLimitInfo.Agent, BinFileLimitInfo.FileId, BinFileLimitInfo.FilePath, BinFileLimitInfo.NewFilePath }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }

                if (BinFileLimitInfo.FileSize == 0)
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Returns the summed byte counts of the writes; ExtraData must not be null.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            return
                BinFiles.WriteString(writer, BinFileLimitInfo.Checksum) +
                writer.WriteValue32(BinFileLimitInfo.FileSize) +
                BinFiles.WriteString(writer, BinFileLimitInfo.Agent) +
                BinFiles.WriteString(writer, BinFileLimitInfo.FileId) +
                BinFiles.WriteString(writer, BinFileLimitInfo.FilePath) +
                BinFiles.WriteString(writer, BinFileLimitInfo.NewFilePath) +
                writer.Write(BinFileLimitInfo.ExtraData, 0, BinFileLimitInfo.ExtraData.Length);
        }
    }
}
