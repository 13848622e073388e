/*
 * Turns a composite syntax step into a StepSetMacro. Each child is built through the shared path
 * step builder, flagged as part of a macro and kept in source order, and the repeat count comes
 * from an optional repeat extension.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class CompositeStepHandler : QCode.Compiler.Builders.StepCreateHandler
    {
        public CompositeStepHandler(IPathStepBuilder root)
        {
            _root = root;
        }

        readonly IPathStepBuilder _root;

        protected override Compiler.IQCodeStep CreateStep(IStep node)
        {
            var com = node as Quaneno.QCode.Syntax.Steps.CompositeStep;
            // Any node that is not a CompositeStep gets null instead of a step.
            if (com == null)
            {
                return null;
            }
            var steps = new List<Model.Step>();
            foreach (var item in com.Steps)
            {
                var step = _root.BuildStep(item);
                // Each child is marked InMacro and keeps the location of its own syntax item, not
                // the composite's.
                step.InMacro = true;
                step.Location = item.Location;

                steps.Add(step);
            }

            var set = new StepSetMacro();
            var repeatExtension = com.Extensions.OfType<StepExtensionRepeat>().FirstOrDefault();
            // Without a repeat extension the set runs once. Otherwise the first number token in
            // the first repeat extension gives the count, so a repeat of 3 yields Repeat 3, and a
            // repeat extension with no number token makes First throw.
            if (repeatExtension == null)
            {
                set.Repeat = 1;
            }
            else
            {
                set.Repeat = repeatExtension.Children.OfType<INumberToken>().First().Value;
            }

            set.Steps.AddRange(steps);

            return set;
        }
    }
}
