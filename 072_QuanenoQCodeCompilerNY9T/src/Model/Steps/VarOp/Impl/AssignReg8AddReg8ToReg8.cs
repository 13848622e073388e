/*
 * Compiles a REGISTER8 assigned the sum of two REGISTER8 operands to the Xi_Xj_PLUS_Xk Nyasm
 * command, passing each of the three registers as a high half and a low half. Because both source
 * types are equal, the commutative base keeps the sources in written order.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignReg8AddReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // There are six lookups, one per half, each by the operand's register name plus a
            // lowercase h or l suffix. The results supply only the page of each half.
            Register target8H = registerService.GetRegisterByName(this.TargetOp.RegisterValue + "h");
            Register target8L = registerService.GetRegisterByName(this.TargetOp.RegisterValue + "l");
            Register source8AH = registerService.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
            Register source8AL = registerService.GetRegisterByName(this.SourceOp1.RegisterValue + "l");
            Register source8BH = registerService.GetRegisterByName(this.SourceOp2.RegisterValue + "h");
            Register source8BL = registerService.GetRegisterByName(this.SourceOp2.RegisterValue + "l");

            // Twelve arguments in page-name pairs: target high, target low, first source high,
            // first source low, second source high, second source low. The names use uppercase H
            // and L suffixes, so a register named A becomes AH and AL.
            return new NyasmCommand(
                "Xi_Xj_PLUS_Xk",
                new INyasmExpression[]
                    {
                        CodegenHelper.AsPageExpression(target8H.Page),
                        CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"),
                        CodegenHelper.AsPageExpression(target8L.Page),
                        CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"),
                        CodegenHelper.AsPageExpression(source8AH.Page),
                        CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"),
                        CodegenHelper.AsPageExpression(source8AL.Page),
                        CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"),
                        CodegenHelper.AsPageExpression(source8BH.Page),
                        CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "H"),
                        CodegenHelper.AsPageExpression(source8BL.Page),
                        CodegenHelper.AsExpression(this.SourceOp2.RegisterValue + "L")
                    });
        }
    }
}
