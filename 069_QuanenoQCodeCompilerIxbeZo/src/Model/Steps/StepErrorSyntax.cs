/*
 * Carries a syntax error found while the step model was built and reports it when the validate
 * pass runs. It adds the error id (SyntaxError unless reassigned) at the step's location, with
 * Args when set. It then adds one info entry for each accepted alternative.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Bin;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepErrorSyntax : Step
    {
        /// <summary>
        /// Alternatives the parser would have accepted. This is null after the one-argument
        /// constructor, and then no info entries are added.
        /// </summary>
        private List<string> _accepts;

        public IElement SyntaxElement { get; set; }
        public QCodeErrorId ErrorId { get; set; }
        public object[] Args { get; set; }
        


        public StepErrorSyntax(IElement element)
        {
            ErrorId = QCodeErrorId.SyntaxError;
            SyntaxElement = element;
        }

        public StepErrorSyntax(IElement element, List<string> accepts)
            : this(element)
        {
            _accepts = accepts;
        }

        public override void validate(System.IServiceProvider provider)
        {
            var errorContainer = provider.GetService<IErrorCollect>();
            // Args stays null unless a caller assigns it, so by default the overload without
            // arguments is used.
            if (Args != null)
            {
                errorContainer.Add(Location, ErrorId, Args);
            }
            else
            {
                errorContainer.Add(Location, ErrorId);
            }

            if (_accepts != null)
            {
                foreach (var item in _accepts)
                {
                    // For example, two accepted items yield the error followed by two
                    // SyntaxErrorAccept info entries at the same location.
                    errorContainer.Add(Location, QCodeInfoId.SyntaxErrorAccept, item);
                }
            }
        }

        /// <summary>
        /// Empty: this step adds nothing in the information pass.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
        }
    }
}
