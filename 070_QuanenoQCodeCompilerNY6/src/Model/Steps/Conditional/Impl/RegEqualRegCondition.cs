/*
 * Compiles an equality test between two Varb variables into an M_QCI_JmpVarEquVar jump to
 * TruePath. Supports accepts only the variable-to-variable case, CreateInstance copies both
 * operands in their written order, and Codegen resolves each variable's Page through
 * IRegisterService.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegEqualRegCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryEqualExpression)){
                return false;
            }

            var be = expr as BinaryEqualExpression;

            // A Varb compared with a Number returns false here; RegEqualDataCondition's Supports
            // accepts that case.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryEqualExpression;

            // No reordering is needed, because both operands are variables and Codegen treats them
            // the same way.
            return new RegEqualRegCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Each variable is looked up separately, and each Page is emitted right before that
            // variable's name.
            Register variable1 = service.GetRegisterByName(this.Op1.RegisterValue);
            Register variable2 = service.GetRegisterByName(this.Op2.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarEquVar",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var4Bit,
                    FBG,
                    CodegenHelper.AsExpression(variable1.Page),
                    CodegenHelper.AsExpression(this.Op1.RegisterValue),
                    CodegenHelper.AsExpression(variable2.Page),
                    CodegenHelper.AsExpression(this.Op2.RegisterValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
            );
        }

    }
}
