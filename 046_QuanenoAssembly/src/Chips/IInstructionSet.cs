/*
 * Named instruction set with a settable IC profile, listing its instructions and finding RISC
 * instructions by mnemonic.
 */
namespace Quaneno.Assembly.Chips
{
    using System.Collections.Generic;

    internal interface IInstructionSet
    {
        IcProfile Ic { get; set; }
        string Name { get; }

        IList<IInstruction> GetAll();

        IRiscInstruction GetRiscInst(string mnemonic);
    }
}
