/*
 * Base for the option part of a ROM image, built around an option object given at construction.
 * Length stays zero unless a derived class sets it, and the default GetBinaryCode returns no bytes
 * and succeeds.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractOptionRom : IRomData
    {
        protected long length;
        /// <summary>
        /// Held as object, so derived classes cast it to the type they expect.
        /// </summary>
        protected object option;

        public long Length
        {
            get { return length; }
        }

        public AbstractOptionRom(object option)
        {
            this.option = option;
        }

        #region IRomData Members

        public virtual bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            return true;
        }

        #endregion

        private void LoadOptionRomXml()
        {
        }
    }
}
