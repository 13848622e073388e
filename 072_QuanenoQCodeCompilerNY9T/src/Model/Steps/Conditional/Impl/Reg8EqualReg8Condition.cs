/*
 * Compiles an equality test between two 8-bit registers into one compare-and-jump instruction.
 * Both operands are registers, so no reordering is needed, and the expression's operand order is
 * kept as written. Codegen resolves the pages of both halves of each register before emitting.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// condition jmp for each register 8bit
    /// </summary>
    class Reg8EqualReg8Condition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// reg8 == reg8
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression)) return false;

            var binExpr = expr as BinaryEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Both sides must be REGISTER8. A register compared with a number is handled by a
            // different command.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8 &&
                op2.NY9TType == NY9TSymbolType.REGISTER8);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryEqualExpression;

            // Op1 and Op2 are copied in source order. Equality is symmetric, so swapping them
            // would not change the result.
            return new Reg8EqualReg8Condition
            {
                Op1 = binExpr.Op1 as NY9TOperand,
                Op2 = binExpr.Op2 as NY9TOperand
            };

        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var o = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();

            // Each register is looked up twice, as r+"l" and r+"h", to get the pages of its low
            // and high halves.
            var oprRegL = rs.GetRegisterByName(Op1.RegisterValue + "l");
            var oprRegH = rs.GetRegisterByName(Op1.RegisterValue + "h");
            var oprReg2L = rs.GetRegisterByName(Op2.RegisterValue + "l");
            var oprReg2H = rs.GetRegisterByName(Op2.RegisterValue + "h");
            
            // Nine operands are passed: the high page and name, then the low page and name, of the
            // first register; the same four for the second register; and finally the TruePath
            // label.
            return new NyasmCommand("Xi_E_Xj_Label",
                CodegenHelper.AsPageExpression(oprRegH.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(oprRegL.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(oprReg2H.Page),
                CodegenHelper.AsExpression(Op2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(oprReg2L.Page),
                CodegenHelper.AsExpression(Op2.RegisterValue + "L"),
                CodegenHelper.AsExpression(TruePath));
        }
    }
}
