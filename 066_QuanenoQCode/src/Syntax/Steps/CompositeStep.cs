/*
 * A step node that groups other steps. Its nested steps and its extensions are both filtered by
 * type from the same child list.
 */
using Quaneno.QCode.Compiler;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Steps
{
    class CompositeStep : Node, IStep
    {
        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public IEnumerable<IStep> Steps
        {
            get { return Children.OfType<IStep>(); }
        }

        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            AppendChildren(extension);
        }
    }
}
