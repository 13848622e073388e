/*
 * Carries a parse error through the step pipeline so it is reported during validation. validate
 * adds the stored error, with Args when present, then one info entry for each accepted
 * alternative.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepErrorSyntax : Step
    {
        private readonly List<string> _accepts;

        public StepErrorSyntax(IElement element)
        {
            // This is the default; callers can replace it through ErrorId.
            ErrorId = QCodeErrorId.SyntaxUnKnowError;
            SyntaxElement = element;
        }

        public StepErrorSyntax(IElement element, List<string> accepts)
            : this(element)
        {
            _accepts = accepts;
        }
        public object[] Args { get; set; }

        #region properties
        public QCodeErrorId ErrorId { get; set; }

        public IElement SyntaxElement { get; set; }

        #endregion

        #region override methods

        /// <summary>
        /// There is nothing to collect; the step only reports errors.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (Args != null)
            {
                ec.Add(Location, ErrorId, Args);
            }
            else
            {
                ec.Add(Location, ErrorId);
            }

            // With the one-argument constructor _accepts stays null and no info entries are added.
            if (_accepts != null)
            {
                foreach (var accept in _accepts)
                {
                    ec.Add(Location, QCodeInfoId.AntlrExpress, accept);
                }
            }
        }

        #endregion
    }
}
