/*
 * Compiles "register != register" into an M_QCI_JmpVarNeqVar jump on two 4-bit variables. Supports
 * requires a BinaryNotEqualExpression whose operands are both registers. CreateInstance copies
 * them unchanged, and Codegen passes both register names and the TruePath target.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RegNotEqualRegCondition: AbstractBinaryOperandCondition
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

            // Register-versus-number inequality is not matched here. RegNotEqualDataCondition
            // handles it.
            return (realExpr.Op1.Type == SymbolType.Register && realExpr.Op2.Type == SymbolType.Register);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // The operands keep their source order. Since != is symmetric, no reordering is
            // needed.
            return new RegNotEqualRegCondition()
            {
                Op1 = realExpr.Op1,
                Op2 = realExpr.Op2,
            };
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // No randomness flag is appended after the path, unlike RegNotEqualDataCondition.
            return new NyasmCommand("M_QCI_JmpVarNeqVar",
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
