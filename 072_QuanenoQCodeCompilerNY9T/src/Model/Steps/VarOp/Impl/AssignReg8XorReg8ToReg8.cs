/*
 * Handles assigning the XOR of two REGISTER8 operands into a third REGISTER8 operand. Codegen
 * expands each of the three names into its h and l registers and resolves six pages in total. It
 * then emits Xi_Xj_XOR_Xk with one page/name pair per register.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 8 Register to 8 Register XOR 8 Register
    /// </summary>
    internal class AssignReg8XorReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        /// <summary>
        /// Every operand must be REGISTER8, because Codegen splits each name into two registers.
        /// </summary>
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var regs = provider.GetService<IRegisterService>();
            // The six lookups come in a fixed order: target, first source, second source, each
            // high then low. The command receives twelve arguments as page/name pairs in that same
            // order. Names such as tH use upper-case suffixes even though the lookups use h and l.
            Register tRegH = regs.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register tRegL = regs.GetRegisterByName(TargetOp.RegisterValue + "l");
            Register s1RegH = regs.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register s1RegL = regs.GetRegisterByName(SourceOp1.RegisterValue + "l");
            Register s2RegH = regs.GetRegisterByName(SourceOp2.RegisterValue + "h");
            Register s2RegL = regs.GetRegisterByName(SourceOp2.RegisterValue + "l");
            return new NyasmCommand("Xi_Xj_XOR_Xk",
                tRegH.Page.AsPageExpression(), (TargetOp.RegisterValue + "H").AsExpression(),
                tRegL.Page.AsPageExpression(), (TargetOp.RegisterValue + "L").AsExpression(),
                s1RegH.Page.AsPageExpression(), (SourceOp1.RegisterValue + "H").AsExpression(),
                s1RegL.Page.AsPageExpression(), (SourceOp1.RegisterValue + "L").AsExpression(),
                s2RegH.Page.AsPageExpression(), (SourceOp2.RegisterValue + "H").AsExpression(),
                s2RegL.Page.AsPageExpression(), (SourceOp2.RegisterValue + "L").AsExpression());
        }
    }
}
