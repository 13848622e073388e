/*
 * Handles variable = vol. Supports matches an assignment from the system variable vol into a
 * Variable, CreateInstance keeps the target, and Codegen emits M_QCI_VolToVar with the target's
 * register value. It mirrors AssignVolToPort and differs only in the target type and the macro.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of assigning the system variable with the name "vol" to OP of type "Variable".
    /// </summary>
    class AssignVolToReg : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
    {
        /// <summary>
        /// The destination variable, set by CreateInstance; it is null on instances made with new.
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

            // Only Variable targets are accepted here; a Variable8 or Port target makes this step
            // decline.
            if (op.Type != SymbolType.Variable)
                return false;

            if (!(rhs is SingleVariableExpression))
                return false;

            var source = (rhs as SingleVariableExpression).Op;

            if (source.Type != SymbolType.SystemVariable)
                return false;

            // This is a case-insensitive exact match, so VOL passes and vol2 fails.
            return string.Compare("vol", source.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ret = new AssignVolToReg();
            // This assumes Supports returned true; otherwise the casts give null and this line
            // throws NullReferenceException.
            ret.TargetOp = (((ex as AssignExpression).Lhs as SingleVariableExpression).Op);
            return ret;
        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider)
        {
            var progCfg = provider.GetService<IProgramConfigService>();
            // Only the target is passed to TempRegisterHelper; the vol source is not.
            foreach (var cfgId in TempRegisterHelper.GetConfigId(TargetOp))
                progCfg.Set(cfgId);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regSvc = provider.GetService<IRegisterService>();
            var cb = new NyasmCommand("M_QCI_VolToVar", TargetOp.RegisterValue.AsExpression());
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

            // The step is forbidden only for a QCodePath whose parsed type PathTypeUtil supports
            // for the current body id and that is one of these seven. Unsupported types and other
            // path classes return false.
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
