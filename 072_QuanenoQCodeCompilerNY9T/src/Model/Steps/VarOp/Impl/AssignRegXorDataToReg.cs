/*
 * Two assignment commands, each compiling an xor into one instruction: the first handles register
 * xor number, the second register xor register. The Required properties declare which operand
 * kinds each command needs. Codegen reads TargetOp, SourceOp1 and SourceOp2, and looks up each
 * register by its full name to get its page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// this part implement the semantic x = y xor #n
    /// </summary>
    class AssignRegXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        /// <summary>
        /// The target and the first source must be registers, and the second source a number, as in
        /// x = y xor #n.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp1Type { get ; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredTargetType { get;} = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredSourceOp2Type {
            get;
        } = NY9TSymbolType.NUMBER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var o = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            // Registers are looked up by their full name here, unlike the 8-bit condition
            // commands, which look up the two halves separately.
            var targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            var sourceReg = rs.GetRegisterByName(SourceOp1.RegisterValue);
            // The operands are, in order: target page and name, source page and name, then the
            // number from SourceOp2.
            return new NyasmCommand("Ri_Rj_XOR_Data",
                CodegenHelper.AsPageExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(sourceReg.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }
    }
    /// <summary>
    /// A register-only variant, x = y xor z, in which all three operands must be registers.
    /// </summary>
    class AssignRegXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredSourceOp2Type
        {
            get;
        } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var o = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();
            var targetReg = rs.GetRegisterByName(TargetOp.RegisterValue);
            var sourceReg1 = rs.GetRegisterByName(SourceOp1.RegisterValue);
            var sourceReg2 = rs.GetRegisterByName(SourceOp2.RegisterValue);
            // The operands are, in order: target page and name, first source page and name, second
            // source page and name. Each page comes from the register looked up above.
            return new NyasmCommand("Ri_Rj_XOR_Rk",
                CodegenHelper.AsPageExpression(targetReg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(sourceReg1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(sourceReg2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }
    }
}
