/*
 * Matches an equality test between a whole port and a number, in either order, and emits a jump to
 * TruePath when they are equal. Unlike the pin tests, Supports places no bit width limit on the
 * number. CreateInstance puts the port into Op1 so that Codegen can read PortValue from it.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class PortEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Using as here filters the same way an is test would: a BinaryNotEqualExpression or
            // any other compare type yields null and returns false.
            var ex = expr as BinaryEqualExpression;
            if (ex == null)
            {
                return false;
            }
            return ex.Op1.Type == SymbolType.PORT && ex.Op2.Type == SymbolType.NUMBER
                    || ex.Op1.Type == SymbolType.NUMBER && ex.Op2.Type == SymbolType.PORT;
        }


        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var instance = expr as BinaryEqualExpression;
            if (instance.Op1.Type == SymbolType.PORT)
            {
                return new PortEqualDataCondition() { Op1 = instance.Op1, Op2 = instance.Op2 };
            }
            else
            {
                return new PortEqualDataCondition() { Op1 = instance.Op2, Op2 = instance.Op1 };
            }
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // The fixed 15 sits in the slot where the pin tests pass the pin number; FBG and the
            // TruePath parameters surround it as they do there.
            return new NyasmCommand("M_QCI_JmpPxEquDat", new INyasmExpression[] { FBG, Op1.PortValue.ToString().AsExpression(), (15).AsExpression(), Op2.NumberValue.AsExpression() }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
