/*
 * Compiles a > comparison of a 4-bit Variable against a number literal into an M_QCI_JmpVarGtDat
 * jump to TruePath. Only the variable-first form is accepted, so the operands go straight from the
 * expression into a new instance, and Codegen emits the register, the literal and the path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) greater Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarGtDat">M_QCI_JmpVarGtDat</cite>
    /// </summary>
    internal class RegGreaterDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Constant true value.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Only BinaryGreaterExpression passes, which also protects the cast that follows.
            if (!(expr is BinaryGreaterExpression))
                return false;

            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;
            // Ordering comparisons are not symmetric, and there is no swap here. For example, v >
            // 3 matches, but 3 > v fails this test.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.NumberLiteral);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The as-cast result is used without a null check, so expr must already have been
            // accepted by Supports.
            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;
            return new RegGreaterDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The arguments are Var4Bit, FBG, the register of Op1 and the literal of Op2, with the
            // TruePath parameter added as a second group.
            return new NyasmCommand("M_QCI_JmpVarGtDat",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var4Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.NumberValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
