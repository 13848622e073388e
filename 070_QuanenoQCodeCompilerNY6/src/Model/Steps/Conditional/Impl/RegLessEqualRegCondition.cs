/*
 * Compiles a test of whether one Varb variable is less than or equal to another into an
 * M_QCI_JmpVarLeqVar jump to TruePath. The written operand order flows unchanged from
 * CreateInstance into Codegen, where each variable's Page comes from IRegisterService.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegLessEqualRegCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryLessOrEqualExpression)){
                return false;
            }

            var be = expr as BinaryLessOrEqualExpression;

            // Both operands must be Varb; a Number on either side makes this return false.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryLessOrEqualExpression;

            // For a <= b, Op1 is a and Op2 is b; reversing them would test b <= a, so the order is
            // kept as written.
            return new RegLessEqualRegCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Each variable is resolved separately, giving page(a), a, page(b), b in the emitted
            // list.
            Register variable1 = service.GetRegisterByName(this.Op1.RegisterValue);
            Register variable2 = service.GetRegisterByName(this.Op2.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarLeqVar",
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
