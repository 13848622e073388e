using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    /// <summary>
    /// A block of steps becomes a step collection, or a repeat set when it carries a repeat
    /// extension.
    /// </summary>
    class CompositeStepHandler : StepCreateHandler
    {
        private readonly IPathStepBuilder root;

        public CompositeStepHandler(IPathStepBuilder root)
        {
            this.root = root;
        }

        /// <summary>
        /// Returns null for anything but a composite step, so the next handler in the chain can
        /// try.
        /// </summary>
        protected override IQCodeStep CreateStep(IStep node)
        {
            var comp = node as CompositeStep;
            if (comp == null)
                return null;

            var list = new List<Step>();
            foreach (var step in comp.Steps)
            {
                var st = root.BuildStep(step);
                st.Location = step.Location;
                list.Add(st);
            }

            // Only the first repeat extension is used.
            var extRepeat = comp.Extensions.OfType<StepExtensionRepeat>().FirstOrDefault();
            var number = extRepeat == null ? null : extRepeat.Children.OfType<INumberToken>().FirstOrDefault();
            if (number == null)
            {
                var ret = new StepCollection();
                ret.Steps.AddRange(list);
                return ret;
            }
            var set = new StepRepeatSet() { Repeat = number.Value };
            set.Steps.AddRange(list);
            return set;
        }
    }
}
