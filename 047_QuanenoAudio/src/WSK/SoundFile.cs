using System;
using Quaneno.Util;

namespace Quaneno.Audio.WSK {
    /// <summary>
    /// Sound file base class
    /// </summary>
    public abstract class SoundFile : ISoundFile {
        public String strFileName;

        /// <summary>
        /// Reads this instance.
        /// </summary>
        protected abstract bool Read();

        /// <summary>
        /// Closes the MMIO.
        /// </summary>
        protected abstract void CloseMMIO();

        /// <summary>
        /// Opens the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public virtual bool Open(string fileName) {
            // The name is stored before Read runs so derived readers can use it.
            this.strFileName = fileName;
            try {
                return Read();
            } catch (FaultException<string> ex) {
                // throw ex restarts the stack trace at this line.
                throw ex;
            }
        }

        /// <summary>
        /// Writes the specified out file path.
        /// </summary>
        /// <param name="outFilePath">The out file path.</param>
        public abstract bool Write(string outFilePath);
    }
}
