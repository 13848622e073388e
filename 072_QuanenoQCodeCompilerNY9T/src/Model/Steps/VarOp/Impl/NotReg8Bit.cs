/*
 * Handles a unary operation on one bit of a REGISTER8 and emits one NOT_Xi@n command. The command
 * carries both halves of the register as page/name pairs, followed by the bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotReg8Bit : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8_BIT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService o = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();

            var regHPage = rs.GetRegisterByName($"{TargetOp.RegisterValue}h");
            var regLPage = rs.GetRegisterByName($"{TargetOp.RegisterValue}l");

            // Five arguments: high page and name, low page and name, then RegisterBitValue as the
            // last argument.
            return new NyasmCommand(
                    $"NOT_Xi@n",
                    CodegenHelper.AsPageExpression(regHPage.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(regLPage.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L"),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterBitValue}")
                );
        }
    }
}
