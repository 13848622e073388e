/*
 * Abstract IcBody subclass requiring derived types to answer JumpAddressChange for a given
 * Instruction.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    internal abstract class AbstractElanBody : IcBody
    {
        protected internal abstract bool JumpAddressChange(Instruction instruction);
    }
}
