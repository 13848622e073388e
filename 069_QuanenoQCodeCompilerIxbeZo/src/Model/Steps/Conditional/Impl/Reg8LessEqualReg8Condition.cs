/*
 * Recognises a <= comparison between two 8-bit register variables and emits M_QCI_JmpVarLeqVar,
 * which jumps to TruePath when the comparison holds. Supports filters the parsed expression,
 * CreateInstance builds a fresh condition holding its two operands in source order, and Codegen
 * serialises that condition into a Nyasm command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (8 bit) <= variable (8 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarLeqVar">M_QCI_JmpVarLeqVar</cite>
    /// </summary>
    internal class Reg8LessEqualReg8Condition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// A fixed true value that does not depend on the operands.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The type test comes first so that the cast below cannot yield null.
            if (!(expr is BinaryLessOrEqualExpression))
                return false;

            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            // Both sides must be RegVariable symbols. A 4-bit Variable or a literal on either side
            // fails this test.
            return (bexpr.Op1.Type == SymbolType.RegVariable && bexpr.Op2.Type == SymbolType.RegVariable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // There is no null check after the cast, so a caller must run Supports first.
            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            // Operands keep their source order because M_QCI_JmpVarLeqVar compares Op1 against
            // Op2. Swapping them would turn a <= b into b <= a.
            return new Reg8LessEqualReg8Condition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register numbers of Op1 and Op2 follow the 8-bit marker and FBG. The TruePath
            // target is appended as a separate group.
            return new NyasmCommand("M_QCI_JmpVarLeqVar",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var8Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.RegisterValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
