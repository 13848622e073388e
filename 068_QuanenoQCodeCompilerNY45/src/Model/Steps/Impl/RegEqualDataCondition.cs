/*
 * Turns an equality test between a register and a number, in either order, into a
 * compare-with-data command. CreateInstance swaps the operands when the number comes first, so Op1
 * names the register and Op2 holds the number. Codegen relies on that order: it looks the register
 * up by name for its page and emits the page, the register name and the number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    class RegEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge { get; }
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
            {
                return false;
            }
            var cmpExpr = expr as BinaryEqualExpression;
            return (cmpExpr.Op1.Type == SymbolType.Register && cmpExpr.Op2.Type == SymbolType.Number) ||
                   (cmpExpr.Op1.Type == SymbolType.Number && cmpExpr.Op2.Type == SymbolType.Register);
        }
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryEqualExpression;
            // Equality is symmetric, so swapping keeps the meaning. Example: 5 == r1 arrives with
            // the number in Op1, takes the else branch and becomes Op1 = r1, Op2 = 5.
            if (e.Op1.Type == SymbolType.Register)
            {
                return new RegEqualDataCondition{ Op1 = e.Op1, Op2 = e.Op2 };
            }
            else
            {
                return new RegEqualDataCondition { Op1 = e.Op2, Op2 = e.Op1 };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optService = provider.GetService<IOptionService>();

            // The lookup supplies only the page; the register itself is passed on by name.
            var reg = regService.GetRegisterByName(Op1.RegisterValue);

            return new NyasmCommand("Ri_E_Data_Label", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue),
                CodegenHelper.AsExpression(Op2.NumberValue)
            });
        }
    }
}
