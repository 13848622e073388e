namespace Quaneno.QFile
{
    using Quaneno.Core;

    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Quaneno HDMIX gph format file writer.
    /// </summary>
    public sealed class GphFileWriter : QuanenoRiffFileWriter
    {
        /// <summary>
        /// The gph writer header uses the GphData file type with version fields 1, 1.
        /// </summary>
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.GPH), true, 1, 1, null, null);

        /// <summary>
        /// Quaneno HDMIX gph format file info.
        /// </summary>
        public GphFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Quaneno HDMIX gph format file nodes.
        /// </summary>
        public List<GphNode> Nodes { get; set; }

        /// <summary>
        /// Quaneno HDMIX gph format file writer.
        /// </summary>
        /// <param name="outStream">gph format stream.</param>
        /// <param name="nodes">gph format nodes.</param>
        public GphFileWriter(Stream outStream, List<GphNode> nodes)
            : base(outStream, _info)
        {
            // If setup fails the underlying stream is closed and the exception is swallowed, which
            // leaves the writer unusable.
            try
            {
                Initialization();
                Nodes = nodes;
            }
            catch
            {
                Close();
            }
        }

        private void Initialization()
        {
            FileInfo = new GphFileInfo();
            Nodes = new List<GphNode>();
        }

        /// <summary>
        /// Chunks are written only on Dispose: info first, then data, because the reader needs the
        /// info chunk to accept the file.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                WriteChunkBy("xinf", FileInfo);
                WriteDataChunk(new GphNodes { Nodes = Nodes });
            }
            catch (FormatException ex)
            {
                throw new FormatException(ex.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno gph file format.");
            }
            finally
            {
                // The base writer is disposed even when writing a chunk fails, so the stream is
                // always released.
                base.Dispose();
            }
        }

        private void WriteDataChunk(IRiffFormatSerializable nodes)
        {
            WriteChunkBy("xdat", nodes);
        }
    }
}
