/*
 * Handles a decrement of the system variable vol. Supports matches a DecreaseExpression on vol,
 * CreateInstance keeps the operand, and Codegen emits M_QCI_DecVol with no arguments.
 * CollectInformation and Validate do nothing, and IsForbiddenIn forbids the step in the same path
 * types as the other vol steps.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Implementation of decreasing the system variable with the name "vol".
    /// </summary>
    class VolDec : IOperandCommand, IUsageRestrictedStep, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }

        public bool Supports(IExpression target)
        {
            if (!(target is DecreaseExpression))
                return false;

            var op = (target as DecreaseExpression).Op;

            if (op.Type != SymbolType.SystemVariable)
                return false;

            // The compare is case-insensitive, so VOL or Vol also match; any other system variable
            // is declined.
            if (string.Compare("vol", op.RegisterValue, true) != 0)
                return false;
            return true;
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var ret = new VolDec();
            // This assumes Supports returned true; for any other expression the cast yields null
            // and this line throws.
            ret.TargetOp = (target as DecreaseExpression).Op;
            return ret;
        }

        #region OperandCommand Members

        public void CollectInformation(IServiceProvider provider) { }

        public void Validate(IErrorCollect ec, IServiceProvider provider) { }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // No operand is passed, because the macro name alone selects the operation, so
            // TargetOp is not read here.
            NyasmCommand cb = new NyasmCommand("M_QCI_DecVol");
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

            // Returns true only for a QCodePath whose parsed type is supported for the body id and
            // is one of these seven.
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
