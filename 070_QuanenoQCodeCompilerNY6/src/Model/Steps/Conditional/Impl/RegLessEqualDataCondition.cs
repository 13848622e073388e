/*
 * Compiles a test of whether a Varb variable is less than or equal to a number into an
 * M_QCI_JmpVarLeqDat jump to TruePath. Supports requires the variable on the left, and
 * CreateInstance keeps that order, so Codegen reads the variable from Op1 and the constant from
 * Op2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegLessEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryLessOrEqualExpression)){
                return false;
            }

            var be = expr as BinaryLessOrEqualExpression;

            // A number on the left, as in 2 <= x, returns false, because swapping it would mean x
            // >= 2.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryLessOrEqualExpression;

            // This relies on Supports having passed; for any other expression be is null and
            // reading Op1 throws.
            return new RegLessEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Only the Page is taken from the register service; the name and constant come from
            // the operands.
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarLeqDat",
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
