/*
 * Emits the VloopUntilT_E_Label body, passing true where the other conditional steps pass false,
 * followed by the false path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalVioOnUntilT : StepConditionalVioBase, IUsageRestrictedStep
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "VloopUntilT_E_Label", true))
                .AddCode(codegenFalsePath(provider));
        }
    }
}
