/*
 * Emits Xi_Xj_AND_Xk, assigning to an 8-bit register the AND of two 8-bit registers. The
 * commutative base class supplies the operands; this class gives the types and builds the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AndReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // Each of the three 8-bit operands resolves to two registers, "h" and "l" appended to
            // its name, so six lookups are done, each to get that half's page.
            var rh = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "h");
            var rl = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "l");
            var xh = reigster.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
            var xl = reigster.GetRegisterByName(this.SourceOp1.RegisterValue + "l");
            var yh = reigster.GetRegisterByName(this.SourceOp2.RegisterValue + "h");
            var yl = reigster.GetRegisterByName(this.SourceOp2.RegisterValue + "l");

            // There are twelve arguments, page and name for each half in turn: target high, target
            // low, SourceOp1 high and low, then SourceOp2 high and low.
            return new NyasmCommand("Xi_Xj_AND_Xk",
                CodegenHelper.AsPageExpression(rh.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(rl.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(xh.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(xl.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(yh.Page),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(yl.Page),
                CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "L")
            );
        }
    }
}
