/*
 * Compiles a greater-than test between an 8-bit register and a number into one compare-and-jump
 * instruction. The register's halves are passed with their pages, followed by the number and the
 * label.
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
    class Reg8GreaterDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// reg8 > #0xA
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterExpression)) return false;

            var binExpr = expr as BinaryGreaterExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Only the form reg8 > number is matched. Greater-than is not symmetric, so #0xA >
            // reg8 is not accepted, and CreateInstance never swaps the operands.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8 &&
                op2.NY9TType == NY9TSymbolType.NUMBER);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryGreaterExpression;

            return new Reg8GreaterDataCondition
            {
                Op1 = binExpr.Op1 as NY9TOperand,
                Op2 = binExpr.Op2 as NY9TOperand
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var o = provider.GetService<IOptionService>();
            var rs = provider.GetService<IRegisterService>();

            // These lookups only get the pages of the halves. The emitted names use the uppercase
            // suffixes r+"H" and r+"L".
            var oprRegL = rs.GetRegisterByName(Op1.RegisterValue + "l");
            var oprRegH = rs.GetRegisterByName(Op1.RegisterValue + "h");
            // The jump to TruePath is taken when the register value is greater than Op2's number.
            return new NyasmCommand("Xi_G_Data_Label",
                CodegenHelper.AsPageExpression(oprRegH.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(oprRegL.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                CodegenHelper.AsExpression(Op2.NumberValue),
                CodegenHelper.AsExpression(TruePath));
        }
    }
}
