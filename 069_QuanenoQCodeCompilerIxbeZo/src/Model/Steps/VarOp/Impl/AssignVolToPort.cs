/*
 * Handles port = vol. Supports matches an assignment from the system variable vol to a Port,
 * CreateInstance keeps the target port, and Codegen emits M_QCI_VolToPx with that port's value.
 * CollectInformation sets the target's temp-register config ids, Validate adds no errors, and
 * IsForbiddenIn restricts use by path type.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning the system variable with the name "vol" to OP of <see cref="SymbolType.Port"/> type.
    /// </summary>
    class AssignVolToPort : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
    {
        /// <summary>
        /// The destination port, which is set only through CreateInstance.
        /// </summary>
        public Operand TargetOp { get; set; }

        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
                return false;

            var op = (lhs as SingleVariableExpression).Op;

            if (op.Type != SymbolType.Port)
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var source = (rhs as SingleVariableExpression).Op;

            if (source.Type != SymbolType.SystemVariable)
                return false;

            // The compare is case-insensitive, so Vol and VOL match too, but the name must be
            // exactly vol; for example, vol_x fails.
            return string.Compare("vol", source.RegisterValue, true) == 0;

        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ret = new AssignVolToPort();

            // This assumes Supports returned true. Only the Lhs operand is kept, because Supports
            // fixed the source as vol.
            ret.TargetOp = (((ex as AssignExpression).Lhs as SingleVariableExpression).Op);
            return ret;

        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider)
        {
            var progCfg = provider.GetService<IProgramConfigService>();
            foreach (var cfgId in TempRegisterHelper.GetConfigId(TargetOp))
                progCfg.Set(cfgId);
        }

        /// <summary>
        /// This is empty: Supports already required a Port target and the vol source, and no
        /// further check is made.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            NyasmCommand cb = null;
            cb = new NyasmCommand("M_QCI_VolToPx", TargetOp.PortValue.AsExpression());
            return cb;
        }

        #endregion


        #region IUsageRestrictedStep Members

        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var optionSvc = provider.GetService<IOptionService>();
            var type = PathTypeUtil.ParsePathType(path.Name);

            // Check whether there is supported type
            if (!PathTypeUtil.Supports(type, optionSvc.Body.Id))
                return false;

            // Returns true, which forbids the step, only for a QCodePath whose type PathTypeUtil
            // supports for the body id and that is one of these seven. A path of any other class
            // is never forbidden.
            return type == PathType.Body ||
                type == PathType.TrackA ||
                type == PathType.TrackZ ||
                type == PathType.TrackInitialize ||
                type == PathType.OneShotA ||
                type == PathType.OneShotZ ||
                type == PathType.SoundEffect;
        }

        #endregion
    }
}
