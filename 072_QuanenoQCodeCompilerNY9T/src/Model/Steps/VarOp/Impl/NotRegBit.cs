/*
 * Handles a unary operation on one bit of a REGISTER and emits one NOT_Ri@n command. The command's
 * arguments are the register's page, its name and the bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class NotRegBit : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER_BIT;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService o = provider.GetService<IOptionService>();

            IRegisterService rs = provider.GetService<IRegisterService>();

            // The register is looked up under its plain name only to read its Page; the bit index
            // is not part of the lookup.
            var reg = rs.GetRegisterByName($"{TargetOp.RegisterValue}");

            return new NyasmCommand(
                    $"NOT_Ri@n",
                    CodegenHelper.AsPageExpression(reg.Page),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterValue}"),
                    CodegenHelper.AsExpression($"{TargetOp.RegisterBitValue}")
                );
        }
    }
}
