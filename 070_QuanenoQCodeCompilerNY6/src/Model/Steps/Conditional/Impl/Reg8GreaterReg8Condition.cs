/*
 * Compiles a greater-than test between two 8-bit registers into one conditional-jump macro call.
 * Supports requires a BinaryGreaterExpression with two Register8 operands, CreateInstance copies
 * them in source order, and Codegen resolves each register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8GreaterReg8Condition : AbstractBinaryOperandCondition
    {


        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterExpression))
                return false;

            var exp = expr as BinaryGreaterExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // Assumes Supports already matched; any other expression type leaves exp null and the
            // next access throws.
            var exp = expr as BinaryGreaterExpression;

            return new Reg8GreaterReg8Condition()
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

            // Arguments run width flag, FBG, then page and register for Op1, then page and
            // register for Op2, then the jump target.
            return new NyasmCommand("M_QCI_JmpVarGtVar"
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
