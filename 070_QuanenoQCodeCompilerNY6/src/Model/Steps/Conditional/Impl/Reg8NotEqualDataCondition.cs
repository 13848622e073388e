/*
 * Compiles an inequality test between an 8-bit register and a constant into one conditional-jump
 * macro call. Supports filters the expression, CreateInstance builds a fresh condition with the
 * register always in Op1, and Codegen relies on that order when it emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8NotEqualDataCondition : AbstractBinaryOperandCondition
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
                return false;

            var exp = expr as BinaryNotEqualExpression;
            // Both orders match, so r != 5 and 5 != r are accepted.
            return (exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Data) ||
                (exp.Op1.Type == SymbolType.Data &&
                exp.Op2.Type == SymbolType.Register8);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryNotEqualExpression;

            // For 5 != r the else branch stores r as Op1 and 5 as Op2; inequality is symmetric, so
            // the swap keeps the meaning.
            if (exp.Op1.Type == SymbolType.Register8)
                return new Reg8NotEqualDataCondition()
                {
                    Op1 = exp.Op1,
                    Op2 = exp.Op2
                };
            else
                return new Reg8NotEqualDataCondition()
                {
                    Op1 = exp.Op2,
                    Op2 = exp.Op1
                };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue + "l");

            // As in the equality-with-constant form, NotRandom is appended after the jump target.
            return new NyasmCommand("M_QCI_JmpVarNeqDat"
                , new NyasmExpressionCollection()
                .Add(FirmwareApi.Var8Bit
                    , FBG
                    , reg.Page.AsExpression()
                    , this.Op1.RegisterValue.AsExpression()
                    , this.Op2.NumberValue.AsExpression()
                    )
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath))
                .Add(FirmwareApi.NotRandom));
        }
    }
}
