/*
 * Turns a not-equal test between a Varb variable and a number, written in either order, into an
 * M_QCI_JmpVarNeqDat jump to TruePath. CreateInstance reorders the operands so that Codegen always
 * reads the variable from Op1 and the constant from Op2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegNotEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryNotEqualExpression)){
                return false;
            }

            var be = expr as BinaryNotEqualExpression;

            // Exactly one operand must be Varb and the other Number; two variables return false
            // here, and RegNotEqualRegCondition's Supports accepts them.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number ||
                be.Op1.Type == SymbolType.Number &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryNotEqualExpression;

            if (be.Op1.Type == SymbolType.Varb)
            {
                return new RegNotEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
            }
            else
            {
                // For 3 != x, Op1 becomes x and Op2 becomes 3; != is symmetric, so the swap keeps
                // the result.
                return new RegNotEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
            }

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // The lookup is used only for the variable's Page, which precedes its name and the
            // constant.
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            // Like the equality command, this ends with FirmwareApi.NotRandom after the true-path
            // argument; the ordering comparisons here do not pass it.
            return new NyasmCommand(
                "M_QCI_JmpVarNeqDat",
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
