/*
 * Compiles a != comparison between two 8-bit register variables into an M_QCI_JmpVarNeqVar jump to
 * TruePath. Supports checks that the expression is an inequality with two RegVariable operands,
 * CreateInstance copies them unchanged into a new condition, and Codegen writes the command with
 * both register numbers.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (8 bit) != variable (8 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarNeqVar">M_QCI_JmpVarNeqVar</cite>
    /// </summary>
    internal class Reg8NotEqualReg8Condition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Always reports true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Rejecting other expression types first keeps the following cast from returning null.
            if (!(expr is BinaryNotEqualExpression))
                return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // This only checks RegVariable on both sides. A literal operand goes to
            // Reg8NotEqualDataCondition instead.
            return (bexpr.Op1.Type == SymbolType.RegVariable && bexpr.Op2.Type == SymbolType.RegVariable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The result of the as-cast is dereferenced directly, so expr must already have passed
            // Supports.
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // No reordering is done because both operands are registers.
            return new Reg8NotEqualReg8Condition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Unlike the data variant of this comparison, no NotRandom group follows the path
            // parameter.
            return new NyasmCommand("M_QCI_JmpVarNeqVar",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var8Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.RegisterValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
