using Quaneno.Core;

namespace Quaneno.Signal
{
    /// <summary>
    /// s8lm file
    /// </summary>
    public class S8lmFile : Signal.Core.absSignalFile
    {
        /// <summary>
        /// file type
        /// </summary>
        public override FileType FileType
        {
            get
            {
                // Fixed type tag; it does not depend on the file contents.
                return FileType.S8LM;
            }
        }


        /// <summary>
        /// file information
        /// </summary>
        public S8lmFileInfo Info { get; internal set; }


        /// <summary>
        /// s8lm file
        /// </summary>
        public S8lmFile() : base()
        {
            // Info is never null after construction, even before a file is read.
            Initialization();
        }

        /// <summary>
        /// s8lm file
        /// </summary>
        /// <param name="quanenoInfo">file information</param>
        internal S8lmFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            // Info is created here too, and the reader later replaces it with the parsed one.
            Initialization();
        }


        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            Info = new S8lmFileInfo();
        }
    }
}
