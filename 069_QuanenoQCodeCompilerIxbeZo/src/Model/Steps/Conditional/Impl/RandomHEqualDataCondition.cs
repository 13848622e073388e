/*
 * Matches "randomh == number" in either order and emits a 4-bit equality jump on the variable at
 * R_SYS_Random + 1. Supports filters the expression, and CreateInstance places the system symbol
 * in Op1. Validate first requires the Micom option and then requires its value to be at least 16.
 * Codegen checks Op2 and builds M_QCI_JmpVarEquDat with the IsRandom flag.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RandomHEqualDataCondition: AbstractBinaryOperandCondition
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

            // The name test is case-insensitive and exact, so "random" and "randoml" do not match,
            // and the other side must be a number.
            return (
                realExpr.Op1.Type == SymbolType.System && string.Compare("randomh", realExpr.Op1.RegisterValue, true) == 0 &&
                realExpr.Op2.Type == SymbolType.Number
            ) ||
            (	
                realExpr.Op1.Type == SymbolType.Number && 
                realExpr.Op2.Type == SymbolType.System && string.Compare("randomh", realExpr.Op2.RegisterValue, true) == 0 
            );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // Swapping when the number is written first keeps Op2 as the numeric operand. Codegen
            // reads Op2.NumberValue, and Validate locates its errors through the system operand.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new RandomHEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RandomHEqualDataCondition()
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

            // Chooses the system-typed operand so that both possible errors are reported at the
            // randomh symbol.
            var sys = Op1.Type == SymbolType.System ? Op1 : Op2;

            if( !option.IsOptionSet( OptionId.Micom ) )
            {
                ec.Add( sys.Location, QCodeErrorId.INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE, OptionId.Micom.QcText() );
                // Returning here means that a missing Micom option yields exactly one error, and
                // GetValue is never read for an option that is not set.
                return;
            }

            // The option value is cast to int and compared with 16. For example, a value of 8 adds
            // ADVANCED2_CPU_OPTION_NOT_USE, while 16 or more passes without error.
            if( (int)option.GetValue( OptionId.Micom ) < 16 )
            {
                ec.Add( sys.Location, QCodeErrorId.ADVANCED2_CPU_OPTION_NOT_USE );
            }

            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {

            // Op2 is checked before any code is generated.
            ExpressionAssert.IsNonIsRandom(Op2);

            // The variable operand is the expression R_SYS_Random + 1, read as 4 bits. It is
            // followed by the number, the TruePath target and the IsRandom flag.
            return new NyasmCommand("M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var4Bit,
                    FBG,
                    new NyasmAddExpression(   CodegenHelper.AsExpression( "R_SYS_Random" ),
                        CodegenHelper.AsExpression( 1 ) ),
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
