/*
 * Writes a PdxFile as a Quaneno RIFF file, with all chunks written during Dispose. The info chunk
 * is written first, then the data chunk, then the extra chunks, and the base Dispose always runs
 * last.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Signal
{
    internal sealed class PdxFileWriter : QuanenoRiffFileWriter
    {
        #region Variable
        /// <summary>
        /// Only the setter is reachable from outside, and the file is read back internally during
        /// Dispose.
        /// </summary>
        internal PdxFile File { private get; set; } = new PdxFile();
        #endregion

        #region Initial Function
        public PdxFileWriter(Stream outStream, PdxFile file) : base(outStream, file.QuanenoInfo)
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
        #endregion

        #region Functions
        /// <summary>
        /// Info and data are written under the x-prefixed tags, and extra chunks under their own
        /// ids. A FormatException keeps its message, and any other failure is reported as a generic
        /// pdx format error. The finally block always releases the base writer.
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
                        foreach (var chunk in File.ExternChunk)
                        {
                            WriteChunkBy(chunk.GetChunkId(), chunk);
                        }
                    }
                }
            }
            catch (FormatException ex)
            {
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException($"not a Quaneno pdx file format.");
            }
            finally
            {
                base.Dispose();
            }
        }
        private void WriteDataChunk(IRiffFormatSerializable bytes) { WriteChunkBy("xdat", bytes); }
        private void WriteInfoChunk(IRiffFormatSerializable info) { WriteChunkBy("xinf", info); }
        #endregion
    }
}
