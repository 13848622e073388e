/*
 * Compiles "register < register" into an M_QCI_JmpVarLtVar jump on two 4-bit variables, keeping
 * the source order. Supports accepts only a BinaryLessExpression with two register operands.
 * CreateInstance copies them as written, and Codegen emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RegLessRegCondition: AbstractBinaryOperandCondition
    {
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryLessExpression) )
                return false;

            BinaryLessExpression realExpr = expr as BinaryLessExpression;

            // A comparison with a number or system symbol on either side does not match.
            return (realExpr.Op1.Type == SymbolType.Register && realExpr.Op2.Type == SymbolType.Register);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryLessExpression realExpr = expr as BinaryLessExpression;

            // No swap is made, because "a < b" reordered would mean "b < a".
            return new RegLessRegCondition()
            {
                Op1 = realExpr.Op1,
                Op2 = realExpr.Op2,
            };
        }


        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // The register names are emitted in operand order, followed only by the TruePath path.
            return new NyasmCommand("M_QCI_JmpVarLtVar",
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
