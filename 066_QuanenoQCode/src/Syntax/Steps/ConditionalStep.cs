/*
 * Step nodes for conditional, while and do-while statements that expose their parts by filtering
 * Children by interface or class. Each single-part property returns the first child of that kind,
 * so the order children are added decides which is found, and a missing part gives null. All three
 * reject extensions: AttachExtension reports a parse error at the extension's location instead of
 * adding it, yet Extensions still lists any extension children present.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Syntax.Steps
{
    class ConditionalStep : Node, IConditionalStep
    {
        #region IConditionalStep Members

        public IExpression Expression
        {
            get { return Children.OfType<IExpression>().FirstOrDefault(); }
        }

        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public IKeywordToken TruePath
        {
            get
            {
                // The true path is read from the first CommandStep child; without one there is no
                // keyword to return.
                var cmdStep = Children.OfType<CommandStep>().FirstOrDefault();
                if (cmdStep == null)
                    return null;
                return cmdStep.Children.OfType<IKeywordToken>().FirstOrDefault();
            }
        }

        #endregion

        /// <summary>
        /// Explicit implementation, so this method is reachable only through an IStep reference.
        /// </summary>
        void IStep.AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }
    }

    class WhileStep : Node, IStep
    {
        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }

        public IExpression Condition
        {
            get { return Children.OfType<IExpression>().FirstOrDefault(); }
        }

        public IStep Step
        {
            // Returns the first child implementing IStep, which is the loop body when it is the
            // only step child.
            get { return Children.OfType<IStep>().FirstOrDefault(); }
        }
    }

    class DoWhileStep : Node, IStep
    {
        public IEnumerable<IStepExtension> Extensions
        {
            get { return Children.OfType<IStepExtension>(); }
        }

        public void AttachExtension(IErrorCollect ec, IStepExtension extension)
        {
            ec.Add(extension.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "not support extension");
        }

        public IExpression Condition
        {
            get { return Children.OfType<IExpression>().FirstOrDefault(); }
        }

        public IStep Step
        {
            get { return Children.OfType<IStep>().FirstOrDefault(); }
        }
    }
}
