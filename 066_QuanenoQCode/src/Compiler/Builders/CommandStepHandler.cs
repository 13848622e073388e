using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the step of a command that starts with a keyword: the pattern factory gives the
    /// argument pattern of the keyword, the pattern the creator that fits the arguments. Arguments
    /// that fit no form give the factory's error step with the accepted forms. A command whose
    /// keyword has no pattern is left to the next handler.
    /// </summary>
    internal class CommandStepHandler : StepCreateHandler
    {
        private readonly IStepParameterPatternFactory factory;

        public CommandStepHandler(IStepParameterPatternFactory factory)
        {
            this.factory = factory;
        }

        protected override IQCodeStep CreateStep(IStep node)
        {
            var cmd = node as CommandStep;
            if (cmd == null)
            {
                return null;
            }
            // The keyword is the first token of the command.
            var keyword = cmd.Children.OfType<IToken>().FirstOrDefault(o => !(o is Trivia)) as ReservedWordToken;
            if (keyword == null)
            {
                return null;
            }
            var pattern = factory.Create(keyword.Id);
            if (pattern == null)
            {
                return null;
            }
            var creator = pattern.GetCreator(cmd.Parameter);
            var step = creator == null ? null : creator.CreateStep(keyword.Id, cmd);
            if (step == null)
            {
                return factory.CreateErrorStep(keyword, cmd, pattern.AcceptFormats());
            }
            return step;
        }
    }
}
