/*
 * Adds QIO table handling to EncodedSourceReader. After the base Init has processed the chunks,
 * the table is taken from a plain or encrypted QIO chunk. It is then checked against the HasQio
 * flag of the info that the subclass stored in QioFileInfo.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    internal abstract class QioEncodedAudioSourceReader : EncodedSourceReader, IQioEncodedAudioSourceReader
    {
        /// <summary>
        /// QIOテーブル
        /// </summary>
        public byte[] QioTable { get; private set; }

        protected IQioEncodedAudioSourceInfo QioFileInfo { get; set; }

        readonly FormatException ErrorMessageException = new FormatException("not a Quaneno encoded audio source file format.");

        protected QioEncodedAudioSourceReader(string filePath) : base(filePath) {}

        protected QioEncodedAudioSourceReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) {}

        protected override void Init()
        {
            // base.Init must run first, because the subclass's GetChunkInfo sets QioFileInfo
            // during it and QioFileInfo is read below.
            base.Init();

            RiffChunk chunk;

            // Both ids are tried in this order, so when both chunks exist the QioTable_Encrypt
            // chunk's bytes overwrite the plain one.
            var chunkIds = new[] { ChunkId.QioTable, ChunkId.QioTable_Encrypt };

            foreach (var chunkId in chunkIds)
            {
                if (Chunks.TryGetChunk(chunkId.GetDescription(), out chunk))
                {
                    GetChunkQioTable(chunk);
                }
            }
            
            // When HasQio is true, a missing table is a format error.
            if (QioFileInfo.HasQio)
            {
                if(QioTable == null)
                    throw ErrorMessageException;
            }
            else
            {
                // Without QIO, any table read above is replaced by an empty array, so QioTable is
                // never null after Init.
                QioTable = new byte[0];
            }
        }

        public void GetChunkQioTable(RiffChunk chunk)
        {
            QioTable = new QuanenoRiffBytes(BinaryReader, chunk).Bytes;
        } //GetChunkQioTable()
    }
}
