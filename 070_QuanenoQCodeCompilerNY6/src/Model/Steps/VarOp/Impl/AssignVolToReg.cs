/*
 * Compiles copying the vol register into a plain variable and emits an M_QCI_VolToVar macro with
 * the target variable's register page and name. Supports needs a single VAR on the left and the
 * REG vol, in any case, on the right, and only the target operand is kept. It is the reverse of
 * AssignRegToVol: same path restriction, no validation, and temp-register config ids taken from
 * the variable side.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignVolToReg : IOperandCommand, IUsageRestrictedStep {
        public Operand TargetOp { get; set; }

        public bool Supports(IExpression expr) {
            if (!(expr is AssignExpression)) return false;

            IExpression left = ((expr as AssignExpression).Lhs);
            IExpression right = ((expr as AssignExpression).Rhs);

            if (!(left is SingleVariableExpression)) return false;

            // Only VAR is accepted here, so a VARW target is rejected.
            if ((left as SingleVariableExpression).Op.Type != SymbolType.VAR) return false;

            if (!(right is SingleVariableExpression)) return false;

            Operand op = (right as SingleVariableExpression).Op;

            if (op.Type != SymbolType.REG) return false;

            return string.Compare("vol", op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex) {
            return new AssignVolToReg {
                TargetOp = (((ex as AssignExpression).Lhs) as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var cs = provider.GetService<IProgramConfigService>();
            // The variable is the only operand that can need temp-register config ids, since the
            // source is the fixed vol register.
            foreach (var cfgId in TempRegisterHelper.GetConfigId(TargetOp)) {
                cs.Set(cfgId);
            }
        }

        /// <summary>
        /// Makes no checks, so any VAR target is accepted.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider) {

        }

        public INyasmCode Codegen(IServiceProvider provider) {
            var regService = provider.GetService<IRegisterService>();

            // The target variable's register supplies the page, which is passed ahead of the
            // variable's name.
            Register r = regService.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("M_QCI_VolToVar",
                new INyasmExpression[] {
                    CodegenHelper.AsExpression(r.Page),
                    CodegenHelper.AsExpression(TargetOp.RegisterValue)
                });
        }

        /// <summary>
        /// Forbidden only in the eight listed path types, and only when the path is an NY6
        /// QCodePath whose type the active body supports.
        /// </summary>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
            if (!(path is Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath)) return false;

            var optSrv = provider.GetService<IOptionService>();
            var pt = PathTypeUtil.ParsePathType(path.Name);

            if (!PathTypeUtil.Supports(pt, optSrv.Body.Id))
                return false;


            switch (pt) {
                case PathType.RemotePlaying:
                case PathType.RetriggerWaitForEnd:
                case PathType.RetriggerWaitForNextPageItem:
                case PathType.RetriggerWaitForNextPageItemOrEnd:
                case PathType.RewindCurrent:
                case PathType.RewindPrevious:
                case PathType.ForwardCurrent:
                case PathType.ForwardNext:
                    return true;
            }

            return false;
        }
    }
}
