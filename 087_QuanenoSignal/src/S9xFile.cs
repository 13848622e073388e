using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// s9x
    /// </summary>
    public class S9xFile : Signal.Core.absSignalFile
    {
        /// <summary>
        /// file type
        /// </summary>
        public override FileType FileType
        {
            get
            {
                // Fixed type tag for this class.
                return FileType.S9X;
            }
        }


        /// <summary>
        /// file information
        /// </summary>
        public S9xFileInfo Info { get; internal set; }


        /// <summary>
        /// Initializer
        /// </summary>
        public S9xFile() : base()
        {
            // Info is never null after construction.
            Initialization();
        }

        /// <summary>
        /// Initializer
        /// </summary>
        /// <param name="quanenoInfo">quaneno file info</param>
        internal S9xFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            // Info is created here too, in addition to the base setup from quanenoInfo.
            Initialization();
        }


        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Info = new S9xFileInfo();
        }
    }
}
