/*
 * Parses a qmd bundle from the RIFF chunks the base reader has located. Init builds the info
 * header from the info chunk, and AnalysisFileData turns each content chunk into a QmdFileData.
 * Every chunk id is tried by its description tag, plain and encrypted variants alike. Encrypted
 * chunks that are not yet decrypted are decrypted before parsing. A supportTypes list limits which
 * file types are actually read; the others stay as empty placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QFile
{
    public class QmdFileReader : AbstractMdFileReader<QmdFileData, QmdFileInfo>
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a qmd file format.");

        public QmdFileReader(System.IO.Stream inStream,
            bool isReadFormat = false,
            List<FileType> supportTypes = null)
            : base(inStream, isReadFormat, supportTypes)
        {
        }

        public QmdFileReader(string fileName,
            bool isReadFormat = false,
            List<FileType> supportTypes = null)
            : base(fileName, isReadFormat, supportTypes)
        {
        }

        protected override void AnalysisFileData(List<FileType> supportTypes = null)
        {
            // Rebuilt on each call; entries follow the ChunkId declaration order, then the order
            // of the chunks under each tag.
            FileList = new List<QmdFileData>();
            List<RiffChunk> chunks = default;
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId)))
            {
                Chunks.TryGetChunks(chunkid.GetDescription(), out chunks);
                if (chunks != null)
                {
                    foreach (RiffChunk chunk in chunks)
                    {
                        switch (chunkid)
                        {
                            case ChunkId.Idbn:
                            case ChunkId.Idbn_Encrypt:
                                // The decrypt flag is true only for the encrypted id while the
                                // chunk's FinallyDecrypt is still false, so a chunk is not
                                // decrypted twice.
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.IDB2, supportTypes, chunkid == ChunkId.Idbn_Encrypt && !chunk.FinallyDecrypt));
                                break;
                            case ChunkId.Mid:
                            case ChunkId.Mid_Encrypt:
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.Midi, supportTypes, chunkid == ChunkId.Mid_Encrypt && !chunk.FinallyDecrypt));
                                break;
                            case ChunkId.XML:
                            case ChunkId.XML_Encrypt:
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.XML, supportTypes, chunkid == ChunkId.XML_Encrypt && !chunk.FinallyDecrypt));
                                break;
                            case ChunkId.Envelope_IxbeZo_Tone:
                            case ChunkId.Envelope_IxbeZo_Tone_Encrypt:
                                FileList.Add(GenerateFileData(BinaryReader, chunk, FileType.Wav, supportTypes, chunkid == ChunkId.Envelope_IxbeZo_Tone_Encrypt && !chunk.FinallyDecrypt));
                                break;
                        }
                    }
                }
            }
        }

        protected override QmdFileData GenerateFileData(System.IO.BinaryReader reader, RiffChunk chunk, FileType fileType, List<FileType> supportTypes, bool decrypt)
        {
            // A null list accepts every type; otherwise the type must be listed. For example, with
            // only Midi listed, an Idbn chunk yields an empty entry tagged IDB2, so FileList still
            // holds one entry per chunk.
            if (supportTypes == null || supportTypes.IndexOf(fileType) != -1)
            {
                if (decrypt)
                {
                    // A failed decryption stops the whole read with the FormatException.
                    if (!ChunkDecrypt(chunk)) { throw ErrorMessageException; }
                }
                return new QmdFileData(reader, chunk)
                {
                    FileType = fileType
                };
            }
            return new QmdFileData()
            {
                FileType = fileType
            };
        }

        protected override QmdFileInfo GenerateFileInfo(System.IO.BinaryReader reader, RiffChunk chunk)
        {
            return new QmdFileInfo(reader, chunk);
        }

        protected override void Init()
        {
            foreach (ChunkId chunkid in Enum.GetValues(typeof(ChunkId))) {
                Chunks.TryGetChunks(chunkid.GetDescription(), out var chunks);
                if (chunks != null)
                {
                    // The filter depends only on chunkid, so it passes all chunks under the two
                    // info tags and none under the others.
                    foreach (RiffChunk chunk in chunks.Where(chunk => chunkid == ChunkId.Info || chunkid == ChunkId.Info_Encrypt))
                    {
                        if (chunkid == ChunkId.Info_Encrypt && !chunk.FinallyDecrypt)
                        {
                            if (!ChunkDecrypt(chunk)) { throw ErrorMessageException; }
                        }
                        // If there are several info chunks, the last one read wins;
                        // GenerateFileInfo can throw TooNew or TooOld.
                        Info = GenerateFileInfo(BinaryReader, chunk);
                    }
                }
            }
            // A bundle without any info chunk is rejected.
            if (Info == null) { throw ErrorMessageException; }
        }
    }
}
