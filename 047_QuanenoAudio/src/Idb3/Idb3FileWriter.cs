/*
 * Writes an Idb3File into a RIFF-style container whose type is IDB3. Nothing is written until
 * Dispose or Close runs. At that point the data chunk from the file's bytes goes out first, then
 * the info chunk from its FileInfo, and the base writer is disposed last.
 */
using System;
using System.IO;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Idb3
{
    internal class Idb3FileWriter : QuanenoRiffFileWriter
    {
        protected Idb3File File { get; }

        internal Idb3FileWriter(Stream outStream, Idb3File file) : base(outStream,
            new QuanenoRiffFileInfo(
            new QuanenoRiffFileInfo.QuanenoRiffFileType(Quaneno.Core.FileType.IDB3), true,
            1, 1
         ))
        {
            File = file;
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one before the stream is
        /// passed to the other constructor.
        /// </summary>
        internal Idb3FileWriter(string path, Idb3File file) : this(new FileStream(path, FileMode.Create), file)
        {
        }

        public override void Dispose()
        {
            // All chunk output happens here, so a writer that is never disposed or closed leaves
            // the stream without either chunk.
            try
            {
                WriteDataChunk(new QuanenoRiffBytes(File.GetData()));
                WriteInfoChunk(new QuanenoRiffIdb3FileInfo(File.FileInfo));
            }
            catch (FormatException ex)
            {
                // Format errors keep their message, while any other failure during the two writes
                // is reported as a FormatException with a fixed message.
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno encoded idb3 file format.");
            }
            finally
            {
                // Runs whether or not the chunk writes succeeded, so the base writer is disposed
                // in every case.
                base.Dispose();
            }
        }

        private void WriteDataChunk(QuanenoRiffBytes bytes)
        {
            WriteChunkBy(((ChunkId.Data_Encrypt).GetDescription()), bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable riffFormatSerializable)
        {
            WriteChunkBy(((ChunkId.Info_Encrypt).GetDescription()), riffFormatSerializable);
        }

        /// <summary>
        /// Close is an alias for Dispose and therefore also performs the chunk writes.
        /// </summary>
        public override void Close()
        {
            Dispose();
        }
    }
}
