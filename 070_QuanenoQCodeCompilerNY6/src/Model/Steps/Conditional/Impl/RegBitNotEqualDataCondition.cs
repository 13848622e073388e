/*
 * Compiles a not-equal test between one bit of a register and a one-bit number into an
 * M_QCI_JmpVarbNeqBit jump to TruePath. Supports picks the expression, CreateInstance puts the
 * register in Op1 and the number in Op2, and Codegen relies on that order.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegBitNotEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryNotEqualExpression)){
                return false;
            }

            BinaryNotEqualExpression bne = expr as BinaryNotEqualExpression;

            // && binds tighter than ||, so this reads (register != one-bit number) or (one-bit
            // number != register); a number of any other width, or two registers, returns false.
            return bne.Op1.Type == SymbolType.Register && bne.Op2.Type == SymbolType.Number && bne.Op2.BitWidth == 1 || bne.Op1.Type == SymbolType.Number && bne.Op1.BitWidth == 1 && bne.Op2.Type == SymbolType.Register;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression bne = expr as BinaryNotEqualExpression;

            if(bne.Op1.Type == SymbolType.Register){
                return new RegBitNotEqualDataCondition { Op1 = bne.Op1, Op2 = bne.Op2 };
            }
            else
            {
                // With the number on the left the operands are swapped, so Codegen can read
                // Op1.RegisterValue and Op2.NumberValue; != is symmetric, so the result is
                // unchanged.
                return new RegBitNotEqualDataCondition { Op1 = bne.Op2, Op2 = bne.Op1 };
            }

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();

            // Only the register's Page is used; it is placed before the register name and bit in
            // the argument list.
            Register register = service.GetRegisterByName(this.Op1.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarbNeqBit",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var4Bit,
                    FBG,
                    CodegenHelper.AsExpression(register.Page),
                    CodegenHelper.AsExpression(this.Op1.RegisterValue),
                    CodegenHelper.AsExpression(this.Op1.RegisterBitValue),
                    CodegenHelper.AsExpression(this.Op2.NumberValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
            );
        }

    }
}
