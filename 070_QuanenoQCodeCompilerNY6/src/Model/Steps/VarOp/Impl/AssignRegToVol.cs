/*
 * Compiles an assignment of a plain variable into the vol register into an M_QCI_VarToVol macro
 * call, which passes the variable's register page and name. Supports checks the left side first:
 * only when it is the REG vol, in any case, does it look at the right side, which must then be a
 * single VAR. The step keeps only the source operand and does no validation. It has the same path
 * restriction as the other volume and SPI steps.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignRegToVol : IOperandCommand, IUsageRestrictedStep {
        public Operand SourceOp { get; set; }

        public bool Supports(IExpression expr) {
            if (!(expr is AssignExpression)) return false;

            IExpression left = ((expr as AssignExpression).Lhs);
            IExpression right = ((expr as AssignExpression).Rhs);

            if (!(left is SingleVariableExpression)) return false;

            Operand op = (left as SingleVariableExpression).Op;

            if (op.Type != SymbolType.REG) return false;

            // string.Compare with ignoreCase true, so VOL and Vol are accepted as well.
            if (string.Compare("vol", op.RegisterValue, true) != 0) return false;


            if (!(right is SingleVariableExpression)) return false;

            if ((right as SingleVariableExpression).Op.Type != SymbolType.VAR) return false;



            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex) {
            // Only the right-hand operand is kept, because the left side is always the vol
            // register and nothing about it is used later.
            return new AssignRegToVol {
                SourceOp = (((ex as AssignExpression).Rhs) as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var cs = provider.GetService<IProgramConfigService>();

            // Only the source operand is asked for temp-register config ids, since the target is
            // the fixed vol register.
            foreach (var cfgId in TempRegisterHelper.GetConfigId(SourceOp)) {
                cs.Set(cfgId);
            }
        }

        /// <summary>
        /// Makes no checks, so any VAR source is accepted.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider) {

        }

        public INyasmCode Codegen(IServiceProvider provider) {
            var regService = provider.GetService<IRegisterService>();

            Register r = regService.GetRegisterByName(SourceOp.RegisterValue);

            return new NyasmCommand("M_QCI_VarToVol", new INyasmExpression[] {
                CodegenHelper.AsExpression(r.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue)
            });


        }

        /// <summary>
        /// Forbids the step in the eight listed playback-control path types when the active body
        /// supports that path type. Other paths, including path objects that are not NY6 QCodePath,
        /// allow it.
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
