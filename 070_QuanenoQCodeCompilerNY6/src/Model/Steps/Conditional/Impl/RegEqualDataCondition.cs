/*
 * Turns an equality test between a Varb variable and a number, written in either order, into an
 * M_QCI_JmpVarEquDat jump to TruePath. CreateInstance reorders the operands so that Codegen always
 * takes the variable from Op1 and the constant from Op2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryEqualExpression)){
                return false;
            }

            var be = expr as BinaryEqualExpression;

            // Exactly one side must be Varb and the other Number; two variables return false here,
            // and RegEqualRegCondition's Supports accepts that case.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number ||
                be.Op1.Type == SymbolType.Number &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryEqualExpression;

            if (be.Op1.Type == SymbolType.Varb)
            {
                return new RegEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
            }
            else
            {
                // For 3 == x, Op1 becomes x and Op2 becomes 3; equality is symmetric, so the swap
                // keeps the meaning.
                return new RegEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
            }

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            // The arguments go in this order: FirmwareApi.Var4Bit, FBG, page, variable, constant,
            // then the true path and a final FirmwareApi.NotRandom, which the ordering comparisons
            // here do not pass.
            return new NyasmCommand(
                "M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var4Bit,
                    FBG,
                    CodegenHelper.AsExpression(variable.Page),
                    CodegenHelper.AsExpression(this.Op1.RegisterValue),
                    CodegenHelper.AsExpression(this.Op2.NumberValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
                .Add(FirmwareApi.NotRandom)
            );
        }

    }
}
