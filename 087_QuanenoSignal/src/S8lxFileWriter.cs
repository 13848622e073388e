/*
 * Writes an S8lxFile as a Quaneno RIFF file. The constructor passes the file's QuanenoInfo to the
 * base writer and keeps the file. Writing of the info, data and extra chunks is deferred to
 * Dispose, so nothing beyond the base writer's own output is produced until the writer is
 * disposed.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// s8lx file writer
    /// </summary>
    internal sealed class S8lxFileWriter : QuanenoRiffFileWriter
    {
        internal S8lxFile File { private get; set; } = new S8lxFile();

        /// <summary>
        /// s8lx file writer
        /// </summary>
        /// <param name="outStream">file stream</param>
        /// <param name="file">file data</param>
        public S8lxFileWriter(Stream outStream, S8lxFile file)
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
        /// actual dispose
        /// </summary>
        public override void Dispose()
        {
            // Chunks are written in this order: info, then data as QuanenoRiffBytes, then extern
            // chunks under their own IDs. Null parts are skipped. Whatever happens, base.Dispose
            // runs in the finally, and failures are rethrown as FormatException.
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
                        foreach (var chunk in File.ExternChunk)
                        {
                            WriteChunkBy(chunk.GetChunkId(), chunk);
                        }
                    }
                }
            }
            catch (FormatException fmex)
            {
                throw new FormatException(fmex.Message);
            }
            catch
            {
                throw new FormatException(@"not a Quaneno s8lm file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            // The "xdat" ID is always written; S8lxFileReader accepts it alongside " dat".
            WriteChunkBy("xdat", bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable info)
        {
            WriteChunkBy("xinf", info);
        }
    }
}
