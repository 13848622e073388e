/*
 * Conditional step that tests the predefined vol register against a number for inequality. It
 * mirrors the equality step: Supports accepts either operand order, and CreateInstance puts the
 * register first. Codegen emits one M_QCI_JmpVolNeqDat command with FBG, the number and the true
 * path, and IsForbiddenIn limits which paths may hold it.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl {
    class VolNotEqualDataCondition : AbstractBinaryOperandConditionalCommand, IUsageRestrictedStep {

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression)) {
                return false;
            }
            var e = expr as BinaryNotEqualExpression;
            // Only a number paired with the vol register matches, in either position, and the
            // register name is compared without regard to case.
            return (e.Op1.Type == SymbolType.PREDEFINED_REG && string.Compare("vol", e.Op1.RegisterValue, true) == 0 && e.Op2.Type == SymbolType.NUMBER)
                || (e.Op1.Type == SymbolType.NUMBER && e.Op2.Type == SymbolType.PREDEFINED_REG && string.Compare("vol", e.Op2.RegisterValue, true) == 0);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var e = expr as BinaryNotEqualExpression;
            // For 7 != vol the operands are swapped, so Op1 is vol and Op2 is 7. Codegen depends
            // on Op2 being the number.
            if (e.Op1.Type == SymbolType.PREDEFINED_REG) {
                return new VolNotEqualDataCondition() { Op1 = e.Op1, Op2 = e.Op2 };
            }
            return new VolNotEqualDataCondition() { Op1 = e.Op2, Op2 = e.Op1 };
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_JmpVolNeqDat",
                new NyasmExpressionCollection()
                    .Add(FBG, CodegenHelper.AsExpression(Op2.NumberValue))

                    .Add(PathUtils.ConvertToPathParameter(provider, TruePath))
            );
        }

        #region IUsageRestrictedStep Members
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // A path that is not a QCodePath, such as a background path, is never forbidden.
            // Otherwise the step is forbidden only when the current body supports the parsed type
            // and that type is not FG.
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
