using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// s8lx file
    /// </summary>
    public class S8lxFile : Signal.Core.absSignalFile
    {
        /// <summary>
        /// file type
        /// </summary>
        public override FileType FileType
        {
            get
            {
                // Fixed type tag for this class.
                return FileType.S8LX;
            }
        }


        /// <summary>
        /// file information
        /// </summary>
        public S8lxFileInfo Info { get; internal set; }


        /// <summary>
        /// s8lx file
        /// </summary>
        public S8lxFile() : base()
        {
            // Info always has a default value after construction.
            Initialization();
        }

        /// <summary>
        /// s8lx file
        /// </summary>
        /// <param name="quanenoInfo">file information</param>
        internal S8lxFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            // The default Info is replaced when a reader parses the file.
            Initialization();
        }


        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Info = new S8lxFileInfo();
        }
    }
}
