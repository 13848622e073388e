/*
 * Writes a VixFile as a RIFF stream. The constructor hands the file's creator info to the base
 * writer, while every chunk of the file body is written in Dispose, so the body reaches the stream
 * only when the writer is disposed.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// vix file writer.
    /// </summary>
    internal sealed class VixFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// The getter is private; when File is null, Dispose writes no chunks.
        /// </summary>
        internal VixFile File
        {
            private get;
            set;
        } = new VixFile();

        public VixFileWriter(Stream outStream, VixFile file)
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
        /// Info is written as "xinf" through VixFileInfo.Serialize and data as "xdat", then each
        /// extern chunk under its own id; VixFileReader accepts these x ids. Any failure surfaces
        /// as a FormatException, and base.Dispose runs in every case.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                if (File != null)
                {
                    if (File.Info != null)
                    {
                        WriteInfoChunk(File.Info);
                    }

                    if (File.Datas != null)
                    {
                        WriteDataChunk(new QuanenoRiffBytes(File.Datas));
                    }

                    if (File.ExternChunk != null)
                    {
                        foreach (IExternalRiffSerializable data in File.ExternChunk)
                        {
                            WriteChunkBy(data.GetChunkId(), data);
                        }
                    }
                }
            }
            catch (FormatException fe)
            {
                throw new FormatException(fe.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno vix file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes) => WriteChunkBy(value: bytes, chunkId: "xdat");

        private void WriteInfoChunk(IRiffFormatSerializable info) => WriteChunkBy(value: info, chunkId: "xinf");
    }
}
