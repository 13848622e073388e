/*
 * Compiles "register != number" in either order into M_QCI_JmpVarNeqDat on a 4-bit variable.
 * Supports accepts a BinaryNotEqualExpression with one register and one number. CreateInstance
 * moves the register into Op1. Codegen checks both operands with ExpressionAssert.IsNonIsRandom,
 * then emits the jump with FirmwareApi.NotRandom, where the random conditions pass IsRandom.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RegNotEqualDataCondition: AbstractBinaryOperandCondition
    {
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryNotEqualExpression) )
                return false;

            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // Only the register-and-number pairing is accepted. Two registers are left to
            // RegNotEqualRegCondition.
            return ( realExpr.Op1.Type == SymbolType.Register && realExpr.Op2.Type == SymbolType.Number ) ||
            (	realExpr.Op1.Type == SymbolType.Number && realExpr.Op2.Type == SymbolType.Register );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // Because != is symmetric, the swap is harmless. For example, "9 != r" becomes Op1 = r
            // and Op2 = 9, so Codegen can read Op1.RegisterValue and Op2.NumberValue.
            if( realExpr.Op1.Type == SymbolType.Register )
            {
                return new RegNotEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RegNotEqualDataCondition()
                {
                    Op1 = realExpr.Op2,
                    Op2 = realExpr.Op1,
                };
            }

        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {

            // Both operands are checked here, whereas the random conditions check only Op2.
            ExpressionAssert.IsNonIsRandom(Op1);
            ExpressionAssert.IsNonIsRandom(Op2);

            // The command name matches the randoml and randomh not-equal forms. The variable here
            // is the user's register name, and the final argument is NotRandom instead of
            // IsRandom.
            return new NyasmCommand( "M_QCI_JmpVarNeqDat",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var4Bit, 
                    FBG,
                    CodegenHelper.AsExpression(Op1.RegisterValue),
                    CodegenHelper.AsExpression(Op2.NumberValue)
                )
                .Add(
                    PathUtils.ConvertToPathParameter( provider, TruePath )
                )
                .Add(
                    FirmwareApi.NotRandom
                )
            );
        }
    }
}
