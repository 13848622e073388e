/*
 * Compiles a test of whether a Varb variable is greater than a number into an M_QCI_JmpVarGtDat
 * jump to TruePath. CreateInstance keeps the written order, so Op1 is the variable and Op2 is the
 * constant that Codegen reads.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    class RegGreaterDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if(!(expr is BinaryGreaterExpression)){
                return false;
            }

            var be = expr as BinaryGreaterExpression;

            // Only variable > number matches; 5 > x returns false, because swapping its operands
            // would give x < 5, a different test.
            return 
                be.Op1.Type == SymbolType.Varb &&
                    be.Op2.Type == SymbolType.Number;
        }
        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryGreaterExpression;

            // The as-cast gives null for any other expression type, so this must only receive
            // expressions that Supports accepted.
            return new RegGreaterDataCondition { Op1 = be.Op1, Op2 = be.Op2 };

        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService service = provider.GetService<IRegisterService>();
            // The variable's Page comes from IRegisterService and is emitted before the variable
            // name and the constant.
            Register variable = service.GetRegisterByName(this.Op1.RegisterValue);

            return new NyasmCommand(
                "M_QCI_JmpVarGtDat",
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
