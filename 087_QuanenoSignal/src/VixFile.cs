using Quaneno.Core;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// vix file class.
    /// </summary>
    public class VixFile : absSignalFile
    {
        /// <summary>
        /// The data types of the file.
        /// </summary>
        public override FileType FileType => FileType.VIX;

        /// <summary>
        /// The vix file infomation. 
        /// </summary>
        public VixFileInfo Info { get; internal set; }

        /// <summary>
        /// Info is never null after construction, so writers can always emit an info chunk.
        /// </summary>
        public VixFile()
        {
            Initialization();
        }

        /// <summary>
        /// Keeps the creator info read from an existing file instead of building a fresh one.
        /// </summary>
        internal VixFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            Initialization();
        }
        private void Initialization()
        {
            Info = new VixFileInfo();
        }
    }
}
