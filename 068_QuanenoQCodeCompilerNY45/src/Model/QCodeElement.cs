/*
 * Base for model elements: counts references and holds a source location, starting at zero and
 * NO_LOCATION.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    internal abstract class QCodeElement
    {
        public int RefCount { get; private set; }
        /// <summary>
        /// Each call adds one; the provider is unused here, available to overrides.
        /// </summary>
        public virtual void AddRefCount(IServiceProvider provider)
        {
            RefCount++;
        }

        protected QCodeElement()
        {
            RefCount = 0;
            Location = Quaneno.QCode.Syntax.Location.NO_LOCATION;
        }
        /// <summary>
        /// Gets or sets the location of model.
        /// </summary>
        public ITextLocation Location { get; set; }
    }

}
