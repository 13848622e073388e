/*
 * Writes a Tnx file. The constructor only stores the GUI info. Dispose writes the info chunk with
 * the current format version, then the GUI chunk if one was given, and disposes the base writer
 * even when writing fails.
 */
using Quaneno.Core;
using System;
using System.IO;


namespace Quaneno.QFile
{
    public sealed class TnxFileWriter : QuanenoRiffFileWriter
    {
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(
                                                                new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Tnx),
                                                                true,
                                                                1,
                                                                1);

        public TnxGuiInfo GuiInfo { get; set; }

        public TnxFileWriter(Stream outStream, TnxGuiInfo guiInfo)
            : base(outStream, _info)
        {
            try
            {
                Initialization();
                GuiInfo = guiInfo;
            }
            catch
            {
                this.Close();
            }
        }

        private void Initialization()
        {
            GuiInfo = null;
        }

        public override void Dispose()
        {
            try
            {
                // The info chunk precedes the GUI chunk. Because it carries the current version,
                // the reader parses the GUI chunk with the newest layout, which is the one
                // Serialize writes.
                WriteChunkBy("xinf", new TnxFileInfo());
                if (GuiInfo != null)
                {
                    WriteGuiInfoChunk(GuiInfo);
                }

            }
            catch (FormatException fe)
            {
                throw new FormatException(fe.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno tnx file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        private void WriteGuiInfoChunk(IRiffFormatSerializable data)
        {
            WriteChunkBy(" tif", data);
        }
    }
}
