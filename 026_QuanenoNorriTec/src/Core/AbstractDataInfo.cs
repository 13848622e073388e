/*
 * Base for a data block with a file name, start address and length; the default GetBinaryCode
 * yields no bytes and succeeds, so derived classes supply the content. Length is not computed from
 * the data, only set through its property.
 */
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractDataInfo
    {
        protected int length;
        protected int startAddress;
        /// <summary>
        /// Set only by the constructor and not exposed, so only derived classes read it.
        /// </summary>
        protected string fileName = string.Empty;

        public int StartAddress
        {
            get { return startAddress; }
            set { startAddress = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public AbstractDataInfo(string fileName, int startAddress)
        {
            this.fileName = fileName;
            this.startAddress = startAddress;
        }

        public virtual bool GetBinaryCode(out List<byte> data)
        {
            data = new List<byte>();
            return true;
        }
    }
}
