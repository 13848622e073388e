/*
 * Compiles a greater-or-equal test of an 8-bit register against a constant into one
 * conditional-jump macro call. Supports filters the expression, CreateInstance copies operands in
 * source order, and Codegen resolves the register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class Reg8GreaterEqualDataCondition : AbstractBinaryOperandCondition
    {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression))
                return false;

            var exp = expr as BinaryGreaterOrEqualExpression;
            // The register must come first; 5 >= r is not matched by this class.
            return exp.Op1.Type == SymbolType.Register8 &&
                exp.Op2.Type == SymbolType.Data;
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // Assumes Supports already passed; for any other expression type exp is null and the
            // initializer throws.
            var exp = expr as BinaryGreaterOrEqualExpression;

            return new Reg8GreaterEqualDataCondition()
            {
                Op1 = exp.Op1,
                Op2 = exp.Op2
            };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The page comes from the register named by the operand's value plus "l"; for a value
            // x the lookup name is xl.
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_JmpVarGeqDat"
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
