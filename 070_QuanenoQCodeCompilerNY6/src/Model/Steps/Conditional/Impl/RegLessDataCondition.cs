/*
 * Compiles a test of whether a Varb variable is less than a number into an M_QCI_JmpVarLtDat jump
 * to TruePath. Supports accepts only the variable-first form, and CreateInstance passes it through
 * unchanged, so Codegen finds the variable in Op1 and the constant in Op2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegLessDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryLessExpression)){
                return false;
            }

            var be = expr as BinaryLessExpression;

            // 7 < x returns false: it is the same as x > 7, and this command cannot express it by
            // simply swapping operands.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryLessExpression;

            // The as-cast yields null for other expression types, so this relies on Supports
            // having accepted expr.
            return new RegLessDataCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // The lookup supplies only the Page, which precedes the variable name and the
            // constant.
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarLtDat",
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
