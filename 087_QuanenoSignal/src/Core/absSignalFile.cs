/*
 * Base for signal file models: it holds the raw data bytes, the extra chunks to write and the RIFF
 * creator info, and wraps the bytes in a DataResult when asked.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Signal.Core
{
    /// <summary>
    /// abstract signal file. 
    /// </summary>
    public abstract class absSignalFile : ISignalFile
    {
        /// <summary>
        /// The data type of the file.
        /// </summary>
        public abstract FileType FileType { get; }

        internal QuanenoRiffFileInfo QuanenoInfo {get; private set;}

        /// <summary>
        /// The data of the file.
        /// </summary>
        public byte[] Datas { internal get; set; }

        /// <summary>
        /// extern chunk
        /// </summary>
        public List<IExternalRiffSerializable> ExternChunk { get; } = new List<IExternalRiffSerializable>();

        /// <summary>
        /// Initialization reads the abstract FileType while the base constructor runs, which is
        /// before any derived constructor, so an override must return a value that needs no
        /// derived-class state, as VixFile's constant does.
        /// </summary>
        protected absSignalFile() { Initialization(); }

        /// <summary>
        /// Chains to the parameterless constructor, so a default QuanenoInfo is first built from
        /// FileType and then replaced by the one passed in.
        /// </summary>
        internal absSignalFile(QuanenoRiffFileInfo quanenoInfo) : this()
        {
            QuanenoInfo = quanenoInfo;
        }
        private void Initialization()
        {
            QuanenoInfo =
                new QuanenoRiffFileInfo(
                    creator: new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType));
        }

        /// <summary>
        /// configData is not read. Null or zero-length Datas gives NO_DATA; otherwise the result
        /// holds the same array reference, not a copy. Any exception becomes UNKNOWN_ERROR.
        /// </summary>
        public virtual DataResult GetData(IConfigData configData = default)
        {
            try
            {
                if ((Datas == null) || Datas.Length == 0)
                {
                    return new DataResult(DataErrorCode.NO_DATA);
                }

                return new DataResult(Datas);
            }
            catch
            {
                return new DataResult(DataErrorCode.UNKNOWN_ERROR);
            }
        }
    }
}
