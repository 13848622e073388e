/*
 * Compiles an equality test between an 8-bit register and a number, in either order, into one
 * compare-and-jump instruction. The register is passed as its high and low halves, each with its
 * page. The number and the TruePath label follow those halves.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// this class impl the ConditionalCommand.
    /// please see AbstractBinaryOperandConditionalCommand
    /// </summary>
    class Reg8EqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// reg8 == #0xA or 
        /// #0xA == reg8
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression)) return false;

            var binExpr = expr as BinaryEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Only the operand kinds are checked, with no BitWidth limit. For example, reg8 ==
            // #0xA and #0xA == reg8 both match.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8 &&
                op2.NY9TType == NY9TSymbolType.NUMBER) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER &&
                op2.NY9TType == NY9TSymbolType.REGISTER8);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryEqualExpression;
            // When the number comes first, the operands are swapped so Op1 always holds the
            // register and Op2 the number, which is the order Codegen reads them in.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER8)
            {
                return new Reg8EqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new Reg8EqualDataCondition
                {
                    Op1 = binExpr.Op2 as NY9TOperand,
                    Op2 = binExpr.Op1 as NY9TOperand
                };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var o = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();

            // The lowercase-suffixed names are looked up only to get each half's page. The
            // instruction itself receives the uppercase names r+"H" and r+"L".
            var oprRegL = rs.GetRegisterByName(Op1.RegisterValue + "l");
            var oprRegH = rs.GetRegisterByName(Op1.RegisterValue + "h");
            // The operands are, in order: high page, high name, low page, low name, the number
            // from Op2, and the label taken when the register equals it.
            return new NyasmCommand("Xi_E_Data_Label",
                CodegenHelper.AsPageExpression(oprRegH.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(oprRegL.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                CodegenHelper.AsExpression(Op2.NumberValue),
                CodegenHelper.AsExpression(TruePath));
        }
    }
}
