/*
 * Base for the start part of a ROM image: Length stays zero until a derived class sets it, and the
 * default GetBinaryCode returns an empty byte list and succeeds, ignoring the project file.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractStartRom : IRomData
    {
        protected long length;

        public long Length
        {
            get { return length; }
        }

        #region IRomData Members

        public virtual bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            return true;
        }

        #endregion
    }
}
