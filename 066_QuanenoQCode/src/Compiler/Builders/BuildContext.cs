/*
 * Holds the syntax tree, the model under construction, the error sink and the initializer shared
 * by the section builders of one build, and forwards errors to the sink.
 */
using Quaneno.Core;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Shared by all section builders of one model build.
    /// </summary>
    internal class BuildContext
    {
        public Tree SyntaxTree { get; set; }

        public IQCodeProgram Model { get; set; }

        public IErrorCollect ErrorCollect { get; set; }

        public IModelInitializer Initializer { get; set; }

        public void AddError(ITextLocation location, QCodeErrorId errorId, params object[] args)
        {
            // ErrorCollect must be set before any error is added.
            this.ErrorCollect.Add(location, errorId, args);
        }
    }
}
