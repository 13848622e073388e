/*
 * Handles a unary operation whose target is a PORT and emits one NOT_Px command. The command's
 * only argument is the target's port value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotPort : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PORT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                    $"NOT_Px",
                    CodegenHelper.AsExpression($"{TargetOp.PortValue}")
                );
        }
    }
}
