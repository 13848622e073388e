using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.TELTENIX
{
    /// <summary>
    /// Holds the error collector and the object generator for one TELTENIX run, both set by the caller
    /// before use.
    /// </summary>
    internal class NYASMImp
    {
        public IErrorCollect ErrorCollection { get; set; }

        public IBinFileGenerator BinFileGenerator { get; set; }

    }
}
