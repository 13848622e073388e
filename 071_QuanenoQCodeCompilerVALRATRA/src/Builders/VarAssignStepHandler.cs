/*
 * Gives the base assignment handler its list of thirteen creators. The list runs from compound and
 * reserved-bit forms, through port writes and method invokes, to the general assignment creator.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    /// <summary>
    /// Picks the VALRATRA creators for assignment steps. The order matters if the base handler uses the
    /// first creator that accepts a step.
    /// </summary>
    class VarAssignStepHandler : Compiler.Builders.VarAssignStepHandlerBase
    {
        protected override IVarAssignStepCreator[] GetCreators()
        {
            // A new array of new creators is built on every call, and none of them takes
            // constructor arguments. NormalAssignCreator sits at the end, after every more
            // specific form.
            return new IVarAssignStepCreator[]
            {
                new AssignStepCreators.CompoundNumber(),
                new AssignStepCreators.ReservedBitAssignNumber(),
                new AssignStepCreators.ReservedBitAssignReservedBit(),
                new AssignStepCreators.ReservedBitAssignIdentifierBit(),
                new AssignStepCreators.ReservedBitAssignIdentifier(),
                new AssignStepCreators.ReservedAssignNumber(),
                new AssignStepCreators.ReservedAssignIdentifier(),
                new AssignStepCreators.ReservedAssignFrequency(),
                new AssignStepCreators.PortWriteCreator(),
                new AssignStepCreators.IdentifierAssignReservedBit(),
                new AssignStepCreators.IdentifierAssignReserved(),
                new AssignStepCreators.MethodInvokeAssign(),
                new AssignStepCreators.NormalAssignCreator(),
            };
        }
    }
}
