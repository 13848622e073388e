/*
 * Supplies the NY45 assignment-step creators to the shared assignment handler. The list runs from
 * special forms (compound numbers, reserved-bit and reserved-register assignments, frequency, port
 * writes) through identifier-from-reserved and method-call assignments, and ends with
 * NormalAssignCreator as the general case.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Builders.AssignStepCreators;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class VarAssignStepHandler : VarAssignStepHandlerBase
    {
        /// <summary>
        /// Builds a new array on each call, in the order that the grouping comments mark out;
        /// NormalAssignCreator stays as the final entry.
        /// </summary>
        protected override IVarAssignStepCreator[] GetCreators()
        {
            var creators = new IVarAssignStepCreator[]
            {
                //優先處理
                new CompoundNumber(),
                new ReservedBitAssignNumberCreator(),
                
                new ReservedBitAssignReservedBit(),
                new ReservedBitAssignIdentifierBit(),
                new ReservedBitAssignIdentifier(),
                new ReservedAssignNumber(),
                new ReservedAssignIdentifier(),
                new ReservedAssignFrequency(),
                new PortWriteCreator(),

                ///中置處理
                new IdentifierAssignReservedBit(),
                new IdentifierAssignReserved(),
                new MethodInvokeAssign(),

                ///最後處理
                new NormalAssignCreator()
            };
            return creators;
        }

    }
}
