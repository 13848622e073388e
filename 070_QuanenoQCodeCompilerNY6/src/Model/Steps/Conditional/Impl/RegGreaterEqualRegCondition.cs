/*
 * Compiles a test of whether one Varb variable is greater than or equal to another into an
 * M_QCI_JmpVarGeqVar jump to TruePath. Operand order is kept from Supports through CreateInstance
 * into Codegen, because the comparison is not symmetric.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegGreaterEqualRegCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryGreaterOrEqualExpression)){
                return false;
            }

            var be = expr as BinaryGreaterOrEqualExpression;

            // Both sides must be Varb; a Number on either side returns false here.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryGreaterOrEqualExpression;

            // For a >= b, Op1 is a and Op2 is b; reversing them would test b >= a instead.
            return new RegGreaterEqualRegCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Each operand is looked up separately, so the emitted list is page(a), a, page(b), b
            // after FirmwareApi.Var4Bit and FBG.
            Register variable1 = service.GetRegisterByName(this.Op1.RegisterValue);
            Register variable2 = service.GetRegisterByName(this.Op2.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarGeqVar",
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
