/*
 * Handles an increment of the system variable vol and is the counterpart of VolDec. Supports
 * matches an IncreaseExpression on vol, CreateInstance keeps the operand in Target, and Codegen
 * emits M_QCI_IncVol with no arguments. No config ids are set and no errors are reported.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of increasing the system variable with the name "vol".
    /// </summary>
    class VolInc : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
    {
        /// <summary>
        /// This is named Target here, while VolDec uses TargetOp; Codegen does not read it.
        /// </summary>
        public Operand Target { get; set; }

        public bool Supports(IExpression target)
        {
            if (!(target is IncreaseExpression))
                return false;

            var op = (target as IncreaseExpression).Op;

            if (op.Type != SymbolType.SystemVariable)
                return false;

            // The compare is case-insensitive, so VOL and Vol also match.
            if (string.Compare("vol", op.RegisterValue, true) != 0)
                return false;
            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            var ret = new VolInc();
            // This assumes Supports returned true; otherwise the as cast gives null and the Op
            // access throws NullReferenceException.
            ret.Target = (ex as IncreaseExpression).Op;
            return ret;
        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider) { }

        public void Validate(IErrorCollect ec, IServiceProvider provider) { }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            NyasmCommand cb = new NyasmCommand("M_QCI_IncVol");
            return cb;
        }

        #endregion


        #region IUsageRestrictedStep Members

        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            if (!(path is QCodePath))
                return false;

            var optionSvc = provider.GetService<IOptionService>();
            PathType structure = PathTypeUtil.ParsePathType(path.Name);

            // Check whether there is supported type
            if (!PathTypeUtil.Supports(structure, optionSvc.Body.Id))
                return false;

            // The step is forbidden only for a QCodePath whose type PathTypeUtil supports for the
            // body id and that is one of these seven; for example, a path that is not a QCodePath
            // returns false at the first check.
            return structure == PathType.Body ||
                structure == PathType.TrackA ||
                structure == PathType.TrackZ ||
                structure == PathType.TrackInitialize ||
                structure == PathType.OneShotA ||
                structure == PathType.OneShotZ ||
                structure == PathType.SoundEffect;
        }

        #endregion
    }
}
