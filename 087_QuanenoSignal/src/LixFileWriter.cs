/*
 * Writes a LixFile as a Quaneno RIFF file. The chunks are written when the writer is disposed, not
 * when it is constructed. Dispose writes the info chunk, then the data chunk, then each extra
 * chunk under its own id. It then always runs the base Dispose.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Signal
{
    internal sealed class LixFileWriter : QuanenoRiffFileWriter
    {
        #region Variable
        /// <summary>
        /// The getter is private, so callers can only assign the file to be written.
        /// </summary>
        internal LixFile File { private get; set; } = new LixFile();
        #endregion
        
        #region Initial Function
        public LixFileWriter(Stream outStream, LixFile file) : base(outStream, file.QuanenoInfo)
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
        /// The x-prefixed tags written here are among the tags the readers accept. Write failures
        /// other than FormatException are replaced by a generic FormatException. base.Dispose runs
        /// in finally, so the underlying writer is released even when a chunk fails.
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
                throw new FormatException($"not a Quaneno lix file format.");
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
