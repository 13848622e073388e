/*
 * Turns an inequality between the randomh function and a number, in either operand order, into one
 * Nyasm command. Supports recognises the shape and CreateInstance puts the operands in a fixed
 * order. Validate checks the RandomT option and the Random setting, and Codegen emits
 * RandomH_NE_DATA_Label with the number.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class RandomHNotEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Matches only a BinaryNotEqualExpression with a case-insensitive randomh function on
            // one side and a Number symbol on the other; two functions or two numbers do not
            // match.
            return expr is BinaryNotEqualExpression && 
                   (((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("randomh", (expr as BinaryNotEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Function && String.Compare("randomh",
                        (expr as BinaryNotEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // The cast yields null unless expr is a BinaryNotEqualExpression, so this must follow
            // a successful Supports check. Putting the function in Op1 lets Codegen read the
            // number from Op2: 3 != randomh becomes Op1 randomh, Op2 3.
            var binaryEqualExpression = expr as BinaryNotEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new RandomHNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new RandomHNotEqualDataCondition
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
                // Without RandomT only E1001 is reported; the Random check below is not reached.
                return;
            }

            // Reached only with RandomT set; a Random value below 16, e.g. 8, adds E1003, while 16
            // or more passes.
            if (optionService.Random < 16)
            {
                ec.Add(Op1.Location, QCodeErrorId.E1003);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("RandomH_NE_DATA_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
