/*
 * Emits Xi_Xj_AND_Data, assigning to an 8-bit register the AND of an 8-bit register and a number.
 * The commutative base class supplies the operands, and this class gives the types and builds the
 * command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignReg8AndDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;

        /// <summary>
        /// Set to NUMBER because the second operand is the number, read through
        /// NumberValue in Codegen.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // Each 8-bit operand is split into its "h" and "l" registers; an operand "a" looks up
            // "ah" and "al" to obtain each half's page.
            var rh = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "h");
            var rl = reigster.GetRegisterByName(this.TargetOp.RegisterValue + "l");
            var xh = reigster.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
            var xl = reigster.GetRegisterByName(this.SourceOp1.RegisterValue + "l");

            // There are nine arguments: page and name of the target's high and low halves, the
            // same for SourceOp1, then the number. The emitted names use upper-case "H"/"L".
            return new NyasmCommand("Xi_Xj_AND_Data",
                CodegenHelper.AsPageExpression(rh.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(rl.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(xh.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(xl.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
            );
        }
    }
}
