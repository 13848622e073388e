/*
 * Handles != between a single-bit register variable and a 1-bit number literal, accepting either
 * operand first, and produces M_QCI_JmpVarbNeqBit branching to TruePath. Supports validates the
 * operand kinds and literal width. CreateInstance normalises the RegBit operand into Op1, so
 * Codegen can address its register and bit position.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (1 bit) != Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarbNeqBit">M_QCI_JmpVarbNeqBit</cite>
    /// </summary>
    internal class RegBitNotEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Returns true with no condition attached.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Other expression kinds return false before the cast is attempted.
            if (!(expr is BinaryNotEqualExpression))
                return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // Either side may hold the RegBit, but the literal must have BitWidth 1. A RegBit
            // compared with a wider literal is not handled here.
            return (bexpr.Op1.Type == SymbolType.RegBit && bexpr.Op2.Type == SymbolType.NumberLiteral && bexpr.Op2.BitWidth == 1)
                || (bexpr.Op1.Type == SymbolType.NumberLiteral && bexpr.Op1.BitWidth == 1 && bexpr.Op2.Type == SymbolType.RegBit);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // When the literal comes first, the operands are swapped so that Op1 is always the
            // RegBit. For example, 0 != f is stored as Op1 = f, Op2 = 0.
            if (bexpr.Op1.Type == SymbolType.RegBit)
                return new RegBitNotEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
            else
                return new RegBitNotEqualDataCondition() { Op2 = bexpr.Op1, Op1 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register number and RegisterBitValue both come from Op1, and the literal comes
            // from Op2. The marker passed is FirmwareApi.Var4Bit, and no NotRandom group follows
            // the path.
            return new NyasmCommand("M_QCI_JmpVarbNeqBit",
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
