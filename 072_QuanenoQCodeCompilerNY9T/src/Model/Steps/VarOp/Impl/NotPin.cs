/*
 * Handles a unary operation whose target is a PIN and emits one NOT_Px@n command. The command's
 * two arguments are the pin's port and its Feet value, in that order.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotPin : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.PIN;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                    $"NOT_Px@n",
                    CodegenHelper.AsExpression($"{TargetOp.PinValue.Port}"),
                    CodegenHelper.AsExpression($"{TargetOp.PinValue.Feet}")
                );
        }
    }
}
