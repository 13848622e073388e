/*
 * Named set of instructions tied to an IC profile, which can list all of its instructions.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    internal interface IInstructionSet
    {
        string Name { get; }

        IcProfile Ic { get; set; }

        IList<IInstruction> GetAll();
    }
}
