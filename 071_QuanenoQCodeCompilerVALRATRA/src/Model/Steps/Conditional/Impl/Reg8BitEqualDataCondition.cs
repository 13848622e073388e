/*
 * Compiles an equality test between a single bit of a variable and a one-bit number into an
 * M_QCI_JmpVarbEquBit jump. Supports accepts the pattern with the number on either side, and
 * CreateInstance puts the variable in Op1. Codegen looks up the register page and emits the jump
 * with the TruePath parameters appended.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class Reg8BitEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {

        protected override bool Supports(Quaneno.QCode.Compiler.Model.IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression))
            {
                return false;
            }
            Quaneno.QCode.Compiler.Model.BinaryEqualExpression binaryOperandCondition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            // A number whose BitWidth is anything other than 1 fails here, so wider constants
            // compared with a variable are not matched by this class.
            return
                (binaryOperandCondition.Op1.Type == SymbolType.Variable && binaryOperandCondition.Op2.Type == SymbolType.NUMBER && binaryOperandCondition.Op2.BitWidth == 1) ||
                (binaryOperandCondition.Op1.Type == SymbolType.NUMBER && binaryOperandCondition.Op1.BitWidth == 1 && binaryOperandCondition.Op2.Type == SymbolType.Variable);
        }
        public override Quaneno.QCode.Compiler.Model.IOperandCommand CreateInstance(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            var condition = expr as Quaneno.QCode.Compiler.Model.BinaryEqualExpression;
            if (condition.Op1.Type == SymbolType.Variable)
                return new Reg8BitEqualDataCondition { Op1 = condition.Op1, Op2 = condition.Op2 };
            else
                return new Reg8BitEqualDataCondition { Op1 = condition.Op2, Op2 = condition.Op1 };
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            // The page lookup uses the register name with "l" appended; the bit position comes
            // separately from Op1.RegisterBitValue.
            var targetReg = regService.GetRegisterByName(Op1.RegisterValue + "l");
            // Operand order is the literal 1, FBG, the page, the register name, the bit index and
            // the compared number, followed by the TruePath parameters.
            return new NyasmCommand("M_QCI_JmpVarbEquBit",
                new INyasmExpression[]{
                CodegenHelper.AsExpression(1), FBG, CodegenHelper.AsExpression(targetReg.Page), CodegenHelper.AsExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op1.RegisterBitValue), CodegenHelper.AsExpression(Op2.NumberValue)
            }.Concat(
            PathUtils.ConvertToPathParameter(provider, TruePath)
            ));
        }
    }
}
