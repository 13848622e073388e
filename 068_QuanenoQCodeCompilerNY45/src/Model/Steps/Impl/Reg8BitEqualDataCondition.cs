/*
 * Turns an equality test between a Register8Bit operand and a one-bit number into one conditional
 * Nyasm command. Supports matches the operator, the operand kinds and the width. CreateInstance
 * puts the register in Op1 and the number in Op2. Codegen then resolves the register's high and
 * low halves through IRegisterService to get their pages. It emits page and name for the high
 * half, then for the low half, then the register bit, choosing the label from the number.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class Reg8BitEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// With no initialiser this stays false, so this condition, unlike the pin and port ones,
        /// reports no need for precharge.
        /// </summary>
        public override bool NeedPrecharge { get; } 

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) return false;
            var t = expr as BinaryEqualExpression;
            // The BitWidth test applies to the number side only, so "R == 1" and "1 == R" both
            // pass, but a wider number does not.
            return (t.Op1.Type == SymbolType.Register8Bit && t.Op2.Type == SymbolType.Number && t.Op2.BitWidth == 1
                    || t.Op1.Type == SymbolType.Number && t.Op1.BitWidth == 1 && t.Op2.Type == SymbolType.Register8Bit);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var t = expr as BinaryEqualExpression;
            // Op1 is always the register after this, which Codegen needs for RegisterValue and
            // RegisterBitValue.
            if (t.Op1.Type == SymbolType.Register8Bit)
                return new Reg8BitEqualDataCondition()
                {
                    Op1 = t.Op1,
                    Op2 = t.Op2
                };
            else
                return new Reg8BitEqualDataCondition()
                {
                    Op1 = t.Op2,
                    Op2 = t.Op1
                };
        }


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The register name is looked up with a lowercase "l" or "h" suffix only to get each
            // half's page, while the emitted operand names use uppercase "L" and "H". For a
            // register value "A", the lookups are "Al" and "Ah" and the operands are "AH" and
            // "AL".
            var t = registerService.GetRegisterByName(Op1.RegisterValue +"l");
            var t1 = registerService.GetRegisterByName(Op1.RegisterValue + "h");
            // 0 selects the _0_ label; every other value, which Supports limits to one-bit
            // numbers, selects the _1_ label.
            if (Op2.NumberValue == 0)
                return new NyasmCommand("Xi@n_0_Label",
                    CodegenHelper.AsPageExpression(t1.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(t.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsExpression(Op1.RegisterBitValue)
                );
            else
                return new NyasmCommand("Xi@n_1_Label",
                    CodegenHelper.AsPageExpression(t1.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(t.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsExpression(Op1.RegisterBitValue)
                );
        }

        #region Overrides of AbstractBinaryOperandConditionalCommand

        #endregion
    }
}
