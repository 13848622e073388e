using Quaneno.Core;
namespace Quaneno.Signal.Core
{
    /// <summary>Provides functionality to open and read RIFF-based signal files.</summary>
    abstract class absSignalFileReader : QuanenoRiffFileReader
    {
        /// <summary>Provides a constructor for a new Signal.Core file reader.</summary>
        /// <param name="fileName">Provides a way to set the base file name for this reader.</param>
        protected absSignalFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>Provides a constructor for a new Signal.Core file reader.</summary>
        /// <param name="inStream">Provides a way to set the base stream for this reader.</param>
        /// <param name="releaseStream">Provides a way to set the release-stream mode for the base stream.</param>
        protected absSignalFileReader(System.IO.Stream inStream, bool releaseStream = true) : base(inStream, releaseStream)
        {
        }

        /// <summary>Provides a way to retrieve the base file object for the read operation.</summary>
        protected internal ISignalFile File
        {
            // Stays null until a derived reader assigns it, because neither constructor here sets
            // it, so readers must set it before anything reads it.
            get;
            // Only this class and its subclasses can assign it; other code in the assembly can
            // read it but not replace it.
            protected set;
        }
    }
}
namespace Quaneno.Signal.Core
{
    /// <summary>Provides a way to open and read a single signal file.</summary>
    abstract class absQuanenoPastRiffFileReader : QuanenoPastRiffFileReader
    {
        /// <summary>Provides a way to retrieve the base file object for the read operation.</summary>
        protected internal ISignalFile File
        {
            // Null after construction; a derived reader must assign it before use, as neither
            // constructor sets it.
            get;
            // Assignment is limited to this class and its subclasses.
            protected set; 
        }

        /// <summary>Provides a constructor for a new QuanenoPastRiffFileReader object.</summary>
        /// <param name="fileName">Provides a way to pass in the file name used in this object.</param>
        protected absQuanenoPastRiffFileReader(string fileName) : base(fileName)
        {
        }

        /// <summary>Provides a constructor for a new QuanenoPastRiffFileReader object.</summary>
        /// <param name="inStream">Provides a way to pass in the stream used in this object.</param>
        /// <param name="releaseStream">Provides a way to set the stream release mode on this object.</param>
        protected absQuanenoPastRiffFileReader(System.IO.Stream inStream, bool releaseStream = true) : base(inStream, releaseStream)
        {
        }
    }
}
