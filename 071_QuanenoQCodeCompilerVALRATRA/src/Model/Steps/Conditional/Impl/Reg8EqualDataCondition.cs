/*
 * Compiles an equality test between a register and a number into an M_QCI_JmpVarEquDat jump.
 * Supports accepts the number on either side, and CreateInstance puts the register in Op1. Codegen
 * emits the literal 1, FBG, the register's page and name and the number, then the TruePath
 * parameters and a closing 0.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class Reg8EqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryEqualExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            return (binaryOperandCondition.Op1.Type == SymbolType.Register && binaryOperandCondition.Op2.Type == SymbolType.NUMBER) ||
                (binaryOperandCondition.Op1.Type == SymbolType.NUMBER && binaryOperandCondition.Op2.Type == SymbolType.Register);
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            // Swapping here means Op1 is always the register and Op2 the number in Codegen,
            // whichever order the expression used.
            if (condition.Op1.Type == SymbolType.Register)
                return new Reg8EqualDataCondition { Op1 = condition.Op1, Op2 = condition.Op2 };
            else
                return new Reg8EqualDataCondition { Op1 = condition.Op2, Op2 = condition.Op1 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            // The page comes from the register found by Op1's name with "l" appended.
            var targetReg = regService.GetRegisterByName(Op1.RegisterValue + "l");
            // The trailing constant 0 after the path parameters belongs to this command only; the
            // other jump conditions shown here end with the path parameters.
            return new NyasmCommand("M_QCI_JmpVarEquDat",
                new INyasmExpression[]{
                CodegenHelper.AsExpression(1), FBG, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)
            }.Concat(
            PathUtils.ConvertToPathParameter(provider, TruePath)
            ).Concat(new INyasmExpression[] { CodegenHelper.AsExpression(0) }));
        }
    }
}
