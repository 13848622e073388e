/*
 * Compiles an equality test between two 8-bit registers into one conditional-jump macro call.
 * Supports accepts the expression only when both operands are Register8, CreateInstance copies
 * them in source order, and Codegen looks up each register separately so each carries its own page
 * into the emitted jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8EqualReg8Condition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            var exp = expr as BinaryEqualExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // Assumes Supports already passed; any other expression type leaves exp null and the
            // property access throws.
            var exp = expr as BinaryEqualExpression;

            return new Reg8EqualReg8Condition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            // Each operand is resolved by its own name plus "l", so the two registers may sit on
            // different pages.
            var op1Reg = regService.GetRegisterByName(this.Op1.RegisterValue + "l");
            var op2Reg = regService.GetRegisterByName(this.Op2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarEquVar"
                , new NyasmExpressionCollection()
                .Add(FirmwareApi.Var8Bit
                    , FBG
                    , op1Reg.Page.AsExpression()
                    , this.Op1.RegisterValue.AsExpression()
                    , op2Reg.Page.AsExpression()
                    , this.Op2.RegisterValue.AsExpression())
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
