/*
 * Compiles an inequality test between two 8-bit registers into one conditional-jump macro call.
 * Supports requires a BinaryNotEqualExpression with two Register8 operands, CreateInstance copies
 * them in source order, and Codegen resolves each register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8NotEqualReg8Condition : AbstractBinaryOperandCondition
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
                return false;

            var exp = expr as BinaryNotEqualExpression;
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Register8;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // Assumes Supports already passed; any other expression type leaves exp null and the
            // initializer throws.
            var exp = expr as BinaryNotEqualExpression;

            return new Reg8NotEqualReg8Condition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            // Each operand's register is looked up by name plus "l" to supply its own page.
            var op1Reg = regService.GetRegisterByName(this.Op1.RegisterValue + "l");
            var op2Reg = regService.GetRegisterByName(this.Op2.RegisterValue + "l");

            // Unlike the constant form, no NotRandom flag follows the jump target.
            return new NyasmCommand("M_QCI_JmpVarNeqVar"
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
