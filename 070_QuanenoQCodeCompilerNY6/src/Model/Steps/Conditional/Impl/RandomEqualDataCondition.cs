using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Jumps when the whole 8-bit system random value equals a number.
    /// </summary>
    class RandomEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
            {
                return false;
            }

            var be = expr as BinaryEqualExpression;

            // The comparison is symmetric, so the number may stand on either side; the name is
            // matched ignoring case.
            return isSource(be.Op1) && be.Op2.Type == SymbolType.Number ||
                be.Op1.Type == SymbolType.Number && isSource(be.Op2);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryEqualExpression;

            // Op1 becomes the random value and Op2 the number, which Codegen reads.
            if (isSource(be.Op1))
            {
                return new RandomEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
            }
            return new RandomEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
        }

        private static bool isSource(Operand op)
        {
            return op.Type == SymbolType.RegisterValue && string.Compare("random", op.RegisterValue, true) == 0;
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var8Bit,
                    FBG,
                    new NyasmIdentifierExpression("SYS_PAGE"),
                    "R_SYS_RANDOM".AsExpression(),
                    CodegenHelper.AsExpression(this.Op2.NumberValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
                .Add(FirmwareApi.IsRandom)
            );
        }
    }
}
