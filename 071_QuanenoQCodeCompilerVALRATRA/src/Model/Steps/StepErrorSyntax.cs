/*
 * Stands in for input that could not be parsed. It collects no information; at validation it
 * reports its error, then adds one POSSIBLE info entry for each alternative that would have been
 * accepted there.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Syntax;

    internal class StepErrorSyntax : Step
    {
        /// <summary>
        /// Stays null when the one-argument constructor is used, and then no POSSIBLE entries are
        /// added.
        /// </summary>
        List<string> _accepts;

        public IElement SyntaxElement { get; set; }
        public QCodeErrorId ErrorId { get; set; }
        public object[] Args { get; set; }

        public StepErrorSyntax(IElement element)
        {
            // Defaults to UNKNOWN_SYNTAX_ERROR; callers may replace ErrorId and Args after
            // construction.
            ErrorId = QCodeErrorId.UNKNOWN_SYNTAX_ERROR;
            SyntaxElement = element;
        }
        
        public StepErrorSyntax(IElement element, List<string> accepts): this(element)
        {
            _accepts = accepts;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A null Args selects the overload without format arguments, so the error is reported
            // without them.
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
                foreach (string s in _accepts)
                {
                    ec.Add(Location, QCodeInfoId.POSSIBLE, s);
                }
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }
    }

}
