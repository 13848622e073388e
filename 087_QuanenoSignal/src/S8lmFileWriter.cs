/*
 * Writes an S8lmFile as a Quaneno RIFF file. The constructor stores the file and gives its
 * QuanenoInfo to the base writer, but no chunk is written until Dispose. Callers must therefore
 * dispose the writer, usually with using, for the info, data and extra chunks to be emitted.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// s8lm file writer
    /// </summary>
    internal sealed class S8lmFileWriter : QuanenoRiffFileWriter
    {
        internal S8lmFile File { private get; set; } = new S8lmFile();

        /// <summary>
        /// s8lm file writer
        /// </summary>
        /// <param name="outStream">file stream</param>
        /// <param name="file">file data</param>
        public S8lmFileWriter(Stream outStream, S8lmFile file)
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
            // Order of output: the info chunk, then the data bytes wrapped in QuanenoRiffBytes,
            // then each extern chunk under the ID it reports. Null parts are skipped. The finally
            // always calls base.Dispose, and any write error comes out as a FormatException.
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
            // The encrypted-style ID is always written; S8lmFileReader reads both "xdat" and "
            // dat".
            WriteChunkBy("xdat", bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable info)
        {
            WriteChunkBy("xinf", info);
        }
    }
}
