/*
 * Turns a vol != number comparison, with vol on either side, into the Nyasm command Vol_NE_Label
 * carrying the number. Supports checks the shape and CreateInstance puts the function in Op1 so
 * Codegen can read the number from Op2. Validate refuses the NY6000 chip family.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class VolNotEqualDataCondition: AbstractBinaryOperandConditionalCommand
    {
        public override bool NeedPrecharge => false;

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Only a BinaryNotEqualExpression matches, with vol, ignoring case, on one side and a
            // Number symbol on the other.
            return expr is BinaryNotEqualExpression && 
                   (((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Function &&
                          String.Compare("vol", (expr as BinaryNotEqualExpression).Op1.RegisterValue,
                              true) == 0 &&
                          (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Number) ||
                   ((expr as BinaryNotEqualExpression).Op1.Type == SymbolType.Number &&
                    (expr as BinaryNotEqualExpression).Op2.Type == SymbolType.Function && String.Compare("vol",
                        (expr as BinaryNotEqualExpression).Op2.RegisterValue,
                        true) == 0));
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            // Relies on Supports having accepted expr, since the cast gives null for other types;
            // 1 != vol is stored as Op1 vol, Op2 1.
            var binaryEqualExpression = expr as BinaryNotEqualExpression;
            if (binaryEqualExpression.Op1.Type == SymbolType.Function)
            {
                return new VolNotEqualDataCondition
                {
                    Op1 = binaryEqualExpression.Op1,
                    Op2 = binaryEqualExpression.Op2
                };
            }
            else
            {
                return new VolNotEqualDataCondition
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
            // On NY6000 each such comparison adds E1011 at vol's location, whichever side vol was
            // written on.
            if (options.ChipFamily == ChipFamily.NY6000)
            {
                ec.Add(Op1.Type == SymbolType.Function ? Op1.Location : Op2.Location, QCodeErrorId.E1011);
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Vol_NE_Label", new INyasmExpression[]
            {
                Op2.NumberValue.AsExpression()
            });
        }
    }
}
