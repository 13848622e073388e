using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// service for avoiding reentrant.
    /// </summary>
    interface IElementReentrantGuardianService
    {
        /// <summary>
        /// Marks an element as entered, so a later IsReentrant check on it returns true.
        /// </summary>
        void Add(IQCodeElement element);

        /// <summary>
        /// True when the element has already been added, which stops endless recursion through
        /// self-references.
        /// </summary>
        bool IsReentrant(IQCodeElement element);
    }
}
