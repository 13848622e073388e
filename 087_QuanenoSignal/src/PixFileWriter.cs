/*
 * Writes a PixFile as a Quaneno RIFF file. The constructor passes the file's QuanenoInfo to the
 * base writer and stores the file. The chunks themselves are written only when Dispose runs, so a
 * caller must dispose the writer for any content to reach the stream.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// pix file writer
    /// </summary>
    internal sealed class PixFileWriter : QuanenoRiffFileWriter
    {
        internal PixFile File { private get; set; } = new PixFile();

        /// <summary>
        /// pix file writer
        /// </summary>
        /// <param name="outStream">file stream</param>
        /// <param name="file">file data</param>
        public PixFileWriter(Stream outStream, PixFile file)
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
            // Chunks go out in a fixed order: info, then data, then each extra chunk under its own
            // ID. Any part that is null is skipped. base.Dispose runs in the finally even when a
            // write fails, and every failure surfaces as a FormatException.
            try
            {
                if(File != null)
                {
                    if(File.Info != null)
                    {
                        WriteInfoChunk(File.Info);
                    }
                    if(File.Datas != null)
                    {
                        WriteDataChunk(new QuanenoRiffBytes(File.Datas));
                    }
                    if(File.ExternChunk != null)
                    {
                        foreach(var chunk in File.ExternChunk)
                        {
                            WriteChunkBy(chunk.GetChunkId(), chunk);
                        }
                    }
                }
            }
            catch(FormatException fmex)
            {
                throw new FormatException(fmex.Message);
            }
            catch
            {
                throw new FormatException(@"not a Quaneno vix file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            // This always uses the x-prefixed ID; PixFileReader accepts both the prefixed and
            // unprefixed forms.
            WriteChunkBy("xdat", bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable info)
        {
            WriteChunkBy("xinf", info);
        }
    }
}
