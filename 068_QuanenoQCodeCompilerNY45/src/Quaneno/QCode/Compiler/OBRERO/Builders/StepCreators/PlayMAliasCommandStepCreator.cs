/*
 * Builds a raw melody play step from the name argument found by a PlayParamVisitor. The step is
 * created with the mode flag given at construction.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PlayMAliasCommandStepCreator : ICommandStepCreator
    {
        private readonly bool _sMode;

        public PlayMAliasCommandStepCreator(bool sMode)
        {
            _sMode = sMode;
        }

        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            var visitor = new PlayParamVisitor();
            // The visitor must run over the parameters first, because Name is only filled in as it
            // walks them.
            node.Parameter.Accept(visitor);

            return new StepSystemFunctionPlayMRaw(_sMode)
            {
                MelodyName = visitor.Name.Text,
                PlayStar = -1,
                PlayEnd = -1,
            };
        }
    }
}
