/*
 * Base for a ROM table image exposed as IRomData. GetBinaryCode ignores the project file and
 * returns whatever the overridable ConvertRomFlow produces, which by default is no bytes and
 * success. The owner and the start, table, option and data ROM slots are not read here, so a
 * derived class fills them and builds the bytes.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Generator;

namespace Quaneno.NorriTec.Core
{
    public abstract class AbstractBinFileTable : IRomData
    {
        protected long length;
        protected IRomData dataRom;
        protected IRomData optionRom;
        protected object owner;
        protected IRomData startRom;
        protected IRomData tableRom;

        public long Length
        {
            get { return length; }
        }

        public AbstractBinFileTable(object owner)
        {
            this.owner = owner;
        }

        public virtual bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile)
        {
            data = new List<byte>();
            if (!ConvertRomFlow(out data))
            {
                return false;
            }
            return true;
        }

        protected virtual bool ConvertRomFlow(out List<byte> data)
        {
            data = new List<byte>();
            return true;
        }
    }
}
