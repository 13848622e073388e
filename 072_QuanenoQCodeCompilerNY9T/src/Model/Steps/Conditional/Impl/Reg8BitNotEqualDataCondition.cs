/*
 * Compiles a test that one register bit differs from a one-bit number into one conditional jump.
 * There is no not-equal bit instruction, so Codegen inverts the test: a single bit that is not 0
 * is 1, so reg.bit != #0 becomes the bit-is-1 jump. Operands are matched in either order and moved
 * so that Op1 is always the register bit.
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
    class Reg8BitNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// reg8 != #0 or
        /// #0 != reg8
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any expression other than an inequality is rejected before the casts, so binExpr is
            // never null past this point.
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression)) return false;

            var binExpr = expr as BinaryNotEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Either order matches, but the number must have BitWidth 1. For example, reg.bit !=
            // #1 and #0 != reg.bit pass.
            return (op1.NY9TType == NY9TSymbolType.REGISTER8_BIT &&
                op2.NY9TType == NY9TSymbolType.NUMBER && op2.BitWidth == 1) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER && op1.BitWidth == 1 &&
                op2.NY9TType == NY9TSymbolType.REGISTER8_BIT);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryNotEqualExpression;
            // When the number is written first, the operands are swapped so Codegen can read the
            // register and bit index from Op1.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.REGISTER8_BIT)
            {
                return new Reg8BitNotEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new Reg8BitNotEqualDataCondition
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

            // The pages are found through the lowercase-suffixed half names. The emitted operands
            // use the uppercase forms, for example r+"H" and r+"L" for register r.
            var oprRegL = rs.GetRegisterByName(Op1.RegisterValue + "l");
            var oprRegH = rs.GetRegisterByName(Op1.RegisterValue + "h");

            // The instructions are inverted relative to the equality command: != #0 emits the
            // bit-is-1 jump, and any nonzero Op2 emits the bit-is-0 jump. Both jump to TruePath.
            if (Op2.NumberValue == 0)
            {
                return new NyasmCommand("Xi@n_1_Label",
                    CodegenHelper.AsPageExpression(oprRegH.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(oprRegL.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsExpression(Op1.RegisterBitValue),
                    CodegenHelper.AsExpression(TruePath));
            }
            else
            {
                return new NyasmCommand("Xi@n_0_Label",
                    CodegenHelper.AsPageExpression(oprRegH.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(oprRegL.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsExpression(Op1.RegisterBitValue),
                    CodegenHelper.AsExpression(TruePath));
            }
        }
    }
}
