/*
 * Abstract base for sound file readers. Open records the path in strFileName, hands off to the
 * subclass's Read and returns its result, and lets a FaultException<string> from reading reach the
 * caller. Subclasses also supply Close and Write.
 */
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Md2FileConverter.SoundFile
{
    public abstract class SoundFile
    {
        protected abstract bool Read(IProgressHandler handler = null, CancellationToken cancellationToken = default);
        protected abstract void Close();

        public string strFileName { get; set; }

        public virtual bool Open(string filePath, IProgressHandler handler = null, CancellationToken cancellationToken = default)
        {
            this.strFileName = filePath;

            try
            {
                return Read(handler, cancellationToken);
            }
            catch (FaultException<string> ex)
            {
                throw ex;
            }
        }

        public abstract bool Write(string outFilePath);
    }
}
