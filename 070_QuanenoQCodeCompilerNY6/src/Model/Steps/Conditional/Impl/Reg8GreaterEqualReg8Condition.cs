/*
 * Compiles a greater-or-equal test between two 8-bit registers into one conditional-jump macro
 * call. Supports accepts only a BinaryGreaterOrEqualExpression whose operands are both Register8,
 * CreateInstance keeps their order, and Codegen resolves a page for each register before emitting
 * the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8GreaterEqualReg8Condition : AbstractBinaryOperandCondition
    {


        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression))
                return false;

            var exp = expr as BinaryGreaterOrEqualExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryGreaterOrEqualExpression;

            // Operand order is kept because it decides the comparison: a >= b is not the same as b
            // >= a.
            return new Reg8GreaterEqualReg8Condition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            // Both operands are looked up separately, so each page argument matches its own
            // register even when the two pages differ.
            var op1Reg = regService.GetRegisterByName(this.Op1.RegisterValue + "l");
            var op2Reg = regService.GetRegisterByName(this.Op2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarGeqVar"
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
