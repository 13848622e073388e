/*
 * Turns a retired command into a syntax-error step. The step carries the error id and arguments
 * fixed when the creator was built, so every use of that command reports the same message.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class DeprecatedCommandStepCreator : ICommandStepCreator
    {
        private readonly QCodeErrorId _id;
        private readonly object[] _obj;

        /// <summary>
        /// With no extra arguments, params gives an empty array, so the error step gets zero
        /// message arguments.
        /// </summary>
        public DeprecatedCommandStepCreator(QCodeErrorId id, params object[] obj)
        {
            _id = id;
            _obj = obj;
        }
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // The node is passed in so the error points at the command's own position in the
            // source.
            return new StepErrorSyntax(node) { ErrorId = _id, Args = _obj };
        }
    }
}
