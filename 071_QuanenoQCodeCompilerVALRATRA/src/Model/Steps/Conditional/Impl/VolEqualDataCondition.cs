/*
 * Conditional step that compares the predefined vol register with a number for equality. Supports
 * accepts the comparison with the operands in either order, and CreateInstance builds a step with
 * the register first. Codegen emits one M_QCI_JmpVolEquDat command carrying FBG, the number and
 * the true path. IsForbiddenIn limits which paths may contain the step.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl {
    class VolEqualDataCondition : AbstractBinaryOperandConditionalCommand, IUsageRestrictedStep {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) {
                return false;
            }
            var e = expr as BinaryEqualExpression;
            // The register name is matched ignoring case, so VOL also matches. Two registers, or a
            // register other than vol, make the step not apply.
            return (e.Op1.Type == SymbolType.PREDEFINED_REG && string.Compare("vol", e.Op1.RegisterValue, true) == 0 && e.Op2.Type == SymbolType.NUMBER)
                || (e.Op1.Type == SymbolType.NUMBER && e.Op2.Type == SymbolType.PREDEFINED_REG && string.Compare("vol", e.Op2.RegisterValue, true) == 0);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryEqualExpression;
            // Puts the register in Op1 and the number in Op2. For 5 == vol, Op1 becomes vol and
            // Op2 becomes 5, and Codegen reads the number from Op2.NumberValue.
            if (e.Op1.Type == SymbolType.PREDEFINED_REG) {
                return new VolEqualDataCondition() { Op1 = e.Op1, Op2 = e.Op2 };
            }
            return new VolEqualDataCondition() { Op1 = e.Op2, Op2 = e.Op1 };
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {

            return new NyasmCommand("M_QCI_JmpVolEquDat",
                new NyasmExpressionCollection()
                    .Add(FBG, CodegenHelper.AsExpression(Op2.NumberValue))

                    .Add(PathUtils.ConvertToPathParameter(provider, TruePath))
            );
        }

        #region IUsageRestrictedStep Members
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Returns true only for a QCodePath whose parsed type the current body supports and
            // which is not FG. Background paths and unsupported types are never forbidden here.
            if (!(path is QCodePath)) {
                return false;
            }
            var oSvc = provider.GetService<IOptionService>();
            PathType t = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(t, oSvc.Body.Id)) {
                return false;
            }
            return t != PathType.FG;
        }
        #endregion

    }
}
