/*
 * Turns a not-equal test between a register bit and a number, in either order, into a bit-test
 * command. Supports accepts the expression only when the number side has a bit width of 1.
 * CreateInstance puts the register bit in Op1 and the number in Op2. Codegen looks up the
 * register's page by name and picks the command from the number's value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    class RegBitNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge { get; }
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
            {
                return false;
            }
            var cmpExpr = expr as BinaryNotEqualExpression;
            var isRegVal = 
                (cmpExpr.Op1.Type == SymbolType.RegisterBit && cmpExpr.Op2.Type == SymbolType.Number) 
                || (cmpExpr.Op1.Type == SymbolType.Number && cmpExpr.Op2.Type == SymbolType.RegisterBit);
            if (!isRegVal)
            {
                return false;
            }
            // BitWidth is taken from the number operand, the one that is not the RegisterBit, and
            // only a width of 1 is accepted.
            var regName = (cmpExpr.Op1.Type == SymbolType.RegisterBit ? cmpExpr.Op2 : cmpExpr.Op1).BitWidth;
            return regName == 1;
        }
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryNotEqualExpression;
            if (e.Op1.Type == SymbolType.RegisterBit)
            {
                return new RegBitNotEqualDataCondition {Op1 = e.Op1, Op2 = e.Op2};
            }
            else
            {
                return new RegBitNotEqualDataCondition {Op1 = e.Op2, Op2 = e.Op1};
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optService = provider.GetService<IOptionService>();

            var reg = regService.GetRegisterByName(Op1.RegisterValue);
            string cmd=string.Empty;
            // The digit in the command name is the opposite of the number: for one bit, not equal
            // to 0 means equal to 1, so 0 picks the _1_ command and 1 picks the _0_ one. Any other
            // value leaves cmd empty.
            if (Op2.NumberValue == 0)
                cmd = "Ri@n_1_Label";
            else if (Op2.NumberValue == 1)
                cmd = "Ri@n_0_Label";

            return new NyasmCommand(cmd, new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(Op1.RegisterValue),
                CodegenHelper.AsExpression(Op1.RegisterBitValue)
            });
        }
    }
}
