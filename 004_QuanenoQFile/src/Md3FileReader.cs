/*
 * Init reads the info chunk first, decrypting it in place when it is an encrypted chunk not yet
 * marked FinallyDecrypt. AnalysisFileData then turns each entry chunk into an Md3FileData. An
 * entry whose type is outside supportTypes is still added, as a placeholder that carries only its
 * type and none of the chunk's bytes. Decryption goes through ChunkDecrypt, and any failure aborts
 * the read with a FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QFile
{
    /// <summary>
    /// Reads an md3 container whose entries are instrument bank (idb2), MIDI or XML payloads, some
    /// of them encrypted.
    /// </summary>
    public class Md3FileReader : AbstractMdFileReader<Md3FileData, Md3FileInfo>
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a md3 file format.");

        #region - constructor -

        /// <summary>
        /// isReadFormat and supportTypes are handed to the base reader unchanged.
        /// </summary>
        public Md3FileReader(string fileName, bool isReadFormat = false, List<FileType> supportTypes = null)
            : base(fileName, isReadFormat, supportTypes)
        {
        }

        public Md3FileReader(Stream inStream, bool isReadFormat = false, List<FileType> supportTypes = null)
            : base(inStream, isReadFormat, supportTypes)
        {
        }

        #endregion

        #region - methods -

        protected override void AnalysisFileData(List<FileType> supportTypes = null)
        {
            // Rebuilt on every call. Entries appear grouped by id in enum order, and within an id
            // in the order the chunks are stored.
            FileList = new List<Md3FileData>();

            List<RiffChunk> idbnChunks;

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                // The return value is ignored, and a null list means no chunk carries this id.
                Chunks.TryGetChunks(EnumEx.GetDescription(chunkid), out idbnChunks);

                if (idbnChunks != null)
                {
                    foreach (var chunk in idbnChunks)
                    {
                        switch (chunkid)
                        {
                            case ChunkId.Idbn:
                            case ChunkId.Idbn_Encrypt:
                                // Decryption is requested only for the encrypted id and only while
                                // the chunk is not marked FinallyDecrypt, so an already decrypted
                                // chunk is not processed again.
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.IDB2, supportTypes,
                                    chunkid == ChunkId.Idbn_Encrypt && !chunk.FinallyDecrypt));
                                break;

                            case ChunkId.Mid:
                            case ChunkId.Mid_Encrypt:
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.Midi, supportTypes,
                                    chunkid == ChunkId.Mid_Encrypt && !chunk.FinallyDecrypt));
                                break;

                            case ChunkId.XML:
                            case ChunkId.XML_Encrypt:
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.XML, supportTypes,
                                    chunkid == ChunkId.XML_Encrypt && !chunk.FinallyDecrypt));
                                break;
                        }
                    }
                }
            }
        }

        protected override Md3FileData GenerateFileData(BinaryReader reader, RiffChunk chunk, FileType fileType,
            List<FileType> supportTypes, bool decrypt)
        {
            // A null supportTypes reads every type. For example, with supportTypes = [IDB2], a
            // MIDI chunk becomes a placeholder with FileType Midi, and its bytes are never read or
            // decrypted.
            if (supportTypes == null || supportTypes.IndexOf(fileType) != -1)
            {
                if (decrypt == false) return new Md3FileData(BinaryReader, chunk) { FileType = fileType };

                // A failed decryption throws instead of returning an entry, so one bad chunk stops
                // the whole read.
                if ((decrypt && !ChunkDecrypt(chunk)))
                {
                    throw ErrorMessageException;
                }
                return new Md3FileData(BinaryReader, chunk) { FileType = fileType };
            }

            return new Md3FileData { FileType = fileType };
        }

        protected override Md3FileInfo GenerateFileInfo(BinaryReader reader, RiffChunk chunk)
        {
            return new Md3FileInfo(BinaryReader, chunk);
        }

        protected override void Init()
        {
            #region - parsing Info chunk -

            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunks(EnumEx.GetDescription(chunkid), out var chunks))
                {
                    var infoChunk =
                        chunks.Where(
                            chunk => new[] { ChunkId.Info, ChunkId.Info_Encrypt }.Any(
                                id => id == chunkid));

                    foreach (var chunk in infoChunk)
                    {
                        // The chunk is decrypted in place before parsing. With several info
                        // chunks, the last one parsed becomes Info.
                        if (chunkid == ChunkId.Info_Encrypt && chunk.FinallyDecrypt == false)
                        {
                            if (!ChunkDecrypt(chunk))
                            {
                                throw ErrorMessageException;
                            }
                        }

                        Info = GenerateFileInfo(BinaryReader, chunk);
                    }
                }
            }

            // No info chunk means the file is rejected before any entry is analysed.
            if (Info == null)
            {
                throw ErrorMessageException;
            }

            #endregion
        }

        #endregion
    }
}
