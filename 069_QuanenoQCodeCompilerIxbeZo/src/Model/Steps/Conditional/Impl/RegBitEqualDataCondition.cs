/*
 * Matches == between a single-bit register variable and a 1-bit number literal, in either order,
 * and emits M_QCI_JmpVarbEquBit jumping to TruePath. CreateInstance moves the RegBit operand into
 * Op1, and Codegen then passes that operand's register and bit position together with the literal.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (1 bit) == Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarbEquBit">M_QCI_JmpVarbEquBit</cite>
    /// </summary>
    internal class RegBitEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Constant true, unaffected by the operands.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The check on the expression type guards the cast that follows.
            if (!(expr is BinaryEqualExpression))
                return false;

            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // The literal must report BitWidth 1. For example, a literal whose BitWidth is larger
            // fails both alternatives, even when the other side is a RegBit.
            return (bexpr.Op1.Type == SymbolType.RegBit && bexpr.Op2.Type == SymbolType.NumberLiteral && bexpr.Op2.BitWidth == 1)
                || (bexpr.Op1.Type == SymbolType.NumberLiteral && bexpr.Op1.BitWidth == 1 && bexpr.Op2.Type == SymbolType.RegBit);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // For 1 == f, the else branch puts f in Op1 and 1 in Op2. Codegen needs this order
            // because it reads RegisterBitValue from Op1.
            if (bexpr.Op1.Type == SymbolType.RegBit)
                return new RegBitEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
            else
                return new RegBitEqualDataCondition() { Op2 = bexpr.Op1, Op1 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Five values are emitted: the FirmwareApi.Var4Bit marker, FBG, the register of Op1,
            // the bit within it from RegisterBitValue, and the literal of Op2. The TruePath
            // parameter follows.
            return new NyasmCommand("M_QCI_JmpVarbEquBit",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var4Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op1.RegisterBitValue),
                        CodegenHelper.AsExpression(Op2.NumberValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
