/*
 * Base for project rules. The project is fixed at construction, and ExValue and Value are public
 * slots of type T. Subclasses such as Rule_OneToOneConvertChanged read Value inside Excuse, so
 * Value must be set first.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rules
{
    internal abstract class AbstractRule<T> : IRule
    {
        #region Properties
        protected CodeConverterProject Project
        {
            get;
            private set;
        }

        public T ExValue
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }
        #endregion

        #region Method
        protected AbstractRule(CodeConverterProject project)
        {
            Project = project;
        }

        public abstract bool Excuse();
        #endregion

    }
}
