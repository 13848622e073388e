/*
 * Base for the table part of a ROM image. It has zero Length and an empty, successful
 * GetBinaryCode by default, and LoadTableRomXml is an empty hook that derived classes may
 * override.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractTableRom : IRomData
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

        protected virtual void LoadTableRomXml()
        {
        }
    }
}
