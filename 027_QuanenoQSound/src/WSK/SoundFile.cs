/*
 * Base for a sound file: Open records the path and reads through the subclass's Read, and any
 * FaultException<string> from Read is passed back up to the caller.
 */
using Quaneno.Util;

namespace Quaneno.QSound.WSK
{
    public abstract class SoundFile : ISoundFile
    {
        public string strFileName;

        public virtual bool Open(string fileName)
        {
            strFileName = fileName;
			try
			{
				return Read();
			}
			catch (FaultException<string> e)
			{
				throw e;
			}
        }

        protected abstract bool Read();

        protected abstract void CloseMMIO();
        public abstract bool Write(string outFilePath);
    }
}
