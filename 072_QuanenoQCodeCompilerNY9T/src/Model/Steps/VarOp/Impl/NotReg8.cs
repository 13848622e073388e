/*
 * Handles a unary operation whose target is a REGISTER8 and emits one NOT_Xi command covering both
 * halves of the register. The arguments are the high half's page and name, then the low half's
 * page and name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotReg8 : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService o = provider.GetService<IOptionService>();
            IRegisterService rs = provider.GetService<IRegisterService>();

            // Lowercase h/l names are used for the page lookup, while uppercase H/L are emitted.
            // For r3, the code looks up r3h and r3l but emits r3H and r3L.
            var regHPage = rs.GetRegisterByName($"{TargetOp.RegisterValue}h");
            var regLPage = rs.GetRegisterByName($"{TargetOp.RegisterValue}l");

            return new NyasmCommand(
                    $"NOT_Xi",
                    CodegenHelper.AsPageExpression(regHPage.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}H"),
                    CodegenHelper.AsPageExpression(regLPage.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}L")
                );
        }
    }
}
