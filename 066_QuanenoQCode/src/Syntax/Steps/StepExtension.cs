/*
 * Nodes for step extensions and switch statements. PathNameListNode gathers its PathName children,
 * and the extension classes carry no members beyond Node, so their type is what marks them.
 * SwitchStep takes its first expression child and first path list child, returning null when
 * either is absent, and rejects extensions with a parse error.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;


namespace Quaneno.QCode.Syntax.Steps
{
    public class PathNameListNode : Node
    {
        public IEnumerable<PathName> PathNames
        {
            get { return Children.OfType<PathName>(); }
        }
    }

    class StepExtensionBg : Node, IStepExtension
    {
    }

    class StepExtensionRepeat : Node, IStepExtension
    {
    }

    class SwitchStep : Node, IStep
    {
        public IExpression Expression
        {
            get { return Children.OfType<IExpression>().FirstOrDefault(); }
        }

        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }

        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public PathNameListNode Paths
        {
            // Only the first path list counts; a second list child would be ignored here.
            get { return Children.OfType<PathNameListNode>().FirstOrDefault(); }
        }
    }

    class UnknownStepExtension : Node, IStepExtension
    {
    }
}
