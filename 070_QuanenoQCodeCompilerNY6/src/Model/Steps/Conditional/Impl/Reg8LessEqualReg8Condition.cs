/*
 * Compiles a less-or-equal test between two 8-bit registers into one conditional-jump macro call.
 * Supports requires a BinaryLessOrEqualExpression with two Register8 operands, CreateInstance
 * keeps their source order, and Codegen resolves each register's page before emitting the jump to
 * TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8LessEqualReg8Condition : AbstractBinaryOperandCondition
    {


        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessOrEqualExpression))
                return false;

            var exp = expr as BinaryLessOrEqualExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // Assumes Supports already passed; for any other expression type exp is null and the
            // initializer throws.
            var exp = expr as BinaryLessOrEqualExpression;

            return new Reg8LessEqualReg8Condition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var op1Reg = regService.GetRegisterByName(this.Op1.RegisterValue + "l");
            // Each operand resolves its own register, so a <= b across two pages passes the right
            // page for each side.
            var op2Reg = regService.GetRegisterByName(this.Op2.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarLeqVar"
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
