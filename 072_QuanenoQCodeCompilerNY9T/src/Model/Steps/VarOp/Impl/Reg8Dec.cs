/*
 * Emits Xi_Dec for an 8-bit register target, which is supplied by the unary base class. The
 * register is passed as its high and low halves.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class Reg8Dec : AbstractUnaryOperationCommand
    {
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // The operand "a" resolves to "ah" and "al". The command takes each half's page and an
            // upper-case name, high half first.
            var x = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "h");
            var y = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "l");

            return new NyasmCommand("Xi_Dec",
                CodegenHelper.AsPageExpression(x.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(y.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"));
        }
    }
}
