/*
 * Turns a comparison of the randomh function with a number, the function on either side, into one
 * Nyasm command. Supports recognises the expression shape and CreateInstance builds a copy with
 * the operands in a fixed order. Validate checks the random options, and Codegen emits the label
 * command carrying the number.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class RandomHEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The function name is compared ignoring case, so RandomH and RANDOMH both match; the
            // other operand must be a Number symbol.
            return expr is BinaryEqualExpression &&
                   (((expr as BinaryEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("randomh", (expr as BinaryEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryEqualExpression).Op2.Type == SymbolType.Function && String.Compare("randomh",
                        (expr as BinaryEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Assumes expr is a BinaryEqualExpression, as Supports requires; for any other type
            // the cast gives null. Operands are swapped when needed so Op1 is the function, e.g. 5
            // == randomh gives Op1 randomh and Op2 5.
            var binaryEqualExpression = expr as BinaryEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new RandomHEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new RandomHEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op2,
                    Op2 = binaryEqualExpression.Op1
                };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var optionService = provider.GetService<IOptionService>();
            if (!optionService.IsOptionSet(OptionId.RandomT))
            {
                ec.Add(Op1.Location, QCodeErrorId.E1001, OptionIdExtension.QcText(OptionId.RandomT));
                // Returning here means a missing RandomT option reports only E1001, never E1003 as
                // well.
                return;
            }

            if (optionService.Random < 16)
            {
                ec.Add(Op1.Location, QCodeErrorId.E1003);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Op2 holds the number because CreateInstance put the function in Op1.
            return new NyasmCommand("RandomH_E_Data_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
