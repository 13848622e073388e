/*
 * Compiles a test of a single register bit against a one-bit number into one conditional jump. The
 * register is addressed through its high and low halves, each passed with its page, followed by
 * the bit index and the TruePath label.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Supports accepts a REGISTER8_BIT operand on either side of an equality, provided the number
    /// has BitWidth 1. CreateInstance moves the register into Op1.
    /// </summary>
    class Reg8BitEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression)) return false;

            var binExpr = expr as BinaryEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            return (op1.NY9TType == NY9TSymbolType.REGISTER8_BIT &&
                op2.NY9TType == NY9TSymbolType.NUMBER && op2.BitWidth==1)||
                (op1.NY9TType == NY9TSymbolType.NUMBER && op1.BitWidth == 1 && 
                op2.NY9TType == NY9TSymbolType.REGISTER8_BIT);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryEqualExpression;
            // The operands are swapped when the number is written first, for example #1 ==
            // reg.bit, because Codegen reads RegisterValue and RegisterBitValue from Op1.
            if((binExpr.Op1 as NY9TOperand).NY9TType== NY9TSymbolType.REGISTER8_BIT)
            {
                return new Reg8BitEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }else
            {
                return new Reg8BitEqualDataCondition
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

            // The halves are looked up with lowercase suffixes only to get their pages. The
            // emitted names use uppercase suffixes. For a RegisterValue r, the code looks up r+"l"
            // and r+"h" but emits r+"H" and r+"L".
            var oprRegL = rs.GetRegisterByName(Op1.RegisterValue+"l");
            var oprRegH = rs.GetRegisterByName(Op1.RegisterValue + "h");

            // A zero value selects the jump-if-bit-is-0 instruction, and any nonzero value selects
            // the jump-if-bit-is-1 instruction. The operands are the same in both cases: high page
            // and name, low page and name, bit index, label.
            if(Op2.NumberValue==0)
            {
                return new NyasmCommand("Xi@n_0_Label",
                    CodegenHelper.AsPageExpression(oprRegH.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue+"H"),
                    CodegenHelper.AsPageExpression(oprRegL.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue+"L"),
                    CodegenHelper.AsExpression(Op1.RegisterBitValue),
                    CodegenHelper.AsExpression(TruePath));
            }else
            {
                return new NyasmCommand("Xi@n_1_Label",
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
