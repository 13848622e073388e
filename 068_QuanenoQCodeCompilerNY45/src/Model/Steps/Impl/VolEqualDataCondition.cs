/*
 * Turns a vol == number comparison, with vol on either side, into the Nyasm command Vol_E_Label
 * carrying the number. Supports checks the shape and CreateInstance orders the operands with the
 * function first. Validate rejects the NY6000 chip family.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class VolEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // vol is matched ignoring case and only against a Number symbol.
            return expr is BinaryEqualExpression &&
                   (((expr as BinaryEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("vol", (expr as BinaryEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryEqualExpression).Op2.Type == SymbolType.Function && String.Compare("vol",
                        (expr as BinaryEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Valid only after Supports accepted expr, because the as cast gives null otherwise.
            // For example, 10 == vol yields Op1 vol and Op2 10, so Codegen reads 10 from Op2.
            var binaryEqualExpression = expr as BinaryEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new VolEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new VolEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op2,
                    Op2 = binaryEqualExpression.Op1
                };
            }
        }

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
            var options = provider.GetService<IOptionService>();
            // Every vol comparison on an NY6000 target gets E1011 at the function's location,
            // found by testing Op1.Type; other families pass with no error.
            if (options.ChipFamily == ChipFamily.NY6000)
            {
                ec.Add(Op1.Type == SymbolType.Function ? Op1.Location : Op2.Location, QCodeErrorId.E1011);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Vol_E_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
