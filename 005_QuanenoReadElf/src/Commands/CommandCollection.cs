using System.Collections.Generic;
using Quaneno.QFile;
using Quaneno.Core;

namespace Quaneno.ReadElf.Commands
{
    /// <summary>
    /// Holds the commands chosen by PrepareCommand. ElfCommand entries run against each parsed
    /// ElfFile, and DbgCommand entries receive the input file name.
    /// </summary>
    class CommandCollection
    {
        public readonly List<IElfFileCommand> ElfCommand = new List<IElfFileCommand>();

        public readonly List<IDbgFileCommand> DbgCommand = new List<IDbgFileCommand>();
    }
}
