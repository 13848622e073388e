/*
 * RISC instruction whose IC profile can be read and set through a property.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Core;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface IRiscInstImpl : IRiscInstruction
    {
        IcProfile Ic { get; set; }
    }
}
