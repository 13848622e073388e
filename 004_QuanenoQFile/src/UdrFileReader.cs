/*
 * Reads a RIFF-based udr file. Init finds the info chunk, builds a UdrFileInfo from it to check
 * the format version, and then takes the raw bytes of the data chunk. Each constructor then passes
 * any embedded-flash chunk to a caller-supplied function that builds T. Each chunk kind can appear
 * under an encrypted id or a plain id. A missing info, data or T result raises FormatException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

using Array = System.Array;
using Version = Quaneno.Core.Version;

namespace Quaneno.QFile
{
    public class TnxKeyInfo
    {
        public Nx1Pin InputPin { get; set; }
        public Nx1Pin OutputPin { get; set; }
        public int Threshold { get; set; }
        public int Background { get; set; }
        public int BackgroundMax { get; set; }
        public int BackgroundMin { get; set; }
        public int DiffCount { get; set; }
        public int TouchCount { get; set; }
        public int TouchCountMax { get; set; }
        public int TouchCountMin { get; set; }
    }

    /// <summary>
    /// An immutable pairing of a port and a feet number.
    /// </summary>
    public class Nx1Pin
    {
        public MicronPort Port { get; private set; }
        public int Feet { get; private set; }

        public Nx1Pin(MicronPort port, int feet)
        {
            Port = port;
            Feet = feet;
        }
    }


    /// <summary>
    /// Holds the udr format version. Minor and major are read and written as two 32-bit values, in
    /// that order.
    /// </summary>
    public class UdrFileInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a udr file format.");
        /// <summary>
        /// The supported version. Only its major number is compared against a file's version.
        /// </summary>
        private readonly Version Version = new Version(0, 0, 0, 0);
        public Version FormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        public UdrFileInfo()
        {
            Initialization();
        }
        /// <summary>
        /// Saves the reader position, reads minor then major from the chunk start and restores the
        /// position afterwards. A file major that differs from the supported one raises
        /// FaultException with a FileFormatErrorCode; equal majors accept any minor. For example, a
        /// file major of 1 against a supported 0 is rejected.
        /// </summary>
        internal UdrFileInfo(BinaryReader reader, RiffChunk infoChunk) : this()
        {
            try
            {
                var currentPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                FormatVersion.Minor = reader.ReadInt32();
                FormatVersion.Major = reader.ReadInt32();
                if (FormatVersion.Major > Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOld);
                }
                if (FormatVersion.Major < Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNew);
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = currentPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally {
                if (new[] { FormatVersion }.Any(obj => obj == null)) {
                    throw ErrorMessageException;
                }
            }
        }
        /// <summary>
        /// A new Version object is built so that the reads into FormatVersion.Minor and
        /// FormatVersion.Major never change the supported Version field.
        /// </summary>
        private void Initialization()
        {
            FormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
        }

        /// <summary>
        /// Writes in the same minor-then-major order that the reading constructor expects, and
        /// returns the sum of the sizes reported by the writer.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(FormatVersion.Minor);
            size += writer.WriteValue32(FormatVersion.Major);
            return size;
        }
    }

    public class UdrFileReader<T> : QuanenoRiffFileReader
        where T : IRiffFormatSerializable
    {
        /// <summary>
        /// Each Description is a four-character RIFF chunk id; for each kind, the id starting with
        /// x is the encrypted form and the one starting with a space is the plain form.
        /// </summary>
        private enum ChunkId
        {
            [Description("xdat")] Data_Encrypt,
            [Description(" dat")] Data,
            [Description("xinf")] Info_Encrypt,
            [Description(" inf")] Info,
            [Description("xeft")] EmbeddedFlashUserDefinedDataTransferInfo_Encrypt,
            [Description(" eft")] EmbeddedFlashUserDefinedDataTransferInfo,

        }

        public UdrFileInfo FileInformation { get; private set; }

        public byte[] Data { get; private set; }

        public T EmbeddedFlashUserDefinedDataTransferInformation { get; private set; }

        private readonly FormatException ErrorMessageException = new FormatException("not a udr file format.");

        public UdrFileReader(string filePath,
                             Func<BinaryReader, RiffChunk, T> analyzeEmbeddedFlashUserDefinedDataTransferInformationFunction) : base(filePath) {
            AnalyzeEmbeddedFlashUserDefinedDataTransferInformation(analyzeEmbeddedFlashUserDefinedDataTransferInformationFunction);
        }


        public UdrFileReader(Stream stream, Func<BinaryReader, RiffChunk, T> analyzeEmbeddedFlashUserDefinedDataTransferInformationFunction) : base(stream, true) {
            AnalyzeEmbeddedFlashUserDefinedDataTransferInformation(analyzeEmbeddedFlashUserDefinedDataTransferInformationFunction);
        }

        protected override void Init()
        {

            //info chunk
            foreach (var chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                // The where clause tests the enum value, not the chunk, so every chunk stored
                // under a matching id passes. Enum.GetValues yields declaration order, so when
                // both xinf and " inf" exist, the plain " inf" chunk is read last and wins.
                if (Chunks.TryGetChunks((chunkid as Enum).GetDescription(), out List<RiffChunk> chunks))
                {
                    foreach (var chunk in from chunk in chunks
                                          where new[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(id => id == (ChunkId)chunkid)
                                          select chunk)
                    {
                        FileInformation = new UdrFileInfo(BinaryReader, chunk);
                    }
                }
            }
            // No info chunk under either id was found.
            if (FileInformation == null) {
                throw ErrorMessageException;
            }

            //data chunk
            foreach (var chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                // The same last-wins rule applies here: a plain " dat" chunk overrides an
                // encrypted xdat chunk.
                if (Chunks.TryGetChunks((chunkid as Enum).GetDescription(), out List<RiffChunk> chunks))
                {
                    foreach (var chunk in from chunk in chunks
                                          where new[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(id => id == (ChunkId)chunkid)
                                          select chunk)
                    {
                        Data = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
                    }
                }
            }
            if (new object[] { FileInformation, Data }.Any(obj => obj == null)) {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// When function is null, or no eft chunk exists, the property keeps its default value. For
        /// a reference type T that default is null, so the check below throws. For a value type,
        /// the boxed default is not null and nothing is thrown.
        /// </summary>
        private void AnalyzeEmbeddedFlashUserDefinedDataTransferInformation(Func<BinaryReader, RiffChunk, T> function)
        {
            if (function != null)
            {
                //embedded flash chunk
                foreach (var chunkid in Enum.GetValues(typeof(ChunkId)))
                {
                    if (Chunks.TryGetChunks((chunkid as Enum).GetDescription(), out List<RiffChunk> chunks))
                    {
                        foreach (var chunk in from chunk in chunks
                                              where new[] {
                                                  ChunkId.EmbeddedFlashUserDefinedDataTransferInfo,
                                                  ChunkId.EmbeddedFlashUserDefinedDataTransferInfo_Encrypt
                                              }.Any(id => id == (ChunkId)chunkid)
                                              select chunk)
                        {
                            EmbeddedFlashUserDefinedDataTransferInformation = function.Invoke(BinaryReader, chunk);
                        }
                    }
                }
            }
            if (new[] { (object)EmbeddedFlashUserDefinedDataTransferInformation }.Any(obj => obj == null)) {
                throw ErrorMessageException;
            }
        }
    }
}
