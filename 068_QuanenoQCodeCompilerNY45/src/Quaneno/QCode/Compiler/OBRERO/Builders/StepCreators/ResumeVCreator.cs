/*
 * Builds a resume step with no channel set, ignoring the keyword and the arguments.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class ResumeVCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            return new StepSystemFunctionResumeVn(); 
        }
    }
}
