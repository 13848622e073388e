/*
 * Reads and writes S9X files as RIFF chunks. S9xFileReader.Init makes three passes over the chunk
 * table. The first builds an S9xFileInfo from an info chunk, the second takes the data chunk's
 * bytes, and the third collects tool-version-limit chunks; a FormatException follows when info or
 * data is missing. S9xFileInfo holds only the format version, stored as minor then major UInt16.
 * S9xFileWriter does its writing in Dispose, emitting the info chunk, the data chunk and each
 * ExternChunk entry in that order before the base writer is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Signal.Core;
using Quaneno.Util;
using static Quaneno.Signal.S9xFileInfo;

namespace Quaneno.Signal
{
    public class S9xFileInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// The same FormatException instance is thrown for every read failure that is not a version
        /// fault.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a s9x file format.");
        /// <summary>
        /// Only Major is compared when reading. Initialization copies Major and Minor into a new
        /// object, so a default-constructed info writes this version.
        /// </summary>
        private readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0x0000, 0x0000, 0x00000000, 0x00000000);

        public ushort S9xFileFormatMajorVer { get; internal set; }
        public ushort S9xFileFormatMinorVer { get; internal set; }

        public S9xFileInfo()
        {
            Initialization();
        }

        /// <summary>
        /// Reads the version from the info chunk and puts the stream back where it found it. A
        /// major version above the supported one throws FILE_FORMAT_NEW, one below throws
        /// FILE_FORMAT_OLD, and the minor version is not checked. Any other read failure becomes
        /// the FormatException.
        /// </summary>
        internal S9xFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : this()
        {
            try
            {
                var position = reader.BaseStream.Position;
                // Seeks to the chunk's StreamPosition. The caller's position was saved just above
                // and is put back only when the read succeeds.
                reader.BaseStream.Position = infoChunk.StreamPosition;
                S9xFileFormatMinorVer = reader.ReadUInt16();
                S9xFileFormatMajorVer = reader.ReadUInt16();

                if ((S9xFileFormatMajorVer > Version.Major))
                    throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_NEW);

                if ((S9xFileFormatMajorVer < Version.Major))
                    throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Quaneno.Core.Files.FileFormatErrorCode.FILE_FORMAT_OLD);

                // EndChunk is set only after the major version has passed both checks.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode> Exception)
            {
                // Rethrown with only the code kept, so SignalFileManager.Read can map them
                // to SignalFileErrorCode.FILE_FORMAT_OLD and FILE_FORMAT_NEW.
                throw new Util.FaultException<Quaneno.Core.Files.FileFormatErrorCode>(Exception.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new[] { (object)S9xFileFormatMinorVer }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        private void Initialization()
        {
            S9xFileFormatMajorVer = (ushort)Version.Major;
            S9xFileFormatMinorVer = (ushort)Version.Minor;
        }

        public long Serialize(RiffFileWriter writer)
        {
            return S9xFileInfoSerializer.Serialize(writer, this);
        }

        private static class S9xFileInfoSerializer
        {
            public static int Serialize(RiffFileWriter writer, S9xFileInfo fileData)
            {
                // Writes minor before major, the order the reading constructor reads them back in;
                // the sum adds up what each WriteValue16 call returns.
                var sum = 0x0000;
                sum += writer.WriteValue16(fileData.S9xFileFormatMinorVer);
                sum += writer.WriteValue16(fileData.S9xFileFormatMajorVer);
                return sum;
            }
        }
    }

    internal class S9xFileReader : AbsSignalFileReader
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a s9x file format.");

        internal S9xFileReader(string fileName)
            : base(fileName)
        {

        }

        internal S9xFileReader(Stream inStream, SignalReadConfigure configure)
            : base(inStream, configure)
        {

        }

        /// <summary>
        /// Each pass walks every ChunkId, but the Where filter tests the loop's chunkid, not the
        /// chunk, so only lists looked up under the wanted ids are used. When a file holds several
        /// matching chunks, for example both an " inf" and an "xinf", each is read in turn and the
        /// last one read replaces Info. Datas is handled the same way.
        /// </summary>
        protected override void Init()
        {
            var file = new S9xFile(Info);

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                List<RiffChunk> chunks;
                Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                    foreach (var chunk in chunks.Where(chunk => (chunkid == ChunkId.Info) || (chunkid == ChunkId.Info_Encrypt)))
                        file.Info = new S9xFileInfo(BinaryReader, chunk);
            }

            // When Info is still null here, the data pass never runs.
            if (file.Info == null)
                throw ErrorMessageException;

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                List<RiffChunk> chunks;
                Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                    foreach (var chunk in chunks.Where(chunk => (chunkid == ChunkId.Data) || (chunkid == ChunkId.Data_Encrypt)))
                        file.Datas = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
            }

            if (file.Datas == null)
                throw ErrorMessageException;

            // Tool-version-limit chunks are optional: every one found is appended to ExternChunk
            // and none is required.
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                List<RiffChunk> chunks;
                Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                    foreach (var chunk in chunks.Where(chunk => (chunkid == ChunkId.ToolVersionLimit) || (chunkid == ChunkId.ToolVersionLimit_Encrypt)))
                        file.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo(BinaryReader, chunk));
            }

            // File is assigned only after all three passes succeed, so an exception above leaves
            // it unassigned by this method.
            File = file;
        }

        /// <summary>
        /// Values are ordered so that Enum.GetValues yields each plain id before its encrypt
        /// variant. The Description text is the id looked up in Chunks.
        /// </summary>
        private enum ChunkId
        {
            [System.ComponentModel.Description(" dat")]
            Data = 0x00000000,
            [System.ComponentModel.Description("xdat")]
            Data_Encrypt = 0x00000001,
            [System.ComponentModel.Description(" inf")]
            Info = 0x00000002,
            [System.ComponentModel.Description("xinf")]
            Info_Encrypt = 0x00000003,
            [System.ComponentModel.Description(" tvl")]
            ToolVersionLimit = 0x00000004,
            [System.ComponentModel.Description("xtvl")]
            ToolVersionLimit_Encrypt = 0x00000005,
        }
    }

    internal sealed class S9xFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// Defaults to an empty S9xFile until the constructor stores its argument.
        /// </summary>
        internal S9xFile File { private get; set; } = new S9xFile();

        public S9xFileWriter(Stream outStream, S9xFile file)
            : base(outStream, file.QuanenoInfo)
        {
            try
            {
                File = file;
            }
            catch
            {
                Close();
            }
        }

        /// <summary>
        /// A FormatException keeps its message, and any other exception becomes a generic
        /// FormatException; base.Dispose still runs in the finally either way.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (File != null)
                {
                    if (File.Info != null)
                        WriteInfoChunk(File.Info);

                    if (File.Datas != null)
                        WriteDataChunk(new QuanenoRiffBytes(File.Datas));

                    if (File.ExternChunk != null)
                    {
                        // Each extern chunk is written under the id it reports itself, such as the
                        // tool-version-limit chunks collected by the reader.
                        foreach (var chunk in File.ExternChunk)
                            WriteChunkBy(chunk.GetChunkId(), (IRiffFormatSerializable)chunk);
                    }
                }
            }
            catch (FormatException Exception)
            {
                throw new FormatException(Exception.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno s9x file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Data and info are always written under the encrypt ids "xdat" and "xinf". The reader
        /// accepts either form.
        /// </summary>
        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            WriteChunkBy("xdat", bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable info)
        {
            WriteChunkBy("xinf", info);
        }
    }
}
