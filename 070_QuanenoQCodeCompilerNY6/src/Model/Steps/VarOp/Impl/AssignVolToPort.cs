/*
 * Compiles copying the vol register to a port and emits an M_QCI_VolToPx macro whose only argument
 * is the port value of the left-hand operand. Supports requires a single PORT on the left and the
 * REG vol, in any case, on the right. Only the port operand is kept. No validation is done, and
 * IsForbiddenIn blocks the step in eight playback-control path types when the active body supports
 * them.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;



namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class AssignVolToPort : IOperandCommand, IUsageRestrictedStep  {
        public Operand TargetOp { get; set; }

        public bool Supports(IExpression expr) {
            if (!(expr is AssignExpression)) return false;

            IExpression left = ((expr as AssignExpression).Lhs);
            IExpression right = ((expr as AssignExpression).Rhs);

            if (!(left is SingleVariableExpression)) return false;

            if ((left as SingleVariableExpression).Op.Type != SymbolType.PORT) return false;

            if (!(right is SingleVariableExpression)) return false;

            Operand op = (right as SingleVariableExpression).Op;

            if (op.Type != SymbolType.REG) return false;

            // Example: a port assigned VOL or vol is accepted; any other register name is
            // rejected.
            return string.Compare("vol", op.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex) {
            return new AssignVolToPort {
                TargetOp = (((ex as AssignExpression).Lhs) as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider) {
            var cs = provider.GetService<IProgramConfigService>();
            // Temp-register config ids are taken from the port operand only; the vol side is not
            // queried.
            foreach(var cfgId in TempRegisterHelper.GetConfigId(TargetOp)) {
                cs.Set(cfgId);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider) {

        }

        public INyasmCode Codegen(IServiceProvider provider) {

            // No register page is passed, because the target is a port value rather than a
            // variable.
            return new NyasmCommand("M_QCI_VolToPx",
                new INyasmExpression[] {
                    CodegenHelper.AsExpression(TargetOp.PortValue)
                });
        }


        /// <summary>
        /// Forbids the step only for NY6 QCodePath objects whose path type the body supports and is
        /// one of the eight listed below.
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
