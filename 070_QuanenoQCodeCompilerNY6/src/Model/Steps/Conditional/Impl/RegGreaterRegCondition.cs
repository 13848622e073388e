/*
 * Compiles a strict greater-than test between two Varb variables into an M_QCI_JmpVarGtVar jump to
 * TruePath. CreateInstance keeps the written order, and Codegen emits each variable's Page from
 * IRegisterService next to its name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegGreaterRegCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryGreaterExpression)){
                return false;
            }

            var be = expr as BinaryGreaterExpression;

            // Only two Varb operands match; a Varb against a Number returns false here and is
            // covered by RegGreaterDataCondition's Supports.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryGreaterExpression;

            // Order matters: for a > b, Op1 is a and Op2 is b, and swapping them would turn the
            // test into b > a.
            return new RegGreaterRegCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Both variables need their own lookup, because each Page is emitted just before its
            // own variable name.
            Register variable1 = service.GetRegisterByName(this.Op1.RegisterValue);
            Register variable2 = service.GetRegisterByName(this.Op2.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarGtVar",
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
