/*
 * Turns a greater-or-equal test, with a register on the left and a number on the right, into a
 * compare-with-data command. Supports accepts only that order and CreateInstance keeps it. Codegen
 * looks the register up by name for its page and emits the page, the register name and the number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    class RegGreaterEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge { get; }
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryGreaterOrEqualExpression))
            {
                return false;
            }
            var cmpExpr = expr as BinaryGreaterOrEqualExpression;
            // r1 >= 5 is accepted, while 5 >= r1 is not matched here, because swapping the
            // operands would turn >= into <=.
            return (cmpExpr.Op1.Type == SymbolType.Register && cmpExpr.Op2.Type == SymbolType.Number);
        }
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryGreaterOrEqualExpression;
            return new RegGreaterEqualDataCondition { Op1 = e.Op1, Op2 = e.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optService = provider.GetService<IOptionService>();

            var reg = regService.GetRegisterByName(Op1.RegisterValue);

            return new NyasmCommand("Ri_GE_Data_Label", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue),
                CodegenHelper.AsExpression(Op2.NumberValue)
            });
        }
    }
}
