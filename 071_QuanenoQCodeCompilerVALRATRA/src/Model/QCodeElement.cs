using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    /// <summary>
    /// Base for model elements: the source location and the reference count, which starts at 0
    /// and is raised only through AddRefCount.
    /// </summary>
    internal abstract class QCodeElement : IQCodeElement
    {
        public int RefCount { get; private set; }

        /// <summary>
        /// Starts at NO_LOCATION so elements built without source text still have a location.
        /// </summary>
        public ITextLocation Location { get; set; } = Quaneno.QCode.Syntax.Location.NO_LOCATION;

        /// <summary>
        /// Overrides may use the provider to also count what this element refers to.
        /// </summary>
        public virtual void AddRefCount(IServiceProvider provider)
        {
            RefCount++;
        }
    }
}
