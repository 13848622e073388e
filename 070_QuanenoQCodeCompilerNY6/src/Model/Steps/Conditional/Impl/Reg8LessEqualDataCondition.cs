/*
 * Compiles a less-or-equal test of an 8-bit register against a constant into one conditional-jump
 * macro call. Supports filters the expression, CreateInstance copies operands in source order, and
 * Codegen resolves the register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8LessEqualDataCondition : AbstractBinaryOperandCondition
    {


        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessOrEqualExpression))
                return false;

            var exp = expr as BinaryLessOrEqualExpression;
            // A data-first form such as 5 <= r fails this check, as operands are never swapped
            // here.
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Data;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryLessOrEqualExpression;

            return new Reg8LessEqualDataCondition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The page comes from the register whose name is the operand's value plus "l".
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarLeqDat"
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
