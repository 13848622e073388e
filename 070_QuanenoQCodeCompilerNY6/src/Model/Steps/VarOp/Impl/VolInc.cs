using System;
using System.Linq;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    class VolInc : IOperandCommand, IUsageRestrictedStep
    {
        #region IOperandCommand Members

        /// <summary>
        /// Checks if the command supports given expression.
        /// </summary>
        /// <param name="target">Target expression.</param>
        /// <returns>True if supports, otherwise false.</returns>
        public bool Supports(IExpression target)
        {
            // Only an IncreaseExpression can match; any other expression type falls through to the
            // next command without an error.
            if (!(target is IncreaseExpression))
                return false;

            Operand op = (target as IncreaseExpression).Op;

            // The volume operand arrives as a string constant rather than a register, so register
            // and port operands never match here.
            if (op.Type != SymbolType.StringConstant)
                return false;

            // The comparison ignores case, so "VOL", "Vol" and "vol" all select this command.
            if (string.Compare("vol", op.RegisterValue, true) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Creates a new instance of the command initialized by given expression.
        /// </summary>
        /// <param name="ex">Expression to initialize the command.</param>
        /// <returns>The created instance of the command.</returns>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The cast is unchecked; this relies on Supports having returned true for the same
            // expression first.
            return new VolInc() { Target = (ex as IncreaseExpression).Op };
        }

        /// <summary>
        /// Collects information from exprssion.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        public void CollectInformation(IServiceProvider provider)
        {
        }

        /// <summary>
        /// Validates if the usage of this operation: target op type is correct.
        /// </summary>
        /// <param name="ec">Error constainer.</param>
        /// <param name="provider">ServiceProvider.</param>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // The macro takes no arguments, so Target is kept only to record what was matched and
            // has no effect on the emitted code.
            NyasmCommand command = new NyasmCommand("M_QCI_IncVol", new INyasmExpression[]{ 
            });

            return command;
        }

        #endregion

        public Operand Target { get; set; }

        #region IUsageRestrictedStep Members

        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Paths that are not NY6 QCodePath instances are never restricted by this step.
            if (!(path is Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath))
                return false;

            IOptionService optionService = provider.GetService<IOptionService>();
            // The path kind is derived from the path name, so renaming a path can change whether
            // this step is allowed.
            PathType pathType = PathTypeUtil.ParsePathType(path.Name);
            // A path type that the selected body does not support is not treated as forbidden
            // here.
            if (!PathTypeUtil.Supports(pathType, optionService.Body.Id))
                return false;

            // Volume changes are forbidden only in these eight path types; every other supported
            // path type allows them, and this list must match the one in VolDec.
            if (pathType != PathType.AfterCall
                && pathType != PathType.AfterDesignDecision
                && pathType != PathType.AfterStackTransfer
                && pathType != PathType.AfterUserInput
                && pathType != PathType.OCF2019
                && pathType != PathType.OCF2020
                && pathType != PathType.OCF2022
                && pathType != PathType.OCF2023)
                return false;

            return true;
        }

        #endregion
    }
}
