/*
 * Matches "randoml != number" in either order and compiles it into M_QCI_JmpVarNeqDat on
 * R_SYS_Random, read as 4 bits. Supports filters the expression, CreateInstance makes Op1 the
 * system symbol, and Validate requires only that the Micom option is set. Codegen checks Op2 and
 * appends the IsRandom flag after the TruePath target.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RandomLNotEqualDataCondition: AbstractBinaryOperandCondition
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

            // The not-equal counterpart of the randoml match, with the same case-insensitive,
            // exact name test and the same requirement that the other side is a number.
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
            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // Because != is symmetric, swapping the operands so that the number is in Op2 leaves
            // the result unchanged.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new RandomLNotEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RandomLNotEqualDataCondition()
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

            // Picks the system-typed operand so that the error is reported at the randoml symbol.
            var sys = Op1.Type == SymbolType.System ? Op1 : Op2;

            // A missing Micom option adds one error. No CPU-level threshold is checked for
            // randoml.
            if( !option.IsOptionSet( OptionId.Micom ) )
            {
                ec.Add( sys.Location, QCodeErrorId.INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE, OptionId.Micom.QcText() );
            }

            return;
           
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Op2 is checked before the command is built.
            ExpressionAssert.IsNonIsRandom(Op2);

            // The jump is taken to TruePath when the 4-bit value at R_SYS_Random differs from
            // Op2's number.
            return new NyasmCommand("M_QCI_JmpVarNeqDat",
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
