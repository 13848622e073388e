/*
 * Recognizes an equality test between the system symbol "mixctrl" and a number, written in either
 * order, and turns it into a single conditional jump. Supports filters candidate expressions, and
 * CreateInstance builds a new condition with the operands reordered so that Op1 is always the
 * mixctrl symbol and Op2 the number. CollectInformation records the MIXCTRL program setting, and
 * Validate reports an error unless the NY5-compatible option is on. Codegen emits
 * M_QCI_JmpMixEquDat with the number and the TruePath target.
 */
using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class MixCtrlEqualDataCondition: AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Fixed at false, while the random and register conditions in these files report true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return false; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryEqualExpression) )
                return false;

            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // The name check is case-insensitive because the third argument is true, so "MixCtrl"
            // also matches. For example, "5 == mixctrl" fails the first branch and passes the
            // second.
            return ( realExpr.Op1.Type == SymbolType.System && string.Compare("mixctrl", realExpr.Op1.RegisterValue, true) == 0 && realExpr.Op2.Type == SymbolType.Number ) ||
            (	realExpr.Op1.Type == SymbolType.Number && realExpr.Op2.Type == SymbolType.System && string.Compare("mixctrl", realExpr.Op2.RegisterValue, true) == 0 );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression realExpr = expr as BinaryEqualExpression;

            // Supports has already passed, so if Op1 is not the system symbol it is the number.
            // The swap then guarantees that Op1 is mixctrl, which Validate (Op1.Location) and
            // Codegen (Op2.NumberValue) both depend on.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new MixCtrlEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new MixCtrlEqualDataCondition()
                {
                    Op1 = realExpr.Op2,
                    Op2 = realExpr.Op1,
                };
            }

        }

        public override void CollectInformation(System.IServiceProvider provider)
        {
            base.CollectInformation(provider);

            // Runs after the base pass and flags the MIXCTRL configuration for the program
            // whenever this condition appears.
            provider.GetService<IProgramConfigService>().Set(ConfigId.MIXCTRL);
        }

        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);

            var option = provider.GetService<IOptionService>();
            // After normalization, Op1 is the mixctrl symbol, so the error points at it.
            if( !option.NY5Compatible )
            {
                ec.Add( Op1.Location, QCodeErrorId.MIXCTRL_USE_IN_NY5 );
            }
            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Only the number is passed as an operand, because the mixctrl source is implied by
            // the command name. The path parameter for TruePath follows it.
            return new NyasmCommand("M_QCI_JmpMixEquDat",
                new NyasmExpressionCollection()
                .Add( FBG,
                    CodegenHelper.AsExpression(Op2.NumberValue)
                )
                .Add(
                    PathUtils.ConvertToPathParameter( provider, TruePath )
                )
            );
        }
    }
}
