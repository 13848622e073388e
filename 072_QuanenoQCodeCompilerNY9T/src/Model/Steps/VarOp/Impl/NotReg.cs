/*
 * Handles a unary operation whose target is a REGISTER and emits one NOT_Ri command. The command
 * carries the register's page and then its name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotReg : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            IOptionService o = provider.GetService<IOptionService>();

            // The register is looked up under its plain name, with no h/l suffix, only to read its
            // Page.
            var reg = rs.GetRegisterByName($"{TargetOp.RegisterValue}");

            return new NyasmCommand(
                    $"NOT_Ri",
                    CodegenHelper.AsPageExpression(reg.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}")
                );
        }
    }
}
