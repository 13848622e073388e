/*
 * Writes an LEDStripFile as a RIFF file, emitting every chunk in Dispose. The info chunk goes out
 * as xinf, then the data bytes as xdat, then each extra chunk under its own id, and only after
 * that does the base writer finish. None of the file's content reaches the stream until the writer
 * is disposed.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.Signal
{
    internal sealed class LEDStripFileWriter : QuanenoRiffFileWriter
    {
        internal LEDStripFile File { private get; set; } = new LEDStripFile();

        /// <summary>
        /// The file's own QuanenoInfo is kept only when it already names LEDSTR. Otherwise a new
        /// LEDSTR info is passed to the base writer.
        /// </summary>
        public LEDStripFileWriter(Stream outStream, LEDStripFile file) : base(outStream, file.QuanenoInfo.FileType.FileType == FileType.LEDSTR ? file.QuanenoInfo : new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.LEDSTR), true, 1, 1))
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
        public override void Dispose()
        {
            try
            {
                if (File != null)
                {
                    if (File.Information != null)
                    {
                        WriteInfoChunk(File.Information);
                    }

                    if (File.Datas != null)
                    {
                        WriteDataChunk(new QuanenoRiffBytes(File.Datas));
                    }

                    if (File.ExternChunk != null)
                    {
                        foreach (var item in File.ExternChunk)
                        {
                            WriteChunkBy(item.GetChunkId(), item);
                        }
                    }
                }
            }
            catch (FormatException ex)
            {
                // Format errors keep their message. Any other failure while writing becomes a
                // FormatException with a fixed message, and base.Dispose still runs.
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno led strip file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable bytes)
        {
            WriteChunkBy("xdat", bytes);
        }

        private void WriteInfoChunk(IRiffFormatSerializable info)
        {
            WriteChunkBy("xinf", info);
        }
    }
}
