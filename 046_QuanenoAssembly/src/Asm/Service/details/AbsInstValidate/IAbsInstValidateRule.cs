/*
 * Validation rule applied to an instruction with its integer arguments and source expressions,
 * with a separate Finish entry point.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    internal interface IAbsInstValidateRule
    {
        void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions);

        void Finish();
    }
}
