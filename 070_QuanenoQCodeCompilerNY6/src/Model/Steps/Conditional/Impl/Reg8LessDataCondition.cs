/*
 * Compiles a less-than test of an 8-bit register against a constant into one conditional-jump
 * macro call. Supports filters the expression, CreateInstance copies operands in source order, and
 * Codegen resolves the register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8LessDataCondition : AbstractBinaryOperandCondition
    {




        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessExpression))
                return false;

            var exp = expr as BinaryLessExpression;
            // Only the register-first form matches; 5 < r returns false here because no operand
            // swap is done for ordered comparisons.
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Data;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryLessExpression;

            return new Reg8LessDataCondition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue + "l");

            // The constant goes in as Op2.NumberValue, right after the register's page and name.
            return new NyasmCommand("M_QCI_JmpVarLtDat"
                , new NyasmExpressionCollection()
                .Add(FirmwareApi.Var8Bit
                    , FBG
                    , reg.Page.AsExpression()
                    , this.Op1.RegisterValue.AsExpression()
                    , this.Op2.NumberValue.AsExpression()
                    )
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
