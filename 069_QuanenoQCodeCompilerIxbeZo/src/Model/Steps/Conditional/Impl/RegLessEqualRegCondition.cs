/*
 * Compiles "register <= register" into an M_QCI_JmpVarLeqVar jump that compares two 4-bit
 * variables. Supports accepts only a BinaryLessOrEqualExpression with both operands of type
 * SymbolType.Register. CreateInstance copies them in source order. Codegen passes both register
 * names and the TruePath target, and there is no Validate or CollectInformation override.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RegLessEqualRegCondition: AbstractBinaryOperandCondition
    {
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryLessOrEqualExpression) )
                return false;

            BinaryLessOrEqualExpression realExpr = expr as BinaryLessOrEqualExpression;

            // A comparison of a register with a number or a system symbol is rejected here.
            return (realExpr.Op1.Type == SymbolType.Register && realExpr.Op2.Type == SymbolType.Register);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryLessOrEqualExpression realExpr = expr as BinaryLessOrEqualExpression;

            // The operands are not swapped, because <= is not symmetric. "a <= b" must stay Op1 =
            // a and Op2 = b, or the comparison would be reversed.
            return new RegLessEqualRegCondition()
            {
                Op1 = realExpr.Op1,
                Op2 = realExpr.Op2,
            };
        }


        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Op1 and Op2 are passed in that order, and no randomness flag is appended, unlike the
            // data comparisons.
            return new NyasmCommand("M_QCI_JmpVarLeqVar",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var4Bit,
                    FBG,
                    CodegenHelper.AsExpression(Op1.RegisterValue),
                    CodegenHelper.AsExpression(Op2.RegisterValue)
                )
                .Add( PathUtils.ConvertToPathParameter( provider, TruePath ) )
                );
        }

    }
}
