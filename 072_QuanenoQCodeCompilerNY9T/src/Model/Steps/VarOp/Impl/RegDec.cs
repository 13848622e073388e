/*
 * Emits Ri_Dec for a single register target, which is supplied by the unary base class.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class RegDec : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // The one lookup gives the page that goes before the register's name.
            var x = reigster.GetRegisterByName(this.TargetOp.RegisterValue);
            return new NyasmCommand("Ri_Dec",
                CodegenHelper.AsPageExpression(x.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue));
        }
    }
}
