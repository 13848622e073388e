/*
 * Compiles an equality test between an 8-bit register and a constant into one conditional-jump
 * macro call. Supports filters the expression, CreateInstance builds a fresh condition with the
 * register always in Op1, and Codegen relies on that order when it emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8EqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            var exp = expr as BinaryEqualExpression;
            // Both orders match, so r == 5 and 5 == r are both accepted.
            return (exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Data) ||
                (exp.Op1.Type == SymbolType.Data &&
                exp.Op2.Type == SymbolType.Register8);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryEqualExpression;

            // For 5 == r the else branch swaps, storing r as Op1 and 5 as Op2; equality is
            // symmetric, so the meaning is kept.
            if (exp.Op1.Type == SymbolType.Register8)
                return new Reg8EqualDataCondition()
                {
                    Op1 = exp.Op1,
                    Op2 = exp.Op2
                };
            else
                return new Reg8EqualDataCondition()
                {
                    Op1 = exp.Op2,
                    Op2 = exp.Op1
                };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register is looked up by the operand's name plus "l" to get the page passed to
            // the macro.
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarEquDat"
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
