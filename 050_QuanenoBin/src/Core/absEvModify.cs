/*
 * Base for EV modifiers. Callers construct one with a bin file, set Id, Revision, Config and
 * OtherConfigBlockData, call Execute, and then read EvBuffer.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal abstract class absEvModify
    {
        internal abstract void Execute();

        protected absEvModify(IBinFile binFile)
        {
            BinFile = binFile;
        }

        /// <summary>
        /// Setters are reachable within the assembly, but the protected getters let only subclasses
        /// read these values.
        /// </summary>
        protected internal EvId Id { protected get; set; }
        protected internal ChipRevision Revision { protected get; set; }

        protected IBinFile BinFile { get; private set; }

        internal ByteBuffer EvBuffer { get; set; }
        protected internal IConfigData Config { protected get; set; }
        protected internal Dictionary<string, byte[]> OtherConfigBlockData { protected get; set; }
    }
}
