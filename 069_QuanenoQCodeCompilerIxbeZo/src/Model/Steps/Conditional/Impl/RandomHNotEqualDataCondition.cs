/*
 * Matches "randomh != number" in either order and compiles it into M_QCI_JmpVarNeqDat on the 4-bit
 * variable at R_SYS_Random + 1. It uses the same steps as the equal form: Supports filters the
 * expression, CreateInstance moves the system symbol into Op1, and Validate checks the Micom
 * option, stopping early if it is unset and otherwise requiring a value of at least 16. Codegen
 * checks Op2 and then builds the jump with the IsRandom flag.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class RandomHNotEqualDataCondition: AbstractBinaryOperandCondition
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

            // Accepts only BinaryNotEqualExpression, where "randomh" is matched case-insensitively
            // and exactly against the system operand.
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
            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // Because != is symmetric, the swap keeps the meaning. For example, "2 != randomh"
            // becomes Op1 = randomh and Op2 = 2.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new RandomHNotEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new RandomHNotEqualDataCondition()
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

            // Uses the system operand as the error location, whichever side it was written on.
            var sys = Op1.Type == SymbolType.System ? Op1 : Op2;

            if( !option.IsOptionSet( OptionId.Micom ) )
            {
                ec.Add( sys.Location, QCodeErrorId.INVALID_QUERY_SYMBOL_FOR_MICOM_TYPE, OptionId.Micom.QcText() );
                // Stops after the Micom error, so only one error is reported and the option value
                // is not read when the option is absent.
                return;
            }

            // An option value below 16, such as 12, adds ADVANCED2_CPU_OPTION_NOT_USE. A value of
            // 16 passes.
            if( (int)option.GetValue( OptionId.Micom ) < 16 )
            {
                ec.Add( sys.Location, QCodeErrorId.ADVANCED2_CPU_OPTION_NOT_USE );
            }

            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Op2 is checked before the command is built.
            ExpressionAssert.IsNonIsRandom(Op2);

            // The jump is taken to TruePath when the 4-bit value at R_SYS_Random + 1 differs from
            // the number in Op2.
            return new NyasmCommand("M_QCI_JmpVarNeqDat",
                new NyasmExpressionCollection()
                .Add( FirmwareApi.Var4Bit,
                    FBG,
                    new NyasmAddExpression(
                        CodegenHelper.AsExpression( "R_SYS_Random" ),
                        CodegenHelper.AsExpression( 1 )
                    ),
                    CodegenHelper.AsExpression( Op2.NumberValue )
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
