/*
 * Handles assigning a REGISTER8 operand XORed with a constant into a REGISTER8 operand. Codegen
 * splits the target and source names into their h and l registers and resolves each one's page. It
 * then emits Xi_Xj_XOR_Data with four page/name pairs, followed by the constant.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 8 Register to 8 XOR const
    /// </summary>
    internal class AssignReg8XorDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredTargetType
        {
            get { return NY9TSymbolType.REGISTER8; }
        }

        /// <summary>
        /// The first source must also be REGISTER8, because Codegen splits its name into h and l
        /// halves.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp1Type => NY9TSymbolType.REGISTER8;

        /// <summary>
        /// This property returns the number type, and the base
        /// class compares that value against the constant operand.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type => NY9TSymbolType.NUMBER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var regs = provider.GetService<IRegisterService>();
            // Each half is looked up with a lower-case suffix but emitted with an upper-case one.
            // For example, target t and source s give pairs for tH, tL, sH and sL, then the
            // constant, with every page taken from its own lookup.
            Register tReg1 = regs.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register tReg2 = regs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register sReg1 = regs.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register sReg2 = regs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            return new NyasmCommand("Xi_Xj_XOR_Data",
                tReg1.Page.AsPageExpression(), (TargetOp.RegisterValue + "H").AsExpression(),
                tReg2.Page.AsPageExpression(), (TargetOp.RegisterValue + "L").AsExpression(),
                sReg1.Page.AsPageExpression(), (SourceOp1.RegisterValue + "H").AsExpression(),
                sReg2.Page.AsPageExpression(), (SourceOp1.RegisterValue + "L").AsExpression(),
                SourceOp2.NumberValue.AsExpression());
        }
    }
}
