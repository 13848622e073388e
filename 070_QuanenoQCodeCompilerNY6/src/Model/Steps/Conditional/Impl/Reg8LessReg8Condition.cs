/*
 * Compiles a less-than test between two 8-bit registers into one conditional-jump macro call.
 * Supports requires a BinaryLessExpression with two Register8 operands, CreateInstance copies them
 * in source order, and Codegen resolves each register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8LessReg8Condition : AbstractBinaryOperandCondition
    {


        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessExpression))
                return false;

            var exp = expr as BinaryLessExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryLessExpression;

            // Order is kept because it sets the comparison direction: a < b is not the same as b <
            // a.
            return new Reg8LessReg8Condition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var op1Reg = regService.GetRegisterByName(this.Op1.RegisterValue + "l");
            var op2Reg = regService.GetRegisterByName(this.Op2.RegisterValue + "l");

            // Arguments run width flag, FBG, Op1's page and register, Op2's page and register,
            // then the jump target.
            return new NyasmCommand("M_QCI_JmpVarLtVar"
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
