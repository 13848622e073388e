/*
 * Turns an equality test between a Register8 operand and a number into one conditional Nyasm
 * command, Xi_E_Data_Label. Supports accepts only == with one register and one number, in either
 * order, with no width limit. CreateInstance puts the register in Op1. Codegen looks up the
 * register's low and high halves through IRegisterService for their pages. It emits high page and
 * name, low page and name, and then the full number as the value to compare against.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class Reg8EqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// Left at the default false, so this condition requests no precharge.
        /// </summary>
        public override bool NeedPrecharge { get; } 

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) return false;
            var t = expr as BinaryEqualExpression;
            // No BitWidth check is made here, unlike the Register8Bit conditions, so a number of
            // any width reaches Codegen.
            return (t.Op1.Type == SymbolType.Register8 && t.Op2.Type == SymbolType.Number
                    || t.Op1.Type == SymbolType.Number && t.Op2.Type == SymbolType.Register8);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var t = expr as BinaryEqualExpression;
            // Normalising the operands makes Op1 the register and Op2 the number for Codegen.
            if (t.Op1.Type == SymbolType.Register8)
                return new Reg8EqualDataCondition()
                {
                    Op1 = t.Op1,
                    Op2 = t.Op2
                };
            else
                return new Reg8EqualDataCondition()
                {
                    Op1 = t.Op2,
                    Op2 = t.Op1
                };
        }


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The lowercase-suffixed names are used only to get each half's page. The operands
            // name the halves with uppercase "H" and "L", in that order, followed by the number.
            var t = registerService.GetRegisterByName(Op1.RegisterValue  + "l");
            var t1 = registerService.GetRegisterByName(Op1.RegisterValue + "h");
                return new NyasmCommand("Xi_E_Data_Label",
                    CodegenHelper.AsPageExpression(t1.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "H"),
                    CodegenHelper.AsPageExpression(t.Page),
                    CodegenHelper.AsExpression(Op1.RegisterValue + "L"),
                    CodegenHelper.AsExpression(Op2.NumberValue)
                );
        }

        #region Overrides of AbstractBinaryOperandConditionalCommand

        #endregion
    }
}
