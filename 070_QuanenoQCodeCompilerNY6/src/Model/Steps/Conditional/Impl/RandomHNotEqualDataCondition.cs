using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// Jumps when the high nibble of the system random value differs from a number.
    /// </summary>
    class RandomHNotEqualDataCondition : AbstractBinaryOperandCondition
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
            {
                return false;
            }

            var be = expr as BinaryNotEqualExpression;

            // The comparison is symmetric, so the number may stand on either side; the name is
            // matched ignoring case.
            return isSource(be.Op1) && be.Op2.Type == SymbolType.Number ||
                be.Op1.Type == SymbolType.Number && isSource(be.Op2);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var be = expr as BinaryNotEqualExpression;

            // Op1 becomes the random value and Op2 the number, which Codegen reads.
            if (isSource(be.Op1))
            {
                return new RandomHNotEqualDataCondition { Op1 = be.Op1, Op2 = be.Op2 };
            }
            return new RandomHNotEqualDataCondition { Op1 = be.Op2, Op2 = be.Op1 };
        }

        private static bool isSource(Operand op)
        {
            return op.Type == SymbolType.RegisterValue && string.Compare("randomh", op.RegisterValue, true) == 0;
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_JmpVarNeqDat",
                new NyasmExpressionCollection()
                .Add(
                    FirmwareApi.Var4Bit,
                    FBG,
                    new NyasmIdentifierExpression("SYS_PAGE"),
                    new NyasmAddExpression("R_SYS_RANDOM".AsExpression(), 1.AsExpression()),
                    CodegenHelper.AsExpression(this.Op2.NumberValue)
                )
                .Add(PathUtils.ConvertToPathParameter(provider, this.TruePath))
                .Add(FirmwareApi.IsRandom)
            );
        }
    }
}
