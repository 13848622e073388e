/*
 * Carries a syntax error found earlier through the later compiler passes. validate reports ErrorId
 * at the step's Location, passing Args when they are set. It then adds one INFO_001 entry for each
 * accepted alternative. collectInformation does nothing, and codegen returns null, so this step
 * produces no code.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// SyntaxAtomicステップ。
    /// </summary>
    class StepErrorSyntax : Step
    {
        #region fields
        /// <summary>
        /// Stays null when the one-argument constructor is used, and then no info entries are
        /// added.
        /// </summary>
        private List<string> _accepts = null;
        #endregion

        #region properties
        public IElement SyntaxElement { get; set; }

        /// <summary>
        /// Error ID
        /// </summary>
        public QCodeErrorId ErrorId { get; set; }

        /// <summary>
        /// Error message Args
        /// </summary>
        public object[] Args { get; set; }
        #endregion

        #region ctor

        public StepErrorSyntax(IElement element)
        {
            // Default error id; setting ErrorId after construction replaces it.
            this.ErrorId = QCodeErrorId.ERROR_MSG_SYNTAX_000;
            this.SyntaxElement = element;
        }
        public StepErrorSyntax(IElement element, List<string> accepts)
            : this(element)
        {
            this._accepts = accepts;
        }
        #endregion

        #region methods
        /// <summary>
        /// 意味的検査。
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="provider"></param>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A null Args selects the overload without message arguments.
            if (Args != null)
            {
                ec.Add(Location, ErrorId, Args);
            }
            else
            {
                ec.Add(Location, ErrorId);
            }
            if (_accepts != null)
            {
                // For example, accepts {"a", "b"} gives one error followed by two INFO_001
                // entries.
                foreach (string accept in _accepts)
                {
                    ec.Add(this.Location, QCodeInfoId.INFO_001, accept);
                }
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // ignore
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Callers that collect child code receive null for this step.
            return null;
        }
        #endregion
    }
}
