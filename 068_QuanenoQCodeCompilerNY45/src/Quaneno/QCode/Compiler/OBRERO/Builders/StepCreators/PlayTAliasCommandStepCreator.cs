/*
 * Builds a raw tone play step from the name argument found by a PlayParamVisitor, using the mode
 * flag given at construction.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayTAliasCommandStepCreator : ICommandStepCreator
    {
        private readonly bool _sMode;

        public PlayTAliasCommandStepCreator(bool sMode)
        {
            _sMode = sMode;
        }

        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PlayParamVisitor();
            // The visitor fills Name while it walks the parameters, so Accept must come before
            // Name.Text is read.
            node.Parameter.Accept(visitor);

            return new StepSystemFunctionPlayTRaw(_sMode)
            {
                ToneName = visitor.Name.Text,
                PlayStar = -1,
                PlayEnd = -1,
            };
        }
    }
}
