/*
 * Emits Mode_Slow, but validate reports DEPRECATED_FUNCTION for every instance. Nothing is
 * recorded during collection.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionSlowMode: StepSystemFunction
    {

        public StepSystemFunctionSlowMode()
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The error is added without any condition, unlike the context-dependent checks in
            // other steps.
            ec.Add(Location, QCodeErrorId.DEPRECATED_FUNCTION);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            //Nothing to do
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Mode_Slow");
        }
    }
}
