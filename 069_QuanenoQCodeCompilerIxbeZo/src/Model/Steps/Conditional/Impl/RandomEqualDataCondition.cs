/*
 * Matches "random == number" in either order and compiles it into a generic variable-equals-data
 * jump that reads the R_SYS_Random register. Supports screens the expression, and CreateInstance
 * puts the system symbol in Op1. Validate requires the Micom option. Codegen checks Op2, then
 * emits M_QCI_JmpVarEquDat on an 8-bit variable, flagged with FirmwareApi.IsRandom.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RandomEqualDataCondition: AbstractBinaryOperandCondition
    {
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryEqualExpression) )
                return false;

            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // The comparison with "random" is case-insensitive and exact, so "randomh" and
            // "randoml" do not match here. Those symbols are handled by their own condition
            // classes.
            return (
                realExpr.Op1.Type == SymbolType.System && string.Compare("random", realExpr.Op1.RegisterValue, true) == 0 &&
                realExpr.Op2.Type == SymbolType.Number
            ) ||
            (	
                realExpr.Op1.Type == SymbolType.Number && 
                realExpr.Op2.Type == SymbolType.System && string.Compare("random", realExpr.Op2.RegisterValue, true) == 0 
            );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // Normalizes the order so that Op2 always holds the number used by Codegen. For
            // example, "7 == random" becomes Op1 = random and Op2 = 7.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new RandomEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RandomEqualDataCondition()
                {
                    Op1 = realExpr.Op2,
                    Op2 = realExpr.Op1,
                };
            }

        }

        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);

            var option = provider.GetService<IOptionService>();

            // Picks whichever operand is the system symbol, so the error points at "random"
            // whatever the operand order is.
            var sys = Op1.Type == SymbolType.System ? Op1 : Op2;

            // If the Micom option is not set, one error is added, with the option's QcText as its
            // argument. There is no CPU-level check after it, unlike the randomh forms.
            if( !option.IsOptionSet( OptionId.Micom ) )
            {
                ec.Add( sys.Location, QCodeErrorId.INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE, OptionId.Micom.QcText() );
            }

            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {

            // Op2 is checked with ExpressionAssert.IsNonIsRandom before any code is built.
            ExpressionAssert.IsNonIsRandom(Op2);

            // The whole R_SYS_Random register is compared as an 8-bit value. In contrast, randoml
            // reads it as 4 bits and randomh reads the 4-bit value at R_SYS_Random + 1. The
            // trailing IsRandom argument sets this apart from register tests such as
            // RegNotEqualDataCondition, which pass NotRandom.
            return new NyasmCommand("M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var8Bit,
                    FBG,
                    CodegenHelper.AsExpression( "R_SYS_Random" ),
                    CodegenHelper.AsExpression(Op2.NumberValue)
                )
                .Add(
                    PathUtils.ConvertToPathParameter( provider, TruePath )
                )
                .Add( 
                    FirmwareApi.IsRandom
                )
            );
        }

    }
}
