/*
 * Handles the not-equal form of the mixctrl-versus-number test, with the same matching,
 * reordering, configuration and NY5 check as the equal form. Supports accepts only
 * BinaryNotEqualExpression, with "mixctrl" on either side. CreateInstance moves the symbol into
 * Op1. CollectInformation sets the MIXCTRL flag, Validate requires the NY5-compatible option, and
 * Codegen emits M_QCI_JmpMixNeqDat.
 */
using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    class MixCtrlNotEqualDataCondition: AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Fixed at false, like the equal form. Every other condition in these files returns true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return false; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if( !(expr is BinaryNotEqualExpression) )
                return false;

            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // The match is case-insensitive on the register name, and the other side must be
            // SymbolType.Number. A comparison of mixctrl against a register or another system
            // symbol is rejected here.
            return ( realExpr.Op1.Type == SymbolType.System && string.Compare("mixctrl", realExpr.Op1.RegisterValue, true) == 0 && realExpr.Op2.Type == SymbolType.Number ) ||
            (	realExpr.Op1.Type == SymbolType.Number && realExpr.Op2.Type == SymbolType.System && string.Compare("mixctrl", realExpr.Op2.RegisterValue, true) == 0 );
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression realExpr = expr as BinaryNotEqualExpression;

            // Because != is symmetric, swapping the operands so that Op1 is the mixctrl symbol
            // keeps the meaning. For example, "3 != mixctrl" becomes Op1 = mixctrl and Op2 = 3.
            if( realExpr.Op1.Type == SymbolType.System )
            {
                return new MixCtrlNotEqualDataCondition()
                {
                    Op1 = realExpr.Op1,
                    Op2 = realExpr.Op2,
                };
            }
            else 
            {
                return new MixCtrlNotEqualDataCondition()
                {
                    Op1 = realExpr.Op2,
                    Op2 = realExpr.Op1,
                };
            }

        }

        public override void CollectInformation(System.IServiceProvider provider)
        {
            base.CollectInformation(provider);
            // The configuration flag is set on every use, so a single mixctrl condition is enough
            // to mark the program.
            provider.GetService<IProgramConfigService>().Set(ConfigId.MIXCTRL);
        }


        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var option = provider.GetService<IOptionService>();
            // Without NY5 compatibility, MIXCTRL_USE_IN_NY5 is added at the location of the
            // mixctrl symbol, and validation still continues normally.
            if( !option.NY5Compatible )
            {
                ec.Add( Op1.Location, QCodeErrorId.MIXCTRL_USE_IN_NY5 );
            }
            return;
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
           

            // The command differs from the equal form only in its name. The number comes from Op2,
            // which CreateInstance ensured is the numeric side.
            return new NyasmCommand("M_QCI_JmpMixNeqDat",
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
