using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class VarAssignStepHandler : VarAssignStepHandlerBase
    {
        /// <summary>
        /// The array is handed to the base handler in this order. The specific reserved, port and
        /// method forms come first, and NormalAssignCreator, the general form, comes last.
        /// </summary>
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
                new AssignStepCreators.PortWriteCreator(),
                new AssignStepCreators.IdentifierAssignReservedBit(),
                new AssignStepCreators.IdentifierAssignReserved(),
                new AssignStepCreators.MethodInvokeAssign(),
                new AssignStepCreators.NormalAssignCreator()
            };
        }
    }
}
