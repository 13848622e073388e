/*
 * Turns a not-equal test between two registers into a register-to-register compare command.
 * Supports requires both operands to be of type Register, and CreateInstance keeps them in their
 * written order. Codegen looks each register up by name and emits its page followed by its name,
 * first for Op1 and then for Op2.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    class RegNotEqualRegCondition : AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge { get; }
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
            {
                return false;
            }
            var cmpExpr = expr as BinaryNotEqualExpression;
            return (cmpExpr.Op1.Type == SymbolType.Register && cmpExpr.Op2.Type == SymbolType.Register);
        }
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryNotEqualExpression;
            // No swap is needed here, because both sides are registers and not-equal is symmetric;
            // r1 != r2 gives Op1 = r1 and Op2 = r2.
            return new RegNotEqualRegCondition { Op1 = e.Op1, Op2 = e.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optService = provider.GetService<IOptionService>();

            var reg = regService.GetRegisterByName(Op1.RegisterValue);
            var regj = regService.GetRegisterByName(Op2.RegisterValue);

            return new NyasmCommand("Ri_NE_Rj_Label", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue),
                CodegenHelper.AsPageExpression(regj.Page),
                CodegenHelper.AsExpression(Op2.RegisterValue)
            });
        }
    }
}
