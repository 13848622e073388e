/*
 * RISC instruction whose IC profile is a settable property rather than fixed.
 */
namespace Quaneno.Assembly.Chips
{
    internal interface IRiscInstImpl : IRiscInstruction
    {
        IcProfile Ic { get; set; }
    }
}
