/*
 * Compiles a strict less-than test between two Varb variables into an M_QCI_JmpVarLtVar jump to
 * TruePath. CreateInstance keeps the left operand in Op1 and the right in Op2, and Codegen emits
 * them in that order with each variable's Page.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegLessRegCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryLessExpression)){
                return false;
            }

            var be = expr as BinaryLessExpression;

            // Only two Varb operands match; a Varb against a Number returns false here and is
            // covered by RegLessDataCondition's Supports.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Varb;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryLessExpression;

            // Order is significant: for a < b, Op1 is a and Op2 is b, and swapping them would test
            // b < a.
            return new RegLessRegCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // Separate lookups are needed because each variable's own Page is emitted directly
            // before its name.
            Register variable1 = service.GetRegisterByName(this.Op1.RegisterValue);
            Register variable2 = service.GetRegisterByName(this.Op2.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarLtVar",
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
