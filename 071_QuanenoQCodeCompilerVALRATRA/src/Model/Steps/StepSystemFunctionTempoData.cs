/*
 * Represents a tempo step whose validation always reports SupportedOnNy7Only, whatever the chip
 * family or its operands. It overrides neither codegen nor the path restrictions.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionTempoData : StepSystemFunction
    {
         public StepSystemFunctionTempoData(Quaneno.Core.ITextLocation location, int value)
        {
            Location = location;
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // There is no chip-family check here; the error is added on every call.
            ec.Add(Location, QCodeErrorId.SupportedOnNy7Only);
        }
    }
}
