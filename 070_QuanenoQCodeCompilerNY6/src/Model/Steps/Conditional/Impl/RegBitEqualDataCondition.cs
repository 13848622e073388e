/*
 * Compiles an equality test between a single register bit and a one-bit constant into one
 * conditional-jump macro call. Supports filters by expression type, operand kinds and the
 * constant's width, CreateInstance puts the register bit in Op1 for either input order, and
 * Codegen resolves the register's page and emits the jump to TruePath.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegBitEqualDataCondition : AbstractBinaryOperandCondition
    {
        
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
                return false;

            var exp = expr as BinaryEqualExpression;
            // The constant must have BitWidth 1 on either side; a constant of width 8 fails the
            // match.
            return (exp.Op1.Type == SymbolType.RegisterBit &&
                exp.Op2.Type == SymbolType.Data && exp.Op2.BitWidth == 1) ||
                (exp.Op1.Type == SymbolType.Data && exp.Op1.BitWidth == 1 &&
                exp.Op2.Type == SymbolType.RegisterBit);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var exp = expr as BinaryEqualExpression;

            if (exp.Op1.Type == SymbolType.RegisterBit)
                return new RegBitEqualDataCondition()
                {
                    Op1 = exp.Op1,
                    Op2 = exp.Op2
                };
            else
                return new RegBitEqualDataCondition()
                {
                    Op1 = exp.Op2,
                    Op2 = exp.Op1
                };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Unlike the 8-bit conditions, the name is looked up as is, with no "l" suffix.
            var reg = provider.GetService<IRegisterService>()
                .GetRegisterByName(this.Op1.RegisterValue);

            // Besides page and register, the bit index from RegisterBitValue is passed before the
            // constant, with Var4Bit as the width flag.
            return new NyasmCommand("M_QCI_JmpVarbEquBit"
                , new NyasmExpressionCollection()
                .Add(FirmwareApi.Var4Bit
                    , FBG
                    , reg.Page.AsExpression()
                    , this.Op1.RegisterValue.AsExpression()
                    , this.Op1.RegisterBitValue.AsExpression()
                    , this.Op2.NumberValue.AsExpression()
                    )
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
