/*
 * Compiles a test of whether a Varb variable is greater than or equal to a number into an
 * M_QCI_JmpVarGeqDat jump to TruePath. Supports fixes the operand shape, and CreateInstance keeps
 * Op1 as the variable and Op2 as the constant, which Codegen reads.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegGreaterEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryGreaterOrEqualExpression)){
                return false;
            }

            var be = expr as BinaryGreaterOrEqualExpression;

            // A number on the left, as in 4 >= x, returns false; swapping it would mean x <= 4,
            // not the same test.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryGreaterOrEqualExpression;

            // This depends on Supports having passed; otherwise be is null and reading Op1 throws.
            return new RegGreaterEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Only the variable's Page is taken from the lookup; the name and constant come
            // straight from the operands.
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarGeqDat",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var4Bit,
                    FBG,
                    CodegenHelper.AsExpression(variable.Page),
                    CodegenHelper.AsExpression(this.Op1.RegisterValue),
                    CodegenHelper.AsExpression(this.Op2.NumberValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
            );
        }

    }
}
