/*
 * Registers QCodeElement instances with Add and answers IsReentrant for a given element.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IElementReentrantGuardianService
    {
        bool IsReentrant(QCodeElement element);

        void Add(QCodeElement element);
    }
}
