/*
 * Writes a t8x RIFF file whose chunks are emitted only when the writer is disposed: first an info
 * chunk, then the GUI-info chunk if one was given. Disposal always ends by disposing the base
 * writer, even if writing a chunk fails.
 */
using System;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QFile
{
    public sealed class T8xFileWriter : QuanenoRiffFileWriter
    {
        public T8xGuiInfo GuiInfo { get; set; }

        /// <summary>
        /// T8Xファイルバージョン
        /// </summary>
        const int CurrentT8XFileVersion = 9;

        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(
            new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.T8X), true, 1, 1, null);

        /// <summary>
        /// If setup throws, the writer is closed and the exception is swallowed.
        /// </summary>
        public T8xFileWriter(Stream outStream, T8xGuiInfo guiInfo) : base(outStream, _info)
        {
            try { Initialization(); GuiInfo = guiInfo; }
            catch { Close(); }
        }

        private void Initialization()
        {
            GuiInfo = null;
        }

        public override void Dispose()
        {
            try
            {
                // Minor is set to 9, which T8xFileReader passes to T8xGuiInfo; only 1 picks the
                // short layout, so the GUI chunk is read in full. Major keeps its default, which
                // is the major that T8xFileInfo checks on reading.
                WriteChunkBy("xinf", new T8xFileInfo() { FormatVersion = { Minor = CurrentT8XFileVersion } });
                if (GuiInfo != null) { WriteGuiInfoChunk(GuiInfo); }
            }
            catch (FormatException ex)
            {
                // Keeps the message but not the original exception object or its stack.
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno t8x file format.");
            }
            finally { base.Dispose(); }
        }

        private void WriteGuiInfoChunk(IRiffFormatSerializable data)
        {
            WriteChunkBy(" tif", data);
        }
    }
}
