/*
 * Writes a list of serializable chunks into a RIFF file of the ExternalChunk type. The chunks are
 * written only when Close runs, each under the id the chunk reports.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class ExternalChunkFileWriter : QuanenoRiffFileWriter
    {
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.ExternalChunk), true, 1, 1);

        public List<IExternalRiffSerializable> ChunkList { get; set; }

        public ExternalChunkFileWriter(Stream outStream, List<IExternalRiffSerializable> chunkList) : base(outStream, _info) { ChunkList = chunkList; }

        /// <summary>
        /// The path's extension is replaced with .info, and FileMode.Create overwrites any existing
        /// file of that name.
        /// </summary>
        public ExternalChunkFileWriter(string path, List<IExternalRiffSerializable> chunkList) : this(new FileStream(Path.ChangeExtension(path, ".info"), FileMode.Create), chunkList) { ChunkList = chunkList; }

        public override void Close()
        {
            // A FormatException is rethrown with its message, and any other failure becomes a
            // FormatException with a fixed message. The finally block disposes the writer in every
            // case.
            try
            {
                foreach (var item in ChunkList)
                {
                    this.WriteChunkBy(item.GetChunkId(), item);
                }
            }
            catch (System.FormatException e)
            {
                throw new System.FormatException(e.Message);
            }
            catch
            {
                throw new System.FormatException("not a  external chunk file format.");
            }
            finally { this.Dispose(); }
        }
    }
}
