/*
 * Matches "randoml == number" in either order and compiles it into a 4-bit equality jump on
 * R_SYS_Random itself. Supports filters the expression, and CreateInstance places the system
 * symbol in Op1. Validate requires the Micom option but, unlike randomh, sets no minimum value for
 * it. Codegen checks Op2 and emits M_QCI_JmpVarEquDat with the IsRandom flag.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RandomLEqualDataCondition: AbstractBinaryOperandCondition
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

            // "randoml" must match exactly, ignoring case, so "random" and "randomh" are left to
            // their own classes.
            return (
                realExpr.Op1.Type == SymbolType.System && string.Compare("randoml", realExpr.Op1.RegisterValue, true) == 0 &&
                realExpr.Op2.Type == SymbolType.Number
            ) ||
            (	
                realExpr.Op1.Type == SymbolType.Number && 
                realExpr.Op2.Type == SymbolType.System && string.Compare("randoml", realExpr.Op2.RegisterValue, true) == 0 
            );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // Reordering ensures that Op2 holds the number read by Codegen. For example, "4 ==
            // randoml" becomes Op1 = randoml and Op2 = 4.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new RandomLEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RandomLEqualDataCondition()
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

            // Uses whichever operand is the system symbol as the location of the error.
            var sys = Op1.Type == SymbolType.System ? Op1 : Op2;

            // Only the presence of the Micom option is required. There is no check of its value,
            // unlike the randomh forms.
            if( !option.IsOptionSet( OptionId.Micom ) )
            {
                ec.Add( sys.Location, QCodeErrorId.INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE, OptionId.Micom.QcText() );
            }

            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Op2 is checked before code generation.
            ExpressionAssert.IsNonIsRandom(Op2);

            // Reads R_SYS_Random with no offset, as a 4-bit variable. The randomh form adds 1 to
            // the address, and the random form reads the register as 8 bits.
            return new NyasmCommand("M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var4Bit,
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
