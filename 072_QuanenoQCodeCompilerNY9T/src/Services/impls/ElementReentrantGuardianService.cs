/*
 * Records which QCode elements have already been visited. Callers can then spot a second visit by
 * calling IsReentrant before working on an element and Add once they start.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using System.Collections.Generic;
    using Quaneno.QCode.Compiler.NY9T.Model;

    internal class ElementReentrantGuardianService : IElementReentrantGuardianService
    {
        #region Fields

        /// <summary>
        /// Set lookup uses the elements' default equality. Adding an element twice has no effect,
        /// and nothing is ever removed.
        /// </summary>
        private HashSet<IQCodeElement> checkedItems = new HashSet<IQCodeElement>();

        #endregion Fields

        #region Methods

        public void Add(IQCodeElement element)
        {
            this.checkedItems.Add(element);
        }

        public bool IsReentrant(IQCodeElement element)
        {
            return this.checkedItems.Contains(element);
        }

        #endregion Methods
    }
}
