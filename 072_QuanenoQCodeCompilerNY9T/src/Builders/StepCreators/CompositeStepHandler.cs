using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    /// <summary>
    /// Turns a grouped block into one StepSetMacro whose inner steps are repeated.
    /// </summary>
    class CompositeStepHandler : StepCreateHandler
    {
        readonly StepCreateHandler _root;

        /// <summary>
        /// The root is the head of the handler chain, so nested steps go through the whole chain
        /// again.
        /// </summary>
        public CompositeStepHandler(StepCreateHandler root)
        {
            _root = root;
        }

        protected override IQCodeStep CreateStep(IStep node)
        {
            var com = node as CompositeStep;
            if (com == null)
            {
                return null;
            }
            var set = new StepSetMacro();
            foreach (var item in com.Steps)
            {
                var step = (Step)_root.Create(item);
                // Inner steps are marked as inside the macro and take the location of their own
                // syntax node.
                step.InMacro = true;
                step.Location = item.Location;
                set.Steps.Add(step);
            }

            // With no repeat extension the group runs once; otherwise the first number of the
            // first repeat extension is the count.
            var repeatExtension = com.Extensions.OfType<StepExtensionRepeat>().FirstOrDefault();
            set.Repeat = repeatExtension == null ? 1 : repeatExtension.Children.OfType<INumberToken>().First().Value;
            return set;
        }
    }
}
