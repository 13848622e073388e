/*
 * Supplies the NY6 list of assignment-step creators to the shared variable-assignment handler.
 * GetCreators builds a fresh array of fourteen creators on every call. Compound-number comes
 * first, then the reserved-bit and reserved-register forms, port writes, identifier-from-reserved
 * forms and method-invoke assignment, with NormalAssignCreator last. The base handler receives the
 * creators in exactly this array order.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    class VarAssignStepHandler : Quaneno.QCode.Compiler.Builders.VarAssignStepHandlerBase
    {
        protected override IVarAssignStepCreator[] GetCreators()
        {
            return new IVarAssignStepCreator[]{ 
                new AssignStepCreators.CompoundNumber(),
                new AssignStepCreators.ReservedBitAssignReservedBit(),
                new AssignStepCreators.ReservedBitAssignIdentifierBit(),
                new AssignStepCreators.ReservedBitAssignIdentifier(),
                new AssignStepCreators.ReservedBitAssignNumberCreator(),
                new AssignStepCreators.ReservedAssignNumber(),
                new AssignStepCreators.ReservedAssignIdentifier(),
                new AssignStepCreators.ReservedAssignFrequency(),
                new AssignStepCreators.ReservedAssignAddExpr(),
                new AssignStepCreators.PortWriteCreator(),
                new AssignStepCreators.IdentifierAssignReservedBit(),
                new AssignStepCreators.IdentifierAssignReserved(),
                new AssignStepCreators.MethodInvokeAssign(),
                new AssignStepCreators.NormalAssignCreator()
            };
        }
    }
}
