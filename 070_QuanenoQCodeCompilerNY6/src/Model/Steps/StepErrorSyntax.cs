/*
 * A placeholder step that stands where the parser found bad syntax. Its only job is to report that
 * error during validation. It also lists the tokens the parser would have accepted. It produces no
 * information of its own.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepErrorSyntax : Step
    {
        /// <summary>
        /// Holds the tokens the parser expected. It is null when the first constructor is used.
        /// </summary>
        List<string> _accepts;
        public IElement SyntaxElement { get; set; }
        public QCodeErrorId ErrorId { get; set; }
        public object[] Args { get; set; }

        public StepErrorSyntax(IElement element)
        {
            // ER_SYNTAX_ERROR is the default. ErrorId and Args can be set later to report a more
            // specific error.
            ErrorId = QCodeErrorId.ER_SYNTAX_ERROR;
            SyntaxElement = element;
        }

        public StepErrorSyntax(IElement element, List<string> accepts)
            : this(element)
        {
            _accepts = accepts;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Null Args picks the overload without message arguments. A non-null array, even an
            // empty one, is passed through as is.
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
                // Each expected token gets its own INFO_WAS_EXPECTING entry at the same location.
                // For example, two accepted tokens add two info lines after the error.
                foreach (string s in _accepts) {
                    ec.Add (Location, QCodeInfoId.INFO_WAS_EXPECTING, s);
                }
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {

        }
    }
}
