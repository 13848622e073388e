/*
 * Emits Xi_Xj_SUB_Xk for subtracting one REGISTER8 operand from another into a third. Every
 * REGISTER8 is handled as a pair of high and low registers.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8SubReg8ToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.REGISTER8; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.REGISTER8; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER8; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // There are six lookups, two per operand, with h or l appended to the name. An operand
            // v yields vh and vl, while the command text spells them vH and vL.
            var tHigh = _registers.GetRegisterByName(TargetOp.RegisterValue + "h");
            var tLow = _registers.GetRegisterByName(TargetOp.RegisterValue + "l");

            var iHigh = _registers.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var iLow = _registers.GetRegisterByName(SourceOp1.RegisterValue + "l");

            var jHigh = _registers.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var jLow = _registers.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // Twelve arguments in three groups of four: the target, then the first source, then
            // the second source. Each group runs high page, high name, low page, low name.
            return new NyasmCommand("Xi_Xj_SUB_Xk",
                CodegenHelper.AsPageExpression(tHigh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(tLow.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(iHigh.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(iLow.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(jHigh.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(jLow.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")

                );
        }
    }
}
